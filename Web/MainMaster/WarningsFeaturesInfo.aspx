<%@ Page Language="C#" AutoEventWireup="true" Inherits="MainMaster_WarningsFeaturesInfo" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Ralvorix.FeatureToggles" %>
<%@ Import Namespace="LS" %>
<%@ Import Namespace="LS.CustomControls.Notifications" %>
<%@ Import Namespace="LS.Extensions" %>
<%@ Import Namespace="LS.Models" %>
<%@ Import Namespace="LS.Utility" %>
<% if (ApplicationProperties.IsUiModernizationEnabled() && FeatureTogglesProvider.IsUiNotificationsEnabled || LS.User.Current().IsInRole(LS.Enums.Permission.Admin) && !ViewModel.License.HasAccessToFeatures() || LS.User.Current().IsBrowserDeprecated || ViewModel.ShowNewFeatures || ViewModel.LocalInstallationNotifications.Any()) { %>
<div style="display: inline-block; margin-top: 4px; margin-right: 10px; <% if (!ApplicationProperties.IsUiModernizationEnabled() || !FeatureTogglesProvider.IsUiNotificationsEnabled) { if (ViewModel.TotalCount == 0) { %>width: 20px; <% } else if (ViewModel.TotalCount < 10) { %>width: 38px; <% } else { %>width: 43px; <% } } %>" id="licensewarnings">
    <a href="#" class="warningsFeaturesInfo">
        <img src="<%= General.PathPrefix() %>images/warning.png" align="absbottom" alt="" width="16" height="16" alt="warningsFeaturesInfo" />
        <span class="licenseWarningCount" <% if (ViewModel.TotalCount == 0) { %>style="display: none;"
            <% } %>><%= ViewModel.TotalCount > 0 ? ViewModel.TotalCount.ToString() : "" %></span>
    </a>

    <div style="display: none; min-width: 380px; border-radius: 5px; background-color: #f2f2f2;" id="licensewarningsdiv">
        <p class="rightmenuitemarrow" style="background-image: url(<%= General.PathPrefix() %>images/tarrow.png); width: 16px; height: 16px; display: block; position: fixed; top: <%: ApplicationProperties.IsUiModernizationEnabled() ? 40 : 28 %>px; right: 257px; padding: 0px; margin: 0px; border: none;"></p>
        <% int iconSize = 30; %>
        <div style="max-height: 600px; overflow-y: auto; overflow-x: hidden;">
            <% if (ApplicationProperties.IsUiModernizationEnabled() && FeatureTogglesProvider.IsUiNotificationsEnabled) { %>
                <p id="noInstallationStatusesParagraph" <% if (LS.User.Current().IsInRole(LS.Enums.Permission.Admin) && !ViewModel.License.HasAccessToFeatures() || LS.User.Current().IsBrowserDeprecated || ViewModel.ShowNewFeatures || ViewModel.LocalInstallationNotifications.Any()) { %>style="display: none;"<% } %>>Installation status</p>
                <table cellpadding="0" id="noInstallationStatusesTable" style="width: 100%;<% if (LS.User.Current().IsInRole(LS.Enums.Permission.Admin) && !ViewModel.License.HasAccessToFeatures() || LS.User.Current().IsBrowserDeprecated || ViewModel.ShowNewFeatures || ViewModel.LocalInstallationNotifications.Any()) { %>display: none;<% } %>">
                    <tbody>
                        <tr id="noInstallationStatusesRow">
                            <td colspan="3">
                                <div><img src="<%= General.PathPrefix() %>images/no-errors.png" width="24" height="24"/></div>
                                <div style="margin-bottom: 3px;"><b>No installation status warnings</b></div>
                                <div>You don't have any installation status warnings.</div>
                            </td>
                        </tr>
                    </tbody>
                </table>
            <% } %>
            <% if (ViewModel.ShowNewFeatures) { %>
                <article id="menuFeatureInfos">
                    <% for (int i = 0; i < ViewModel.NewFeatures.Count; i++) {
                           if (ViewModel.License.HasAccessToFeatures() || !ViewModel.NewFeatures[i].IsGated) {
                               if (i == 0 || !string.Equals(ViewModel.NewFeatures[i].Version, ViewModel.NewFeatures[i - 1].Version)) {
                                   if (ApplicationProperties.IsUiModernizationEnabled() && FeatureTogglesProvider.IsUiNotificationsEnabled) { %>
                                <p <% if (i > 0) { %>style="background-color: transparent; border-bottom: none; padding-top: 4px; padding-bottom: 4px;"<% } %>>New features in <%: ViewModel.NewFeatures[i].Version %> </p>
                            <% } else { %>
                                <table id="newFeatureTitle<%: ViewModel.NewFeatures[i].Version %>" style="display: block; width: 100%; background-color: #ffffff;">
                                    <tr>
                                        <td style="display: block;">
                                            <p style="float: left; border: none;">New features in <%: ViewModel.NewFeatures[i].Version %> </p>
                                        </td>
                                    </tr>
                                </table>
                            <% }
                               }
                           }
                           if (ApplicationProperties.IsUiModernizationEnabled() && FeatureTogglesProvider.IsUiNotificationsEnabled) {
                               if (i == 0 || !string.Equals(ViewModel.NewFeatures[i].Version, ViewModel.NewFeatures[i - 1].Version)) { %>
                                <table cellpadding="0" style="width: 100%;">
                            <% } %>
                                <tr id="newfeaturetable<%: ViewModel.NewFeatures[i].FeatureId %>">
                                    <td class="NotificationBorderInfo" valign="top">
                                        <img alt="" src="<%= General.PathPrefix() %>images/<%: ViewModel.NewFeatures[i].Icon %>" width="<%: iconSize %>" height="<%: iconSize %>" />
                                    </td>
                                    <td width="100%">
                                        <b><%: ViewModel.NewFeatures[i].Name %></b>
                                        <% if (!string.IsNullOrEmpty(ViewModel.NewFeatures[i].Description)) { %>
                                            <div style="margin-top: 12px;"> <%: ViewModel.NewFeatures[i].Description %> </div>
                                        <% } %>
                                        <% if (!string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].Link) || !string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].MenuLink)) { %>
                                            <div style="margin-top: 12px;">
                                                <% if (!string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].MenuLink)) { %>
                                                    <a href="<%= General.PathPrefix() %><%: ViewModel.NewFeatures[i].MenuLink %>" target="_blank">View config</a>
                                                <% } %>
                                                <% if (!string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].Link)) { %>
                                                    <a href="<%: ViewModel.NewFeatures[i].Link %>?data=<%: ViewModel.FeatureWarningQuerystring %>" target="_blank">More info</a>
                                                <% } %>
                                            </div>
                                        <% } %>
                                    </td>
                                    <td valign="top">
                                        <img alt="" src="<%= General.PathPrefix() %>images/close.png" width="16" height="16" align="absmiddle" title="Dismiss" class="closeFeatureInfo" data-featureid="<%: ViewModel.NewFeatures[i].FeatureId %>" data-version="<%: ViewModel.NewFeatures[i].Version %>">
                                        &nbsp;
                                    </td>
                                </tr>
                            <% if (i >= ViewModel.NewFeatures.Count - 1 || !string.Equals(ViewModel.NewFeatures[i].Version, ViewModel.NewFeatures[i + 1].Version)) { %>
                                </table>
                            <% }
                           } else { %>
                            <table id="newfeaturetable<%: ViewModel.NewFeatures[i].FeatureId %>" style="width: 100%; border-spacing: 5px; border-collapse: separate">
                                <tr>
                                    <td class="NotificationBorderInfo">
                                        <table style="width: 100%">
                                            <tr id="newfeaturedetails">
                                                <td style="padding-top: 10px; padding-bottom: 10px">
                                                    <img alt="" src="<%= General.PathPrefix() %>images/<%: ViewModel.NewFeatures[i].Icon %>" width="<%: iconSize %>" height="<%: iconSize %>" />
                                                </td>
                                                <td style="vertical-align: middle;">
                                                    <dl>
                                                        <dd class="notificationTitle">
                                                            <strong><%: ViewModel.NewFeatures[i].Name %></strong>
                                                        </dd>
                                                        <% if (!string.IsNullOrEmpty(ViewModel.NewFeatures[i].Description)) { %>
                                                            <dd class="notificationDescription"> 
                                                                <%= ViewModel.NewFeatures[i].Description %> 
                                                            </dd>
                                                        <% } %> 
                                                    </dl>
                                                </td>
                                                <td style="vertical-align: middle;" class="stoppropagation">
                                                    <div class="closeFeatureInfo" data-featureid="<%: ViewModel.NewFeatures[i].FeatureId %>" data-version="<%: ViewModel.NewFeatures[i].Version %>">
                                                        <img alt="" src="<%= General.PathPrefix() %>images/closesmall.png" width="10" height="10" align="absmiddle" title="Dismiss">
                                                    </div>
                                                </td>
                                            </tr>
                                            <% if (!string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].Link) || !string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].MenuLink)) { %>
                                                <tr id="newfeaturelinks">
                                                    <td colspan="3">
                                                        <table>
                                                            <tr>
                                                                <% if (!string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].MenuLink)) { %>
                                                                    <td><a href="<%= General.PathPrefix() %><%: ViewModel.NewFeatures[i].MenuLink %>" target="_blank" class="btn"><b>View config</b></a></td>
                                                                <% } %>
                                                                <% if (!string.IsNullOrWhiteSpace(ViewModel.NewFeatures[i].Link)) { %>
                                                                    <td><a href="<%: ViewModel.NewFeatures[i].Link %>?data=<%: ViewModel.FeatureWarningQuerystring %>" target="_blank" class="btn"><b>More info</b></a></td>
                                                                <% } %>
                                                                <td style="width: 100%">&nbsp;</td>
                                                            </tr>
                                                        </table>
                                                    </td>
                                                </tr>
                                            <% } %>
                                        </table>
                                    </td>
                                </tr>
                            </table>
                        <% }
                       } %>
            <% } %>
            <% if (!ViewModel.License.HasAccessToFeatures()) {
                   if (ApplicationProperties.IsUiModernizationEnabled() && FeatureTogglesProvider.IsUiNotificationsEnabled) { %>
                        <p <% if (ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count > 0) { %>style="background-color: transparent; border-bottom: none; padding-top: 4px; padding-bottom: 4px;"<% } %>>Features disabled</p>
                        <table cellpadding="1" style="width: 100%;">
                            <tbody>
                                <% foreach (string[] feature in ViewModel.GatedFeatures.OrderBy(x => x[1])) { %>
                                    <tr>
                                        <td class="NotificationBorderWarning" valign="top">
                                            <img alt="" src="<%= General.PathPrefix() %>images/<%: feature[0] %>" width="<%: iconSize %>" height="<%: iconSize %>" />
                                        </td>
                                        <td width="100%">
                                            <b><%: feature[1] %></b>
                                            <div style="margin-top: 12px;">
                                                <a href="https://www.software-vendor.example/<%: feature[2] %>/?data=<%: ViewModel.FeatureWarningQuerystring %>" target="_blank">Enable</a>
                                            </div>
                                        </td>
                                        <td valign="top">
                                            &nbsp;
                                        </td>
                                    </tr>
                                <% } %>
                            </tbody>
                        </table>
                    <% } else { %>
                        <table id="disabledFeaturesTitle" style="border-collapse: collapse; width: 100%; background-color: #ffffff;">
                            <tbody>
                                <tr>
                                    <td id="gatingWarningHeader" colspan="3" <% if (ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count == 0) { %>style="border-top: solid 3px lightgrey;"
                                        <% } %>>
                                        <p style="float: left; border: none;">Features disabled</p>
                                    </td>
                                </tr>
                                <% foreach (string[] feature in ViewModel.GatedFeatures.OrderBy(x => x[1])) { %>
                                <table id="featureDisabledTable" style="width: 100%; border-spacing: 5px; border-collapse: separate">
                                    <tr>
                                        <td class="NotificationBorderWarning">
                                            <table style="width: 100%">
                                                <tr id="gatedfeaturedetails">
                                                    <td style="vertical-align: middle; padding-top: 10px; padding-bottom: 10px">
                                                        <img alt="" src="<%= General.PathPrefix() %>images/<%: feature[0] %>" width="<%: iconSize %>" height="<%: iconSize %>" />
                                                    </td>
                                                    <td style="vertical-align: middle;">
                                                        <dl>
                                                            <dd class="notificationTitle">
                                                                <strong><%: feature[1] %></strong>
                                                            </dd>
                                                        </dl>
                                                    </td>
                                                    <td></td>
                                                </tr>
                                                <tr id="gatedfeaturelinks">
                                                    <td colspan="3">
                                                        <table>
                                                            <tr>
                                                                <td>
                                                                    <table>
                                                                        <tr>
                                                                            <td><a href="https://www.software-vendor.example/<%: feature[2] %>/?data=<%: ViewModel.FeatureWarningQuerystring %>" target="_blank" class="btn"><b>Enable</b></a></td>
                                                                        </tr>
                                                                    </table>
                                                                </td>
                                                            </tr>
                                                        </table>
                                                    </td>
                                                </tr>
                                            </table>
                                        </td>
                                    </tr>
                                </table>

                                <% } %>
                            </tbody>
                        </table>
                    <% }
               } %>
            <% if (ApplicationProperties.IsUiModernizationEnabled() && FeatureTogglesProvider.IsUiNotificationsEnabled) { %>
                <%= new LsLocalInstallationNotificationCategoryControl {
                        Title = LS.Enums.Notification.Category.Installation.GetDescription(),
                        HasPreviousTopic = ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count > 0 || !ViewModel.License.HasAccessToFeatures(),
                        InstallationNotifications = ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Installation).ToList()
                    } %>

                <%= new LsLocalInstallationNotificationCategoryControl {
                        Title = LS.Enums.Notification.Category.License.GetDescription(),
                        HasPreviousTopic = ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count > 0 || !ViewModel.License.HasAccessToFeatures()
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Installation),
                        InstallationNotifications = ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.License).ToList()
                    } %>

                <%= new LsLocalInstallationNotificationCategoryControl {
                        Title = LS.Enums.Notification.Category.Scanning.GetDescription(),
                        HasPreviousTopic = ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count > 0 || !ViewModel.License.HasAccessToFeatures()
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Installation)
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.License),
                        InstallationNotifications = ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Scanning).ToList()
                    } %>

                <%= new LsLocalInstallationNotificationCategoryControl {
                        Title = LS.Enums.Notification.Category.Performance.GetDescription(),
                        HasPreviousTopic = ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count > 0 || !ViewModel.License.HasAccessToFeatures()
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Installation)
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.License)
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Scanning),
                        InstallationNotifications = ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Performance).ToList()
                    } %>

                <%= new LsLocalInstallationNotificationCategoryControl {
                        Title = LS.Enums.Notification.Category.General.GetDescription(),
                        HasPreviousTopic = ViewModel.ShowNewFeatures && ViewModel.NewFeatures.Count > 0 || !ViewModel.License.HasAccessToFeatures()
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Installation)
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.License)
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Scanning)
                            || ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Performance),
                        InstallationNotifications = ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.General).ToList()
                    } %>
            <% } else {
                   if (ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Installation)) { %>

                        <table id="installationStatusTitle" style="display: block; width: 100%; background-color: #ffffff;">
                            <tr>
                                <td style="display: block;">
                                    <p style="float: left; border: none;"><%= LS.Enums.Notification.Category.Installation.GetDescription() %> </p>
                                </td>
                            </tr>
                        </table>

                        <% foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Installation && x.Criticality == LS.Enums.Notification.Criticality.Error).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Installation && x.Criticality == LS.Enums.Notification.Criticality.Warning).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Installation && x.Criticality == LS.Enums.Notification.Criticality.Information).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                   }
                   if (!ViewModel.License.HasAccessToFeatures()) {
                       if (ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.License)) { %>
                    <table id="installationStatusTitle" style="display: block; width: 100%; background-color: #ffffff;">
                        <tr>
                            <td style="display: block;">
                                <p style="float: left; border: none;"><%= LS.Enums.Notification.Category.License.GetDescription() %> </p>
                            </td>
                        </tr>
                    </table>
                        <% foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.License && x.Criticality == LS.Enums.Notification.Criticality.Error).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.License && x.Criticality == LS.Enums.Notification.Criticality.Warning).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.License && x.Criticality == LS.Enums.Notification.Criticality.Information).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                       }
                   }
                   if (ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Scanning)) { %>
                        <table id="installationStatusTitle" style="display: block; width: 100%; background-color: #ffffff;">
                            <tr>
                                <td style="display: block;">
                                    <p style="float: left; border: none;"><%= LS.Enums.Notification.Category.Scanning.GetDescription() %> </p>
                                </td>
                            </tr>
                        </table>

                        <% foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Scanning && x.Criticality == LS.Enums.Notification.Criticality.Error).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Scanning && x.Criticality == LS.Enums.Notification.Criticality.Warning).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Scanning && x.Criticality == LS.Enums.Notification.Criticality.Information).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                   }
                   if (ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.Performance)) { %>
                        <table id="installationStatusTitle" style="display: block; width: 100%; background-color: #ffffff;">
                            <tr>
                                <td style="display: block;">
                                    <p style="float: left; border: none;"><%= LS.Enums.Notification.Category.Performance.GetDescription() %> </p>
                                </td>
                            </tr>
                        </table>

                        <% foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Performance && x.Criticality == LS.Enums.Notification.Criticality.Error).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Performance && x.Criticality == LS.Enums.Notification.Criticality.Warning).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.Performance && x.Criticality == LS.Enums.Notification.Criticality.Information).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                   }
                   if (ViewModel.LocalInstallationNotifications.Any(x => x.Category == LS.Enums.Notification.Category.General)) { %>
                        <table id="installationStatusTitle" style="display: block; width: 100%; background-color: #ffffff;">
                            <tr>
                                <td style="display: block;">
                                    <p style="float: left; border: none;"><%= LS.Enums.Notification.Category.General.GetDescription() %> </p>
                                </td>
                            </tr>
                        </table>

                        <% foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.General && (x.Criticality == LS.Enums.Notification.Criticality.Error || x.Criticality == LS.Enums.Notification.Criticality.Warning)).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                           foreach (LocalInstallationNotification notification in ViewModel.LocalInstallationNotifications.Where(x => x.Category == LS.Enums.Notification.Category.General && x.Criticality == LS.Enums.Notification.Criticality.Information).OrderBy(x => x.Title)) {
                               Session["localInstallationNotification"] = notification;
                               Server.Execute(General.PathPrefix() + "MainMaster/LocalInstallationNotificationsInfo.aspx");
                           }
                   }
               } %>
            </article>
        </div>
    </div>
</div>
<% } %>
