<%@ Page Language="C#" Inherits="asset" EnableViewState="false" %>
<%-- An asset's page (asset.aspx.cs beside 060_part's fields): its details, custom fields and groups. --%>
<!DOCTYPE html>
<html><head runat="server"><title>Asset</title></head>
<body>
    <h1 id="assetname"><%: Asset["AssetName"] %></h1>
    <table id="assetsummary">
        <tr><td>Type</td><td><%: Asset["AssetTypename"] %></td></tr>
        <tr><td>IP address</td><td><%: Asset["IPAddress"] %></td></tr>
        <tr><td>Description</td><td><%: Asset["Description"] %></td></tr>
        <tr><td>State</td><td><%: Asset["Statename"] %></td></tr>
        <tr><td>Manufacturer</td><td><%: Asset["Manufacturer"] %></td></tr>
        <tr><td>Model</td><td><%: Asset["Model"] %></td></tr>
        <tr><td>Last seen</td><td><%: Asset["Lastseen"] is DateTime seen ? seen.ToString(LS.User.Current().DateTimeFormat) : "" %></td></tr>
        <tr><td>Groups</td><td><% foreach (System.Data.DataRow g in DsGroups.Rows) { %><span class="assetgroup"><%: g["AssetGroup"] %></span> <% } %></td></tr>
    </table>
    <% if (LS.User.Current().IsInRole(LS.Enums.Permission.EditAssets)) { %><a href="<%= LS.General.PathPrefix() %>editasset.aspx?AssetID=<%= Asset["AssetID"] %>">Edit asset</a><% } %>
</body></html>
