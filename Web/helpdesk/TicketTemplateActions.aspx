<%@ Page Language="C#" Inherits="helpdesk_TicketTemplateActions" EnableViewState="false" %>
<%-- The ticket templates (LS.CF.Helpdesk.TicketTemplateActions): listed, saved and deleted, as JSON. --%>
