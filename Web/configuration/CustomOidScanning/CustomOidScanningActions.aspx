<%@ Page Language="C#" Inherits="configuration_CustomOidScanning_CustomOidScanningActions" EnableEventValidation="false" %>
<%-- The custom OIDs that SNMP scans read, and the dialog that edits the one id names (a new one without an id);
     its form posted back saves it (LS.CF.CustomOidScanningActions). --%>
<table class="configtable" id="customoids">
    <tr><th>Name</th><th>OID</th><th>Asset type</th><th>Manufacturer</th><th>Model</th><th>Custom field</th></tr>
    <% foreach (var oid in ViewModel.CustomOids) { %>
    <tr data-id="<%= oid.Id %>"><td><%: oid.Name %></td><td><%: oid.Oid %></td><td><%= oid.AssetType %></td><td><%: oid.Manufacturer %></td><td><%: oid.Model %></td><td><%= oid.CustomField %></td></tr>
    <% } %>
</table>
<form id="customoidform" runat="server">
    <input type="hidden" name="id" value="<%= ViewModel.Current.Id %>" />
    <label>Name <input name="name" value="<%: ViewModel.Current.Name %>" /></label>
    <label>OID <input name="oid" value="<%: ViewModel.Current.Oid %>" /></label>
    <label>Asset type <input name="assettype" value="<%= ViewModel.Current.AssetType %>" /></label>
    <label>Manufacturer <input name="manufacturer" value="<%: ViewModel.Current.Manufacturer %>" /></label>
    <label>Model <input name="model" value="<%: ViewModel.Current.Model %>" /></label>
    <label>Custom field <input name="customfield" value="<%= ViewModel.Current.CustomField %>" /></label>
</form>
