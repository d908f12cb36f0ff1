<%@ Page Language="C#" Inherits="Configuration_Emailalerts_Mailreports" EnableEventValidation="false" %>
<%-- The reports that are not mailed yet (tsysreports); posting one mails it from now on. --%>
<!DOCTYPE html>
<html>
<head><title>Mailed reports | Configuration</title></head>
<body>
    <form id="mailreportsform" runat="server">
        <select name="report" id="report">
            <% foreach (System.Data.DataRow row in Results.Rows) { %><option value="<%: row["ReportQuery"] %>"><%: row["Reporttitle"] %></option><% } %>
        </select>
        <input type="submit" name="addreport" value="Mail this report" />
    </form>
</body>
</html>
