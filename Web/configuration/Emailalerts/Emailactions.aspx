<%@ Page Language="C#" Inherits="Configuration_Emailalerts_Emailactions" EnableEventValidation="false" %>
<%-- The e-mail actions (tsysEmailActions): their list, ordered or not, the delete of one (its guid in DeleteET)
     and a form that adds one with a script of tsysEmailTabs' 'Email Actions'. --%>
<!DOCTYPE html>
<html>
<head><title>E-mail actions | Configuration</title></head>
<body>
    <form id="emailactionsform" runat="server">
        <asp:Repeater ID="Grid" runat="server" DataSource="<%# eActions %>">
            <HeaderTemplate><table class="configtable" id="emailactions"><tr><th>Action</th><th>Argument</th><th>Script</th><th>SNMP</th><th></th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Description")) %></td><td><%# HttpUtility.HtmlEncode(Eval("HTTPArg")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Filename")) %></td><td><%# Eval("SNMP") %></td>
                <td><a href="#" onclick="document.getElementById('DeleteET').value = this.getAttribute('data-guid'); document.getElementById('DeleteButton').click(); return false;" data-guid="<%# HttpUtility.HtmlAttributeEncode(Eval("guid").ToString()) %>">Delete</a></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <input type="hidden" id="DeleteET" runat="server" />
        <asp:Button ID="DeleteButton" runat="server" Text="Delete" OnClick="deleteEaction" style="display: none;" />
        <asp:Button ID="OrderButton" runat="server" Text="Order by SNMP and argument" OnClick="order" />
        <% if (Scripts != null) { %>
        <label>Description <input name="description" /></label>
        <label>Argument <input name="httparg" /></label>
        <select name="script"><% foreach (System.Data.DataRow script in Scripts.Rows) { %><option><%: script["Filename"] %></option><% } %></select>
        <label><input type="checkbox" name="snmp" /> SNMP</label>
        <input type="submit" name="saveaction" value="Add action" />
        <% } %>
    </form>
</body>
</html>
