<%@ Page Language="C#" Inherits="PrintPreview" EnableViewState="false" %>
<%-- An asset's location label to print (type=location&AssetID=N): its name, description and when it was last seen. --%>
<!DOCTYPE html>
<html><head><title>Print preview</title></head>
<body onload="window.print()" data-relationoffset="<%= relationoffset %>">
<% foreach (System.Data.DataRow row in assetdata.Rows) { %>
    <div class="location"><b><%: row["AssetName"] %></b><br /><%: row["Description"] %><br /><%: row["LastSeen"] %></div>
<% } %>
</body></html>
