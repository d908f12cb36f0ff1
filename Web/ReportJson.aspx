<%@ Page Language="C#" Inherits="LS.NoViewStatePage" EnableViewState="false" %><%-- A report's rows for the report page's script (LS.WS.Reportaspx.ReportJson). --%><%
    LS.User.Current().CheckRoleRedirect(LS.Enums.Permission.HomePage); LS.WS.Reportaspx.ReportJson(); %>
