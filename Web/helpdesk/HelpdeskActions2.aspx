<%@ Page Language="C#" Inherits="helpdesk_HelpdeskActions2" EnableViewState="false" %>
<%-- The agent's notifications (LS.WS.HelpdeskActions2): each action answers as JSON. --%>
