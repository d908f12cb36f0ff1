<%@ Page Language="C#" AutoEventWireup="true" Inherits="LocalInstallationNotificationsInfo" ValidateRequest="false" %>
<% var localInstallationNotification = (LocalInstallationNotification) Session["localInstallationNotification"]; %>

<table id="localInstallationNotificationTable<%:localInstallationNotification.Id%>" style="width: 100%; border-spacing: 5px; border-collapse: separate">
    <tr>
        <td class="NotificationBorder<%:localInstallationNotification.Criticality%>">
            <table style="width: 100%">
                <tr id="notificationdetails">
                    <td style="padding-top: 10px; padding-bottom: 10px">
                        <img alt="" src="<%=General.PathPrefix()%>images/<%:localInstallationNotification.Icon%>" width="<%:30%>" height="<%:30%>" />
                    </td>
                    <td style="vertical-align: middle;">
                        <dl>
                            <dd class="notificationTitle">
                                <strong><%:localInstallationNotification.Title%></strong>
                            </dd>
                            <dd class="notificationDescription">
                                <% if (localInstallationNotification.EventDateToShow != null) %>
                                <% { %>
                                    <%=localInstallationNotification.EventDateToShow.Value.ToString(LS.User.Current().DateTimeFormat) + " : " %>
                                <% } %>
                                <%=localInstallationNotification.Description %> 
                            </dd>
                            <% if (localInstallationNotification.IsDismissable) %>
                            <% { %>
                                <td style="vertical-align: middle;" class="stoppropagation">
                                    <div class="closeLocalInstallationNotification" data-id="<%:localInstallationNotification.Id%>">
                                        <img alt="" src="<%=General.PathPrefix()%>images/closesmall.png" width="10" height="10" align="absmiddle" title="Dismiss">
                                    </div>
                                </td>
                            <% } %>
                            <% else%>
                            <% { %>
                                <td></td>
                            <% } %>
                        </dl>
                    </td>
                </tr>
                <% if (!string.IsNullOrWhiteSpace(localInstallationNotification.MenuUrl) || !string.IsNullOrWhiteSpace(localInstallationNotification.KbUrl)) %>
                <% { %>
                <tr id="notificationlinks">
                    <td colspan="3">
                        <table>
                            <tr>
                                <td>
                                    <table>
                                        <tr>
                                            <% if (!string.IsNullOrWhiteSpace(localInstallationNotification.MenuUrl)) %>
                                            <% { %>
                                                    <td><a href="<%=General.PathPrefix()%><%:localInstallationNotification.MenuUrl%>" target="_blank" class="btn"><b><%=localInstallationNotification.Title == LocalInstallationNotifications.AssetLimitAlmostReached.Title ? "View license" : "View config"%></b></a></td>
                                            <% } %>
                                            <% if (!string.IsNullOrWhiteSpace(localInstallationNotification.KbUrl)) %>
                                            <% { %>
                                                <td><a href="<%:localInstallationNotification.KbUrl%>" target="_blank" class="btn"><b><%=localInstallationNotification.Title == LocalInstallationNotifications.AssetLimitAlmostReached.Title ? "Upgrade" : "More info"%></b></a></td>
                                            <% } %>
                                        </tr>
                                    </table>
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr><% } %>
            </table>
        </td>
    </tr>
</table>
