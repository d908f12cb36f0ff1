<%@ Page Language="C#" Inherits="MainMaster_MenuNotifications" EnableViewState="false" %>
<%-- The top bar's notices (the scripts reload it into #BarTool): the installation notices the user
     may see, listed by WarningsFeaturesInfo. --%>
<div id="menunotifications" data-count="<%= ViewModel.NotificationCount %>">
    <% Server.Execute(General.PathPrefix() + "MainMaster/WarningsFeaturesInfo.aspx"); %>
</div>
