<%@ Page Language="C#" Inherits="helpdesk_TicketNotes" EnableViewState="false" %>
<%-- A ticket's notes (LS.WS.TicketNotes), newest first; internal ones marked, for agents. --%>
<div id="ticketnotes" data-ticketid="<%= Ticketdata.Rows[0]["ticketid"] %>" data-subtype="<%= Subtype %>" data-max="<%= MaxNotesPerPage %>">
<% foreach (System.Data.DataRow note in Notes.Rows) { %>
    <div class="note<%= (int)note["notetype"] == 1 ? " internal" : "" %>" id="note<%= note["noteid"] %>">
        <div class="noteheader"><b><%: note["name"] %></b> <%: note["date"] is DateTime date ? date.ToString(LS.User.Current().DateTimeFormat) : "" %><%= IsAgent ? " <a href=\"#\" class=\"editnote\" rel=\"" + note["noteid"] + "\">Edit</a>" : "" %></div>
        <div class="notetext"><%: note["note"] %></div>
    </div>
<% } %>
</div>
