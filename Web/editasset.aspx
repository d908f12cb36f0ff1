<%@ Page Language="C#" Inherits="editasset" EnableViewState="false" %>
<%-- The asset edit form (LS.WS.EditAsset), posted back to save. --%>
<% var a = LS.WS.Assets.Find(asid); %>
<!DOCTYPE html>
<html><head><title>Edit asset</title></head>
<body>
<form method="post" action="editasset.aspx?AssetID=<%= asid %>" id="editassetform">
    <input name="AssetName" value="<%: a["AssetName"] %>" />
    <input name="Description" value="<%: a["Description"] %>" />
    <select name="Assettype"><% foreach (System.Data.DataRow t in DsAssetTypes.Rows) { %><option value="<%= t["AssetType"] %>"<%= t["AssetType"].Equals(a["Assettype"]) ? " selected=\"selected\"" : "" %>><%: t["AssetTypename"] %></option><% } %></select>
    <select name="State"><% foreach (System.Data.DataRow s in DsStatelist.Rows) { %><option value="<%= s["State"] %>"<%= s["State"].Equals(a["State"]) ? " selected=\"selected\"" : "" %>><%: s["Statename"] %></option><% } %></select>
    <input name="Manufacturer" value="<%: a["Manufacturer"] %>" list="manufacturers" /><datalist id="manufacturers"><% foreach (var m in DsManufacturers) { %><option value="<%: m %>" /><% } %></datalist>
    <input name="Model" value="<%: a["Model"] %>" list="models" /><datalist id="models"><% foreach (var m in DsModels) { %><option value="<%: m %>" /><% } %></datalist>
    <% foreach (System.Data.DataRow g in DsAllGroups.Rows) { %><label><input type="checkbox" name="group" value="<%= g["AssetGroupID"] %>"<%= DsGroups.Select("AssetGroupID = " + g["AssetGroupID"]).Length > 0 ? " checked=\"checked\"" : "" %> /><%: g["AssetGroup"] %></label><% } %>
    <input type="submit" value="Save" />
</form>
</body></html>
