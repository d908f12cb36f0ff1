<%@ Page Language="C#" EnableViewState="false" %>
<%-- What a linked installation's database holds for the cloud site (the link page reloads it). --%>
<table id="databasetable">
    <tr><td><b>Assets:</b></td><td id="databaseAssets"><%: LS.DB.ExecuteScalar("SELECT COUNT(1) FROM tblAssets") %></td></tr>
</table>
