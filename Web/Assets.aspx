<%@ Page Language="C#" Inherits="Assets" EnableViewState="false" %>
<%-- The assets list (LS.WS.Assets): 100 a page, of the query's type and search. --%>
<!DOCTYPE html>
<html><head><title>Assets</title></head>
<body>
    <p id="assetsshown"><%= ViewModel.Assets.Rows.Count == 0 ? 0 : ViewModel.Page * 100 + 1 %> - <%= ViewModel.Page * 100 + ViewModel.Assets.Rows.Count %> of <%= ViewModel.Total %></p>
    <table class="reporttable" id="assets">
    <% foreach (System.Data.DataRow row in ViewModel.Assets.Rows) { %>
        <tr><td><a href="<%= LS.General.PathPrefix() %>asset.aspx?AssetID=<%= row["AssetID"] %>"><%: row["AssetName"] %></a></td><td><%: row["AssetTypename"] %></td><td><%: row["IPAddress"] %></td><td><%: row["Description"] %></td></tr>
    <% } %>
    </table>
</body></html>
