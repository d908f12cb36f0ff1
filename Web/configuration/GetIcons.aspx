<%@ Page Language="C#" Inherits="Configuration_GetIcons" %>
<%-- The asset types' icons, as JSON (LS.CF.GetIcons). --%>
