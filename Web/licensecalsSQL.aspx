<%@ Page Language="C#" Inherits="licensecalsSQL" EnableViewState="false" %>
<%-- SQL Server licence compliance (037_part): the instances with their licence, the kinds of licence and the instances none covers. --%>
<!DOCTYPE html>
<html><head runat="server"><title>SQL Server licenses</title></head>
<body>
    <table class="reporttable" id="sqllicenses">
    <% foreach (System.Data.DataRow row in dscomputers.Rows) { %><tr><td><%: row["AssetName"] %></td><td><%: row["version"] %></td><td><%: row["Edition"] %></td><td><%: row["LicenseTypeName"] %></td></tr><% } %>
    </table>
    <select id="licensetypes"><% foreach (System.Data.DataRow row in licenseTypes.Rows) { %><option value="<%= row["LicenseType"] %>"><%: row["LicenseTypeName"] %></option><% } %></select>
    <table class="reporttable" id="missinglicenses">
    <% foreach (System.Data.DataRow row in missingLicenses.Rows) { %><tr><td><%: row["AssetName"] %></td><td><%: row["version"] %></td><td><%: row["Edition"] %></td></tr><% } %>
    </table>
</body></html>
