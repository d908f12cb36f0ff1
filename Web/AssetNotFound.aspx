<%@ Page Language="C#" Inherits="AssetNotFound" EnableViewState="false" %>
<%-- Where the asset pages send an asset that is not in the database. --%>
<!DOCTYPE html>
<html><head><title>Asset not found</title></head>
<body><p class="notfound">This asset was not found. It may have been deleted.</p><p><a href="<%= LS.General.PathPrefix() %>Assets.aspx">Assets</a></p></body></html>
