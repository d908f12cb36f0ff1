<%@ Page Language="C#" Inherits="Configuration_Emailalerts_Servermailoptions" EnableEventValidation="false" %>
<%-- The mail server that sends the alerts (the setting SQLmailserver). --%>
<!DOCTYPE html>
<html>
<head><title>Mail server | Configuration</title></head>
<body>
    <form id="servermailform" runat="server">
        <label>Mail server <asp:TextBox ID="SQLmailserverTXT" runat="server" /></label>
        <asp:RequiredFieldValidator ID="SQLmailserverRequired" runat="server" ControlToValidate="SQLmailserverTXT" ValidationGroup="General_Save" EnableClientScript="false" ErrorMessage="Please enter the mail server." />
        <asp:Button ID="General_Save" runat="server" Text="Save" OnClick="General_Save_Click" ValidationGroup="General_Save" />
    </form>
</body>
</html>
