<%@ Page Language="C#" Inherits="scanning_Credentials_Default" EnableViewState="false" %>
<%-- The scanning credentials: a banner that offers to add the first one when none is stored (LS.CF.Credentials). --%>
<!DOCTYPE html>
<html><head><title>Scanning Credentials | Scanning</title></head>
<body>
<% if (ShowAddCredentialsBanner) { %><div id="addCredentialsBanner">No scanning credentials yet. <a href="#" class="btn AddForm">Add a credential</a></div><% } %>
<div id="credentials"></div>
</body></html>
