<%@ Page Language="C#" Inherits="configuration_LicenseSaveKey" %>
<%-- The licence key: the stored one and how the licence check takes it; posting the form saves a key
     and answers with the check's verdict. --%>
<!DOCTYPE html>
<html>
<head><title>License key | Configuration</title></head>
<body>
    <form id="licenseform" runat="server" method="post">
        <textarea id="licensekey" runat="server" cols="80" rows="8" spellcheck="false"></textarea>
        <p id="licensestatus">License: <%: ((LS.License)LS.Controllers.CacheController.GetFromCache(LS.Enums.CacheItem.License)).Status %></p>
        <input type="submit" value="Save key" />
    </form>
</body>
</html>
