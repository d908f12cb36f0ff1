<%@ Page Language="C#" Inherits="Scanning_MibBrowser_Default" EnableViewState="false" %>
<%-- The MIB browser: an SNMP device's OIDs, where the licence opens the feature. --%>
<!DOCTYPE html>
<html><head><title>MIB Browser | Scanning</title></head>
<body>
<% if (!License.HasAccessToFeatures()) { Server.Execute(LS.General.PathPrefix() + "FeatureError.aspx?feature=" + (int)LS.Enums.GatedFeature.ScanningTargets); } else { %>
<form id="mibbrowser"><input name="host" placeholder="Host" /> <input name="oid" value="1.3.6.1.2.1.1" /></form>
<% } %>
</body></html>
