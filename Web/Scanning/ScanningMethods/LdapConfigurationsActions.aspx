<%@ Page Language="C#" Inherits="Scanning_ScanningMethods_LdapConfigurationsActions" EnableViewState="false" %>
<%-- The LDAP(S) configuration dialogs (LS.CF.Ldap.LdapConfigurationsActions): the form, or the question before deleting. --%>
<% if (Request["action"] == "delLdapConfig") { %>
<form id="delLdapConfigFrm" runat="server"><p>Delete the LDAP configuration of <%: Configuration.Domain %>?</p></form>
<% } else { %>
<form id="addEditLdapConfigFrm" runat="server">
    <select name="Servername"><% foreach (var name in AsServerNames) { %><option<%= name == Configuration.Servername ? " selected=\"selected\"" : "" %>><%: name %></option><% } %></select>
    <input name="Domain" value="<%: Configuration.Domain %>" />
    <input name="DomainController" value="<%: Configuration.DomainController %>" />
    <input name="Port" value="<%= Configuration.Port %>" />
    <input type="checkbox" name="UseLdaps" <%= Configuration.UseLdaps ? "checked=\"checked\"" : "" %> />
</form>
<% } %>
