<%@ Page Language="C#" Inherits="LS.NoViewStatePage" EnableViewState="false" %>
<%-- What a scanning server does not scan (Server=NAME), which the scanning methods page executes: IP addresses
     (tsysIPExclude), assets (tsysDoNotScan) and domains (tsysDomainExclude). No code-behind of it is in the first commit. --%>
<% LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.Default_Manage);
   var server = LS.DB.NewDBParameter("@server", Request["Server"] ?? ""); %>
<table id="scanningExclusions" class="configtable">
    <thead><tr><th>Type</th><th>Exclusion</th><th>Comment</th><th></th></tr></thead>
    <% foreach (System.Data.DataRow row in LS.DB.ExecuteDataset("SELECT 'ip' AS Type, Ipaddress AS Target, NULL AS Comment FROM tsysIPExclude WHERE Servername = @server UNION ALL SELECT 'asset', Assetname, Comment FROM tsysDoNotScan WHERE ServerName = @server UNION ALL SELECT 'domain', Domain, NULL FROM tsysDomainExclude WHERE Servername = @server ORDER BY 2", server).Rows) { %>
    <tr><td><%= row["Type"] %></td><td><%: row["Target"] %></td><td><%: row["Comment"] %></td><td><a href="#" class="delExclude" data-type="<%= row["Type"] %>" data-target="<%: row["Target"] %>">Delete</a></td></tr>
    <% } %>
</table>
