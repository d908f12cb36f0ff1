<%@ Page Language="C#" Inherits="Scanning_ScanningMethods_LdapConfigurations" EnableViewState="false" %>
<%-- A scanning server's LDAP(S) configurations (LS.CF.Ldap.LdapConfigurations). --%>
<table id="ldapConfigurations" class="configtable">
    <thead><tr><th>Domain</th><th>Domain controller</th><th>Port</th><th>LDAPS</th></tr></thead>
    <% foreach (var configuration in ViewModel.Configurations) { %>
    <tr rel="<%= configuration.Id %>"><td><%: configuration.Domain %></td><td><%: configuration.DomainController %></td><td><%= configuration.Port %></td><td><%= configuration.UseLdaps ? "Yes" : "No" %></td></tr>
    <% } %>
</table>
