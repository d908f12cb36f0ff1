<%@ Page Language="C#" Inherits="LS.user" EnableViewState="false" %>
<%-- A user's page (LS.WS.Useraspx): the user's details and the assets the user was last seen on. --%>
<!DOCTYPE html>
<html><head runat="server"><title>User</title></head>
<body>
<% if (ViewModel.User == null) { %><p class="notfound">This user was not found.</p><% } else { %>
    <h1 id="username"><%: ViewModel.User["name"] %></h1>
    <p><%: ViewModel.User["userdomain"] %>\<%: ViewModel.User["username"] %> | <%: ViewModel.User["email"] %> | <%: ViewModel.User["department"] %></p>
<% } %>
    <table class="reporttable" id="userassets">
    <% foreach (System.Data.DataRow row in ViewModel.Assets.Rows) { %>
        <tr><td><a href="<%= LS.General.PathPrefix() %>asset.aspx?AssetID=<%= row["AssetID"] %>"><%: row["AssetName"] %></a></td><td><%: row["IPAddress"] %></td></tr>
    <% } %>
    </table>
</body></html>
