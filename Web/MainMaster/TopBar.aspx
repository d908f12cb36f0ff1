<%@ Page Language="C#" Inherits="MainMaster_TopBar" EnableViewState="false" %>
<%-- The bar at the top of the main master's pages: the site's version, the licence when it gives no
     access to the paid features, the linked cloud site, the notices (MenuNotifications), the user
     and the main menu (NavBar). --%>
<div id="<%= LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? "TopBar" : "MenuTOP" %>" class="grtop">
    <div id="Frame463">
        <div id="Header">
            <div id="Frame1">
                <a id="Logo" href="<%= General.PathPrefix() %>"><img src="<%= General.PathPrefix() %>images/logo.png" alt="" height="32" /></a>
                <span id="MenuVersion"><%: ViewModel.Version %></span>
                <% if (!ViewModel.License.HasAccessToFeatures()) { %><span id="TrialMessage">License: <%: ViewModel.License.Edition %> (<%: ViewModel.License.Status %>)</span><% } %>
            </div>
            <div id="Frame8">
                <div id="CloudLinkInfo"><a href="<%= General.PathPrefix() %>configuration/LinkWithCloudSite/Default.aspx"><%: ViewModel.CloudSiteName == null ? LS.Utility.Constants.CloudPlatformPageLinkButton : "Linked with " + ViewModel.CloudSiteName %></a></div>
                <div id="BarTool"><% Server.Execute(General.PathPrefix() + "MainMaster/MenuNotifications.aspx"); %></div>
                <span id="menuUsername" style="color: #FFFFFF; margin: 0px 8px;"><b><%: ViewModel.Displayname %></b></span>
                <a id="userdetails" href="#"><img width="18" height="18" alt="" src="<%= General.PathPrefix() %>images/gearb24.png" /></a>
                <div id="userdetailsdiv" style="display: none;"></div>
            </div>
        </div>
        <div id="NavBar"><% Server.Execute(General.PathPrefix() + "MainMaster/NavBar.aspx"); %></div>
    </div>
    <div id="Horizontal-devider"></div>
</div>
