<%@ Page Language="C#" Inherits="Firstrun_AdminCredentials" EnableViewState="false" %>
<%-- The wizard's login step, for the scanning server it sets up. --%>
<div id="builtInCredentialsOverlay" class="firstrunTopic" style="display: none;">
    <h3>Configure the login</h3>
    <p>Scanning server: <span id="adminCredentialsServer"><%: ServerName %></span></p>
</div>
