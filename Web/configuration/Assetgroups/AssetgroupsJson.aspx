<%@ Page Language="C#" Inherits="configuration_Assetgroups_AssetgroupsJson" EnableViewState="false" %>
<%-- The asset groups as JSON (LS.CF.Assetgroupjson); with action=addassets, the dialog that adds the assets of a type to a group. --%>
<% if (Assettypes != null) { %>
<form id="addassetsform" method="post" action="AssetgroupsJson.aspx?action=addassets&amp;groupid=<%: Request["groupid"] %>">
    <select name="assettype"><% foreach (System.Data.DataRow type in Assettypes.Rows) { %><option value="<%= type["AssetType"] %>"><%: type["AssetTypename"] %></option><% } %></select>
</form>
<% } %>
