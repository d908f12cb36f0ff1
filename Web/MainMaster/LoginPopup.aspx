<%@ Page Language="C#" Inherits="MainMaster_LoginPopup" EnableViewState="false" %>
<%-- The message due for the user, shown once. --%>
<% if (LoginPopup != null) { %>
<div id="loginPopup" data-id="<%= LoginPopup.Id %>">
    <h3><%: LoginPopup.Title %></h3>
    <p><%= LoginPopup.Description %></p>
</div>
<% } %>
