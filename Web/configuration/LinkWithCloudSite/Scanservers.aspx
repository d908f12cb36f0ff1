<%@ Page Language="C#" EnableViewState="false" %>
<%-- The scanning servers of a linked installation, the sync server marked (the link page reloads it). --%>
<% var config = LS.Models.Cloud.CloudConfigOverview.Read(); %>
<table id="tblscanservers">
    <thead><tr><th>Scan server</th><th>Version</th><th>Sync server</th></tr></thead>
    <tbody>
    <% foreach (System.Data.DataRow server in LS.DB.ExecuteDataset("SELECT Servername, Version FROM tsysASServers ORDER BY Servername").Rows) { %>
        <tr><td><%: server["Servername"] %></td><td><%: server["Version"] %></td><td><%= config != null && Equals(server["Servername"], config.ScanningServerName) ? "Yes" : string.Empty %></td></tr>
    <% } %>
    </tbody>
</table>
