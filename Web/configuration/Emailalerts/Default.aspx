<%@ Page Language="C#" Inherits="Configuration_Emailalerts_Default" EnableEventValidation="false" %>
<%-- Mail alerts: the e-mail actions (tsysEmailActions), a form that adds one, and the other mail alert pages. --%>
<!DOCTYPE html>
<html>
<head><title>E-mail alerts | Configuration</title></head>
<body>
    <form id="emailalertsform" runat="server">
        <table class="configtable" id="emailactions">
            <tr><th>Action</th><th>Argument</th></tr>
            <% if (rs != null) foreach (System.Data.DataRow row in rs.Rows) { %>
            <tr><td><%: row["Description"] %></td><td><%: row["HTTPArg"] %></td></tr>
            <% } %>
        </table>
        <label>Description <input name="description" /></label>
        <label>Argument <input name="httparg" /></label>
        <input type="submit" name="saveaction" value="Add action" />
    </form>
    <p><a href="Emailactions.aspx">E-mail actions</a> | <a href="Mailreports.aspx">Mailed reports</a> | <a href="Servermailoptions.aspx">Mail server</a></p>
</body>
</html>
