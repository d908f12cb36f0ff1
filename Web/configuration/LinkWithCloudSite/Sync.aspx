<%@ Page Language="C#" EnableViewState="false" %>
<%-- The link with the cloud site, when there is one: site, sync server and status (the link page reloads it). --%>
<% var config = LS.Models.Cloud.CloudConfigOverview.Read(); %>
<% if (config != null) { %>
<table id="synctable">
    <tr><td><b>Cloud site name:</b></td><td id="syncdivSiteName"><%: config.ClientName %></td></tr>
    <tr><td><b>Sync server:</b></td><td id="syncdivServerName"><%: config.ScanningServerName %></td></tr>
    <tr><td><b>Status:</b></td><td id="syncdivStatus" style="color: <%: config.GetSyncColor() %>;"><%: config.StatusText() %></td></tr>
</table>
<% } %>
