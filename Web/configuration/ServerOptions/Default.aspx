<%@ Page Language="C#" Inherits="Configuration_Serveroptions_Default" %>
<%-- The server options: 018_part's page builds its content and sets its master (~/configuration/Config.master) itself. --%>
