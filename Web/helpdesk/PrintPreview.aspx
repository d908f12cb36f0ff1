<%@ Page Language="C#" Inherits="helpdesk_PrintPreview" EnableViewState="false" %>
<%-- A ticket to print (LS.WS.PrintPreview): its details and its public notes, or the one note id names. --%>
<% var ticket = LS.WS.TicketNotes.Ticket(Ticketid).Rows[0]; %>
<!DOCTYPE html>
<html><head><title>Ticket <%= Ticketid %></title></head>
<body onload="window.print()">
    <h1>Ticket <%= Ticketid %>: <%: ticket["subject"] %></h1>
    <p>Client: <%: ticket["clientname"] %> | Agent: <%: ticket["agentname"] %> | State: <%: ticket["state"] %></p>
    <p><%: ticket["description"] %></p>
    <% foreach (System.Data.DataRow note in LS.WS.TicketNotes.Notes(Ticketid, Id, false, 0, 1000).Rows) { %>
    <div class="note"><b><%: note["name"] %></b><p><%: note["note"] %></p></div>
    <% } %>
</body></html>
