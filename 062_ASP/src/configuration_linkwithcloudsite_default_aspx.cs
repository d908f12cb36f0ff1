/*
 * Renders the page for linking this installation with a cloud site and managing that link. Two
 * content templates registered in the control tree fill the master page's HeadContent and
 * MainContent placeholders. The head template writes the title, the styles and a client script
 * that reloads partial pages about every 15 seconds and wires the link, unlink, change-sync-server
 * and retry buttons to the actions endpoint. The main template writes the first-view markup and
 * runs the same partial pages on the server, so the first response already has their content. Both
 * templates branch on whether CloudConfig is null and on the ImproveLinkToCloud toggle, and the
 * element ids written in one must match the ids the script in the other targets.
 */
namespace ASP
{
    using System.Web;
    using System.Web.UI;
    
    
    /// <summary>
    /// Page handler for the LinkWithCloudSite configuration page. The base class provides
    /// CloudConfig, ViewModel and HasNoConfigOrHasSingleScanServer, which the render methods read.
    /// Implementing IHttpHandler lets the runtime hand a request straight to an instance, and
    /// ProcessRequest then runs the normal page lifecycle.
    /// </summary>
    public class configuration_linkwithcloudsite_default_aspx : configuration_LinkWithCloudSite_Default, System.Web.IHttpHandler {
        
        /// <summary>
        /// Static and shared by every instance of the page type. It is set after the first
        /// constructor builds the dependency object, so later constructors skip rebuilding it.
        /// </summary>
        private static bool __initialized;
        
        /// <summary>
        /// Holds the wrapped dependency object built once from the five paths. It is only passed
        /// back to AddWrappedFileDependencies in FrameworkInitialize, so its exact type does not
        /// matter here.
        /// </summary>
        private static object __fileDependencies;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public configuration_linkwithcloudsite_default_aspx() {
            string[] dependencies;
            // Set on every instance, outside the one-time block, so each page object knows its own
            // virtual path even when the dependency list is reused.
            base.AppRelativeVirtualPath = "~/configuration/LinkWithCloudSite/Default.aspx";
            if ((ASP.configuration_linkwithcloudsite_default_aspx.__initialized == false)) {
                // The five entries are the page itself, both master pages in the nesting chain and
                // both code files. Together they form the set of files this page's output depends
                // on.
                dependencies = new string[5];
                dependencies[0] = "~/configuration/LinkWithCloudSite/Default.aspx";
                dependencies[1] = "~/configuration/Config.master";
                dependencies[2] = "~/main.master";
                dependencies[3] = "~/main.master.cs";
                dependencies[4] = "~/configuration/LinkWithCloudSite/Default.aspx.cs";
                // The flag is set only after this call has returned and stored its result. If the
                // call throws, the flag stays false and the next instance tries again.
                ASP.configuration_linkwithcloudsite_default_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.configuration_linkwithcloudsite_default_aspx.__initialized = true;
            }
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlContent1(System.Web.UI.Control __ctrl) {
            // The placeholder renders by calling __RenderContent1 instead of rendering child
            // controls, so the head markup is written straight to the response writer.
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderContent1));
        }

        /// <summary>
        /// Writes the head content: title, script and styles. The script holds state in three
        /// page-level variables: globalSites, refreshSyncDataTimeout (the id of the pending refresh
        /// timer) and targetspage (the zero-based scan server page index). Each server value is
        /// written into the script text at render time, so the browser receives fixed URLs and
        /// strings.
        /// </summary>
        private void __RenderContent1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n    <title>");
            // The title constant is HTML-encoded before being written inside the title element.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageTitle));
            __w.Write(" | Configuration</title>\r\n    <script type=\"text/javascript\">\r\n        var globalSites = \"\";\r\n        var refreshSyncDataTimeout;\r\n        var targetspage = 0;\r\n        $(document).ready(function () {\r\n            $(\"#navigationLeft a#inventoryHost\").addClass(\"active\");\r\n            ");
            // With the toggle off, the token popup poll uses setInterval and repeats every 15
            // seconds for the life of the page. The sync refresh, by contrast, uses a single
            // setTimeout that each refresh run sets again.
            if (!Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) {
                __w.Write("\r\n                setInterval(pollRefreshTokenPopup, 15000);\r\n            ");
            }
            // The first sync refresh is scheduled only when a cloud configuration exists. Without
            // one, refreshing starts only after a link action calls closeAction.
            if(CloudConfig != null) { 
                __w.Write("\r\n                refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n            ");
            }
            // pollRefreshTokenPopup reads ShowToken, CloudConfigStatus and CloudConfigFeedback
            // from the JSON reply. When ShowToken is true and the status is 5 or 8, it shows the
            // feedback as an error alert. When ShowToken is true otherwise, it shows a success
            // alert. Both alerts' callbacks call disablerefreshtokenpopup on the same endpoint.
            __w.Write("\r\n        });\r\n\r\n        function pollRefreshTokenPopup() {\r\n            $.get(\"");
            // Every actions URL in this script is built as PathPrefix + "configuration/" + page +
            // "/" + page + "Actions.aspx". If CloudPlatformPage were "X", the URL would be prefix
            // + "configuration/X/XActions.aspx". PathPrefix is written as is, while the page
            // segments are HTML-encoded.
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("Actions.aspx?action=showrefreshtokenpopup\",\r\n                function (data) {\r\n                    data = JSON.parse(data);\r\n                    var showtoken = data.ReturnValues.ShowToken;\r\n                    var cloudStatus = data.ReturnValues.CloudConfigStatus;\r\n                    var feedbackMessage = data.ReturnValues.CloudConfigFeedback;\r\n\r\n                    if (showtoken === true && (cloudStatus === 5 || cloudStatus === 8)) {\r\n                        CustomAlert(feedbackMessage, 'Retry Denied', 'error', undefined, function (data) {\r\n                            $.get(\r\n                                \"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("Actions.aspx?action=disablerefreshtokenpopup\");\r\n                        });\r\n                    } else if (showtoken === true && (cloudStatus !== 5 || cloudStatus !== 8)) {\r\n                        CustomAlert(\"The retry attempt was successful. The installation is now connected again.\", 'Retry Success', 'info', undefined, function (data) {\r\n                            $.get(\r\n                                \"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            // The refresh-token click handler checks the disabled attribute and sets it before
            // sending the request, so further clicks send nothing while the attribute is present.
            __w.Write("Actions.aspx?action=disablerefreshtokenpopup\");\r\n                        });\r\n                    }\r\n                });\r\n        }\r\n\r\n        function isNullOrWhitespace(input) {\r\n\r\n            if (typeof input === 'undefined' || input == null) return true;\r\n\r\n            return input.replace(/\\s/g, '').length < 1;\r\n        }\r\n\r\n        $(document).on('click', '#refreshTokenButton', function (e) {\r\n            e.preventDefault();\r\n            //button is disabled when RefreshLicenseToken flag is True on cloudConfig. \r\n            //Once the service has processed the new token, it will be reset to false and the button will be available again.\r\n            //LAN-5208\r\n            if ($(this).attr('disabled') !== 'disabled') {\r\n                $(this).attr('disabled', 'disabled');\r\n                $.get('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            // Previous and next both disable the two pager links before changing targetspage, so a
            // second click cannot move the index again before the fragment loads. The class names
            // '.prevtargetpage' and '.nexttargettpage' must match the pager markup in
            // __RenderContent2 exactly.
            __w.Write("Actions.aspx?action=refreshLicenseToken');\r\n            }\r\n        });\r\n\r\n        $(document).on('click', '.prevtargetpage', function (e) {\r\n            e.preventDefault();\r\n            if ($(this).attr('disabled') != 'disabled') {\r\n                $('.prevtargetpage').attr('disabled', 'disabled');\r\n                $('.nexttargettpage').attr('disabled', 'disabled');\r\n                targetspage--;\r\n                $('#scanningserversdiv').load('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/Scanservers");
            // The toggle chooses ScanserversV2.aspx or Scanservers.aspx. This matches the page
            // used by the refresh chain and by the first-view Server.Execute below, so paging and
            // refresh load the same fragment type.
            __w.Write(System.Web.HttpUtility.HtmlEncode(Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled ? "V2" : ""));
            __w.Write(".aspx?page=' + targetspage);\r\n            }\r\n        });\r\n\r\n        $(document).on('click', '.nexttargettpage', function (e) {\r\n            e.preventDefault();\r\n            if ($(this).attr('disabled') != 'disabled') {\r\n                $('.prevtargetpage').attr('disabled', 'disabled');\r\n                $('.nexttargettpage').attr('disabled', 'disabled');\r\n                targetspage++;\r\n                $('#scanningserversdiv').load('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/Scanservers");
            __w.Write(System.Web.HttpUtility.HtmlEncode(Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled ? "V2" : ""));
            // refreshSyncData is written in one of two forms, picked on the server by the toggle,
            // so the browser only ever gets one chain.
            __w.Write(".aspx?page=' + targetspage);\r\n            }\r\n        });\r\n\r\n        function refreshSyncData() {\r\n            ");
            // The V2 chain loads SyncV2, InstallationStatus, ScanserversV2 (at the current
            // targetspage) and Database one after another, each from the previous load's
            // completion callback. The visibility checks at the end therefore see all four
            // fragments. Without #synctable, the sync sections are hidden and no new refresh is
            // scheduled by this chain. With it, the sections are shown and the refresh is
            // scheduled again.
            if (Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) {
                __w.Write("\r\n                $('#syncdiv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                __w.Write("/SyncV2.aspx', function () {\r\n                    $('#installdiv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                __w.Write("/InstallationStatus.aspx', function () {\r\n                        $('#scanningserversdiv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                __w.Write("/ScanserversV2.aspx?page=' + targetspage, function () {\r\n                            $('#databasediv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                // The V2 status check uses includes('Unlinking...'), while the legacy chain
                // compares the whole text with ===. During unlinking, the change button is
                // disabled, and the notification table whose text contains the push-complete title
                // is counted down with UpdateLicenseWarningCounter before it is removed.
                __w.Write("/Database.aspx', function () {\r\n                                if ($('#synctable').length === 0) {\r\n                                    $('#syncInfoText').show();\r\n                                    $('#basicSyncInfo').hide();\r\n                                    $('#syncConfigBar').hide();\r\n                                    $('.syncInfo').hide();\r\n                                    $('#changesyncserverV2').hide();\r\n                                    $('.linkwithcloudsite__scanserversactionrow').hide();\r\n                                }\r\n                                else {\r\n                                    $('.syncInfo').show();\r\n                                    $('#syncInfoText').hide();\r\n                                    $('#basicSyncInfo').show();\r\n                                    $('#syncConfigBar').show();\r\n                                    $('.linkwithcloudsite__scanserversactionrow').show();\r\n\r\n                                    if ($('#tblscanservers tbody tr').length > 1) {\r\n                                        $('#changesyncserverV2').show().removeAttr('disabled');\r\n                                    }\r\n\r\n                                    if ($('#synctable #syncdivStatus').text().includes('Unlinking...')) {\r\n                                        $('#changesyncserverV2').attr('disabled', 'disabled');\r\n\r\n                                        thisTable = $(\"#menuFeatureInfos > table:contains('");
                // The notification title is HTML-encoded and then placed inside a single-quoted
                // jQuery :contains selector in the script string.
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.LocalInstallationNotifications.AdpInitialPushComplete.Title));
                __w.Write("')\");\r\n                                        if (thisTable.length > 0) {\r\n                                            UpdateLicenseWarningCounter(thisTable);\r\n                                            thisTable.remove();\r\n                                        }\r\n                                    }\r\n                                    var isAutoUpdateEnabled = $('#autoUpdateTypeForAdp').val();\r\n                                    if (isAutoUpdateEnabled === 'True') {\r\n                                        $('#autoUpdate').text('Enabled');\r\n                                        $('#autoUpdate').css('color', 'black');\r\n                                    } else {\r\n                                        $('#autoUpdate').text('Disabled');\r\n                                        $('#autoUpdate').css('color', 'red');\r\n                                    }\r\n\r\n                                    refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n                                }\r\n                            });\r\n                        });\r\n                    });\r\n                });\r\n            ");
            } else { 
                // The legacy chain loads Sync, Scanservers (at the current targetspage) and
                // Database in sequence. When #synctable exists, it copies the site name, server,
                // status text and status colour from the #syncdiv fields into the #current* cells
                // that __RenderContent2 writes in the top summary table.
                __w.Write("\r\n                $('#syncdiv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                // Scanservers is loaded with the page index, so a refresh keeps the page the user
                // moved to.
                __w.Write("/Sync.aspx', function () {\r\n                    $('#scanningserversdiv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                __w.Write("/Scanservers.aspx?page=' + targetspage, function () {\r\n                        $('#databasediv').load('");
                __w.Write(LS.General.PathPrefix());
                __w.Write("configuration/");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
                // In the legacy chain, both the change and unlink buttons are disabled while the
                // status reads exactly 'Unlinking...'.
                __w.Write("/Database.aspx', function () {\r\n                            if ($('#synctable').length === 0) {\r\n                                $('#syncInfoText').show();\r\n                                $('#basicSyncInfo').hide();\r\n                                $('#syncConfigBar').hide();\r\n                                $('.syncInfo').hide();\r\n                                $('#changesyncserver').hide();\r\n                                $('#unlinktoplatform').hide();\r\n                                $('#linktoplatform').show();\r\n                            }\r\n                            else {\r\n                                $('#currentSiteName').html($('#syncdiv #syncdivSiteName').html());\r\n                                $('#currentSyncServer').text($('#syncdiv #syncdivServerName').text());\r\n                                $('#currentStatus').text($('#syncdiv #syncdivStatus').text());\r\n                                $('#currentStatus').css('color', $('#syncdiv #syncdivStatus').css('color'));\r\n\r\n                                $('.syncInfo').show();\r\n                                $('#syncInfoText').hide();\r\n                                $('#basicSyncInfo').show();\r\n                                $('#syncConfigBar').show();\r\n\r\n                                if ($('#tblscanservers tbody tr').length > 1) {\r\n                                    $('#changesyncserver').show().removeAttr('disabled');\r\n                                }\r\n                                $('#unlinktoplatform').show().removeAttr('disabled');\r\n                                $('#linktoplatform').hide();\r\n                               \r\n                                if ($('#synctable #syncdivStatus').text() === 'Unlinking...') {\r\n                                    $('#changesyncserver').attr('disabled', 'disabled');\r\n                                    $('#unlinktoplatform').attr('disabled', 'disabled');\r\n\r\n                                    thisTable = $(\"#menuFeatureInfos > table:contains('");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.LocalInstallationNotifications.AdpInitialPushComplete.Title));
                __w.Write("')\");\r\n                                    if (thisTable.length > 0) {\r\n                                        UpdateLicenseWarningCounter(thisTable);\r\n                                        thisTable.remove();\r\n                                    }\r\n                                }\r\n                            }\r\n                            var isAutoUpdateEnabled = $('#autoUpdateTypeForAdp').val();\r\n                            if (isAutoUpdateEnabled === 'True') {\r\n                                $('#autoUpdate').text('Enabled');\r\n                                $('#autoUpdate').css('color', 'black');\r\n                            } else {\r\n                                $('#autoUpdate').text('Disabled');\r\n                                $('#autoUpdate').css('color', 'red');\r\n                            }\r\n\r\n                            refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n                        }\r\n                        });\r\n                    });\r\n                });\r\n            ");
            } 
            // Both change-server button ids go to changeSyncServer. It opens checkprerequisites
            // with changeserver=1. On a non-error reply, it posts changeconfigserver with the
            // server in data.ReturnValue and then calls closeAction. On an error reply, it shows
            // data.Emsg and returns false from the dialog callback.
            __w.Write("\r\n        }\r\n\r\n        $(document).on('click', '#changesyncserver', e => changeSyncServer(e));\r\n\r\n        $(document).on('click', '#changesyncserverV2', e => changeSyncServer(e));\r\n\r\n        function changeSyncServer(e) {\r\n            e.preventDefault();\r\n            StandardDialog('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("Actions.aspx?action=checkprerequisites&changeserver=1', 'Choose sync server', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, 'Error', 'error');\r\n                    return false;\r\n                } else {\r\n                    $.post('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            // On a non-error unlink confirmation, both legacy buttons are disabled at once, before
            // closeAction's refresh brings new status markup.
            __w.Write("Actions.aspx',\r\n                        {\r\n                            action: 'changeconfigserver',\r\n                            serverName: data.ReturnValue\r\n                        }, function () {\r\n                            closeAction();\r\n                        });\r\n                }\r\n            }, 'Next');\r\n        }\r\n\r\n        $(document).on('click', '#unlinktoplatform', function (e) {\r\n            e.preventDefault();\r\n            StandardDialog('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("Actions.aspx?action=confirmunlinkinstallation', '");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageUnlinkTitle));
            // The retry-initial-push button follows the same confirm pattern: an error shows
            // data.Emsg, and success disables the button and then calls closeAction.
            __w.Write("', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, 'Error', 'error');\r\n                    return false;\r\n                } else {\r\n                    $('#changesyncserver').attr('disabled', 'disabled');\r\n                    $('#unlinktoplatform').attr('disabled', 'disabled');\r\n                    closeAction();\r\n                }\r\n            });\r\n        });\r\n\r\n        $(document).on('click', '#setretryinitialpushnowflag', function (e) {\r\n            e.preventDefault();\r\n            StandardDialog('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            // closeAction clears the pending refresh timer and schedules a new refresh after 100
            // ms. The page then updates almost at once after an action, and the timer it replaces
            // does not fire as well.
            __w.Write("Actions.aspx?action=confirmretryinitialpush', 'Retry initial push to ");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatform));
            // Linking takes two dialogs: checkprerequisites returns the chosen server in
            // data.ReturnValue, which is added to the addcloudconfiguration URL for the
            // account-details dialog. Only a non-error reply to that second dialog calls
            // closeAction.
            __w.Write("', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, 'Error', 'error');\r\n                    return false;\r\n                } else {\r\n                    $('#setretryinitialpushnowflag').attr('disabled', 'disabled');\r\n                    closeAction();\r\n                }\r\n            });\r\n        });\r\n\r\n        function closeAction() {\r\n            clearTimeout(refreshSyncDataTimeout);\r\n            refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 100);\r\n        }\r\n\r\n        $(document).on('click', '#linktoplatform', function (e) {\r\n            e.preventDefault();\r\n            StandardDialog('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("Actions.aspx?action=checkprerequisites', 'Choose sync server', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, 'Error', 'error');\r\n                    return false;\r\n                } else {\r\n                    StandardAppendDialog('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPage));
            __w.Write("Actions.aspx?action=addcloudconfiguration&servername=' + data.ReturnValue, '");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.Company));
            // The styles serve the classes used in the main content. .notshown uses
            // visibility:hidden, so the pager links keep their layout space while hidden.
            __w.Write(" account details', function (data2) {\r\n                        data2 = JSON.parse(data2);\r\n                        if (data2.Error) {\r\n                            CustomAlert(data2.Emsg, 'Error', 'error');\r\n                            return false;\r\n                        } else {\r\n                            closeAction();\r\n                        }\r\n                    });\r\n                }\r\n            }, 'Next');\r\n        });\r\n        \r\n    </script>\r\n    <style type=\"text/css\"> \r\n        #addCloudConfigFrm input,\r\n        #addCloudConfigFrm select,\r\n        #addCloudConfigFrmPart1 input,\r\n        #addCloudConfigFrmPart1 select {\r\n            width: 250px;\r\n        }\r\n\r\n        .lowopacity \r\n        {\r\n            opacity: 0.5;\r\n        }\r\n\r\n        .notshown {\r\n            visibility: hidden;\r\n        }\r\n\r\n        .scanserversshown {\r\n            font-weight: bold;\r\n            float: left;\r\n            min-width: 110px;\r\n        }\r\n\r\n        .linkwithcloudsite__sitetable {\r\n            line-height: 1.25rem;\r\n            margin-bottom: 1rem;\r\n        }\r\n\r\n        .linkwithcloudsite__sitename {\r\n            display: flex;\r\n            align-items: center;\r\n        }\r\n\r\n        .linkwithcloudsite__sitename > a {\r\n            margin-left: 0.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__infotable {\r\n            margin-bottom: 1rem;\r\n        }\r\n\r\n        .linkwithcloudsite__infotable > table {\r\n            float: none;\r\n        }\r\n\r\n        .linkwithcloudsite__infotable > table th,\r\n        .linkwithcloudsite__infotable > table td {\r\n            padding-left: 0.5rem;\r\n            padding-right: 0.5rem;\r\n        }\r\n\r\n        .configtable__infocell,\r\n        .configtable__infoheader {\r\n            display: flex;\r\n            align-items: center;\r\n        }\r\n\r\n        .configtable__infoheader > img {\r\n            margin-left: 0.5rem;\r\n        }\r\n\r\n        .configtable__infocell > img {\r\n            margin-right: 0.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__scanserversactionrow {\r\n            display: flex;\r\n            align-items: center;\r\n\r\n        }\r\n\r\n        .linkwithcloudsite__action2{\r\n            margin: 0 0.25rem;\r\n        }\r\n\r\n        .linkwithcloudsite__action3{\r\n            margin-left: 4rem;\r\n        }\r\n\r\n        .linkwithcloudsite__action4{\r\n            margin-left: 0.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__linkactions{\r\n            margin-top: 1.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__unlink > a {\r\n            color: #FF5F3D \r\n        }\r\n    </style>\r\n");
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlContent2(System.Web.UI.Control __ctrl) {
            // As with the head template, the main placeholder renders by calling __RenderContent2
            // directly.
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderContent2));
        }

        /// <summary>
        /// Writes the main content. It toggles sections with style attributes based on CloudConfig
        /// so the first view matches what refreshSyncData will show. It also runs the partial pages
        /// in place so their markup fills the divs the script later reloads.
        /// </summary>
        private void __RenderContent2(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n    <div class=\"configbartop\">");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageTitle));
            __w.Write(" <a href=\"https://www.vendor.example/knowledgebase/cloud\" class=\"onlinehelp\" target=\"_blank\"><img src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("images/linkext.png\" width=\"15\" height=\"10\" style=\"padding-right:2px;\"/>Online Help</a></div>\r\n        <div class=\"panelBody\">\r\n            <div ");
            // #syncInfoText is hidden when a configuration exists, and #basicSyncInfo is hidden
            // when none exists. The script switches these same ids on the presence of #synctable.
            if(CloudConfig != null) { 
                __w.Write("style=\"display: none;\"");
            } 
            __w.Write(" id=\"syncInfoText\">\r\n                \r\n                ");
            // With the toggle on, the intro text and the link button sit inside #syncInfoText.
            // With it off, the link button is written in the legacy button row further down.
            if(Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) { 
                __w.Write("\r\n                    <div>\r\n                        <p>You can extend Ralvorix capabilities by linking this installation with a ");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSite));
                __w.Write(". Click <b><a href=\"https://www.vendor.example/cloud/\" target=\"_blank\">here</a></b>\r\n                            to have an introduction about our Cloud product.</p>\r\n                        <p>For an optimal link, <a href=\"https://app.vendor.example/\" target=\"_blank\">login</a> to your cloud console and make sure you have a site created.</p>\r\n                        <p>If you don't have an account, <a href=\"https://app.vendor.example/\" target=\"_blank\">register</a> and create a site.</p>\r\n                    </div>\r\n                    <div class=\"linkwithcloudsite__linkactions\">\r\n                        <a href=\"#\" id=\"linktoplatform\" class=\"btn\"><img src=\"");
                __w.Write(LS.General.PathPrefix());
                __w.Write("images/link.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageLinkButton));
                __w.Write("</a>\r\n                    </div>\r\n                ");
            } else { 
                __w.Write("\r\n                    <table>\r\n                        <tr>\r\n                            <td>\r\n                                You can extend Ralvorix's capabilities by linking this installation with ");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteAndNonParticularNoun));
                __w.Write(". To learn more, please visit <a href='https://www.vendor.example/cloud' target='_blank'>this knowledge base article.</a> \r\n                            </td>\r\n                        </tr>\r\n                    </table>\r\n                ");
            }
            __w.Write("\r\n            </div>\r\n            <div ");
            if(CloudConfig == null) { 
                __w.Write("style=\"display: none;\"");
            } 
            __w.Write(" id=\"basicSyncInfo\">\r\n                ");
            if(Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) { 
                __w.Write("\r\n                <div id=\"installdiv\" class=\"syncInfo linkwithcloudsite__infotable\">\r\n                    ");
                // Server.Execute writes the child page's output into the response at this point.
                // That puts the installation status and the V2 sync fragment into the divs the V2
                // refresh chain reloads by the same ids.
                Server.Execute(LS.General.PathPrefix() + "configuration/" + LS.Utility.Constants.CloudPlatformPage + "/InstallationStatus.aspx");
                __w.Write("\r\n                </div>\r\n                <div id=\"syncdiv\" class=\"syncInfo linkwithcloudsite__infotable\">\r\n                    ");
                Server.Execute(LS.General.PathPrefix() + "configuration/" + LS.Utility.Constants.CloudPlatformPage + "/SyncV2.aspx");
                __w.Write("\r\n                </div>\r\n            ");
            } else {
                __w.Write("\r\n                <table>\r\n                    <tr>\r\n                        <td><b>");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSite));
                __w.Write(" name:</b></td>\r\n                        <td id=\"currentSiteName\">\r\n                            ");
                // The site link uses ClientName URL-encoded in the href path and HTML-encoded as
                // the visible text. When no configuration exists, the cell stays empty but keeps
                // its id for the script.
                if(CloudConfig != null) { 
                    __w.Write("\r\n                                <a href=\"https://app.vendor.example/");
                    __w.Write(System.Web.HttpUtility.UrlEncode(CloudConfig.ClientName));
                    __w.Write("\" target=\"_blank\">");
                    __w.Write(System.Web.HttpUtility.HtmlEncode(CloudConfig.ClientName));
                    __w.Write("</a>\r\n                            ");
                } 
                __w.Write("\r\n                        </td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td><b>Sync server:</b></td>\r\n                        <td id=\"currentSyncServer\">");
                // With no configuration the sync server cell is empty, and the status colour falls
                // back to "inherit".
                __w.Write(System.Web.HttpUtility.HtmlEncode(CloudConfig == null ? "" : CloudConfig.ScanningServerName));
                __w.Write("</td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td><b>Status:</b></td>\r\n                        <td id=\"currentStatus\" style=\"color: ");
                // GetSyncColor supplies the CSS colour. The value is HTML-encoded because it is
                // written inside a style attribute.
                __w.Write(System.Web.HttpUtility.HtmlEncode(CloudConfig == null ? "inherit" : CloudConfig.GetSyncColor()));
                __w.Write(";\">");
                __w.Write(System.Web.HttpUtility.HtmlEncode(CloudConfig == null ? string.Empty : CloudConfig.StatusText()));
                __w.Write("</td>\r\n                    </tr>\r\n                    <tr>\r\n                        <td><b>Auto-update:</b></td>\r\n                        <td><span id=\"autoUpdate\" style=\"color: ");
                // Auto-update state comes from ViewModel and does not depend on CloudConfig. The
                // refresh chain later overwrites it from the #autoUpdateTypeForAdp value.
                __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.IsAutoUpdateEnabled ? "black" : "red"));
                __w.Write(";\">");
                __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.IsAutoUpdateEnabled ? "Enabled" : "Disabled"));
                __w.Write("</span></td>\r\n                        <td><img class=\"infoImageBalloon2\" style=\"float: left; width: 15px; cursor: help;\" src=\"");
                __w.Write(LS.General.PathPrefix());
                __w.Write("images/unknown16.png\" width=\"14\" height=\"14\" rel=\"1The auto-update feature keeps your Ralvorix installation compatible with ");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatform));
                __w.Write(". It is recommended to enable auto-update to prevent sync issues.<br/><br/><a href='..\\ServerOptions\\#gotoAutoUpdate'  target='_blank'>View config</a>\" /></td>\r\n                    </tr>\r\n                </table>\r\n            ");
            }
            __w.Write("\r\n            </div>\r\n            ");
            // The legacy button row is written only with the toggle off. It holds the change,
            // unlink and link buttons that the legacy refresh chain shows and hides.
            if(!Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) { 
                __w.Write("\r\n                <br class=\"clear\"/>\r\n                <div>\r\n                    <table>\r\n                        <tr>\r\n                            <td>\r\n                                <a href=\"#\" class=\"btn\" id=\"changesyncserver\" ");
                // The change-sync-server button is hidden when there is no configuration or only
                // one scan server. The refresh chain shows it again when #tblscanservers has more
                // than one body row.
                if(HasNoConfigOrHasSingleScanServer) { 
                    __w.Write("style=\"display: none;\"");
                }
                // The outer null check keeps IsInitialPush and IsDeleting from being read on a
                // null configuration. The button is disabled during an initial push or a deletion.
                if(CloudConfig != null){
                    if(CloudConfig.IsInitialPush || CloudConfig.IsDeleting){
                        __w.Write("disabled=\"disabled\"");
                    }
                }
                __w.Write("><img src=\"");
                __w.Write(LS.General.PathPrefix());
                __w.Write("images/server.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;Change sync server</a>\r\n                            </td>\r\n                            <td>\r\n                                <a href=\"#\" class=\"btn\" id=\"unlinktoplatform\" ");
                // The unlink button is hidden without a configuration and disabled while deletion
                // is in progress.
                if(CloudConfig == null) { 
                    __w.Write("style=\"display: none;\"");
                }
                if(CloudConfig != null && CloudConfig.IsDeleting){
                    __w.Write("disabled=\"disabled\"");
                }
                __w.Write("><img src=\"");
                __w.Write(LS.General.PathPrefix());
                __w.Write("images/chain-unchain.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageUnlinkButton));
                __w.Write("</a>\r\n                            </td>\r\n                            <td>\r\n                                <a href=\"#\" class=\"btn\" id=\"linktoplatform\" ");
                // The link button is visible only when no configuration exists.
                if(CloudConfig != null) { 
                    __w.Write("style=\"display: none;\"");
                } 
                __w.Write("><img src=\"");
                __w.Write(LS.General.PathPrefix());
                __w.Write("images/link.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageLinkButton));
                __w.Write("</a>\r\n                            </td>\r\n                        </tr>\r\n                    </table>\r\n                </div>\r\n            ");
            } 
            __w.Write("\r\n        </div>\r\n        <br class=\"clear\"/>\r\n\r\n\r\n    <div class=\"configbar\" id=\"syncConfigBar\" ");
            // The Scan Servers bar is hidden without a configuration, and the refresh chain
            // toggles it by the same id.
            if(CloudConfig == null) { 
                __w.Write("style=\"display: none;\"");
            } 
            __w.Write(">\r\n        Scan Servers\r\n    </div>\r\n    ");
            // The V2 action row needs both a configuration and the toggle. The null check is
            // required here because the View config link below reads
            // CloudConfig.ScanningServerName.
            if(CloudConfig != null && Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) { 
                __w.Write("\r\n        <div class=\"linkwithcloudsite__scanserversactionrow\">\r\n            ");
                if(!HasNoConfigOrHasSingleScanServer) { 
                    __w.Write("\r\n                <a href=\"#\" class=\"btn linkwithcloudsite__action1\" id=\"changesyncserverV2\"  ");
                    // The V2 change button is disabled under the same rule as the legacy one:
                    // during an initial push or a deletion.
                    if(CloudConfig != null){
                        if(CloudConfig.IsInitialPush || CloudConfig.IsDeleting){
                            __w.Write("disabled=\"disabled\"");
                        }
                    }
                    __w.Write("><img src=\"");
                    __w.Write(LS.General.PathPrefix());
                    __w.Write("images/server.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;Change sync server</a>\r\n                <img class=\"infoImageBalloon linkwithcloudsite__action2\" style=\"float: left; cursor: help;\" src=\"");
                    __w.Write(LS.General.PathPrefix());
                    __w.Write("images/unknown16.png\" width=\"14\" height=\"14\" rel=\"1The scanserver selected as sync server is responsible for communication between this installation and your ");
                    __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSite));
                    __w.Write(".\" />\r\n            ");
                } 
                __w.Write("\r\n\r\n            <span ");
                // The action3 margin class is added only when the change button and its info icon
                // are written before the label.
                if(!HasNoConfigOrHasSingleScanServer) { 
                    __w.Write("class=\"linkwithcloudsite__action3\" ");
                }
                __w.Write(">Auto-update: </span>\r\n            <b><span id=\"autoUpdate\" style=\"color: ");
                __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.IsAutoUpdateEnabled ? "black" : "red"));
                __w.Write(";\">");
                __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.IsAutoUpdateEnabled ? "Enabled" : "Disabled"));
                __w.Write("</span></b>\r\n            <a href=\"");
                // The prefix is HTML-encoded here, unlike the other path prefixes on this page,
                // because it sits inside an href attribute.
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.PathPrefix()));
                __w.Write("configuration/ServerOptions/Default.aspx?server=");
                // The server name is URL-encoded for the query string first and then HTML-encoded
                // for the attribute. For "a b&c", URL encoding gives "a+b%26c", which HTML
                // encoding leaves unchanged.
                __w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(CloudConfig.ScanningServerName)));
                __w.Write("#gotoAutoUpdate\" class=\"linkwithcloudsite__action4\" target='_blank'>View config</a>\r\n\r\n        </div>\r\n     ");
            } 
            // The legacy #syncdiv is written below the Scan Servers bar. Together with the V2
            // block above, exactly one #syncdiv is written for either toggle state.
            if(!Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) { 
                __w.Write("\r\n            <div id=\"syncdiv\" class=\"syncInfo\">\r\n                ");
                Server.Execute(LS.General.PathPrefix() + "configuration/" + LS.Utility.Constants.CloudPlatformPage + "/Sync.aspx");
                __w.Write("\r\n            </div>\r\n        ");
            } 
            // Both pager links start with the notshown class. The first-view scan server fragment
            // below is executed without a page parameter, which matches targetspage starting at 0
            // in the script.
            __w.Write("\r\n    <br class=\"clear\"/>\r\n    <br class=\"clear\"/>\r\n    <br />\r\n    \r\n    <div class=\"syncInfo\">\r\n        <div style=\"float: left; margin-top: 5px;\">\r\n            <a class=\"prevtargetpage notshown prevbtn\" href=\"#\" style=\"float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;\">\r\n                <img width=\"12\" height=\"12\" align=\"middle\" src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("css/images/back_enabled.png\" style=\"margin-left: -1px; margin-right: 5px;\"/>\r\n                    Previous\r\n            </a>\r\n            <p class=\"scanserversshown\"></p>\r\n            <a class=\"nexttargettpage nextbtn notshown\" style=\"float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;\" href=\"#\">\r\n                Next\r\n                <img width=\"12\" height=\"12\" align=\"middle\" src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("css/images/forward_enabled.png\" style=\"margin-right: -1px; margin-left: 5px;\"/>\r\n            </a>\r\n        </div>\r\n        <br class=\"clear\"/>\r\n        <div id=\"scanningserversdiv\">\r\n            ");
            // The scan server and database fragments run only when a configuration exists.
            // Otherwise their divs stay empty until the script loads them.
            if(CloudConfig != null){
                if(Ralvorix.FeatureToggles.FeatureToggle.ImproveLinkToCloud.IsEnabled) {
                    Server.Execute(LS.General.PathPrefix() + "configuration/" + LS.Utility.Constants.CloudPlatformPage + "/ScanserversV2.aspx");
                } else {
                    Server.Execute(LS.General.PathPrefix() + "configuration/" + LS.Utility.Constants.CloudPlatformPage + "/Scanservers.aspx");
                }
            }
            __w.Write("\r\n        </div>\r\n    </div>\r\n    <br class=\"clear\"/>\r\n    <br class=\"clear\"/>\r\n    <br />\r\n\r\n    <div id=\"databasediv\" class=\"syncInfo\">\r\n        ");
            if(CloudConfig != null){
                Server.Execute(LS.General.PathPrefix() + "configuration/" + LS.Utility.Constants.CloudPlatformPage + "/Database.aspx");
            }
            __w.Write("\r\n    </div>\r\n\r\n    <br />\r\n");
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlTree(configuration_linkwithcloudsite_default_aspx __ctrl) {
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            // View state is turned off, so the rendered form carries no view state. Each request
            // renders from CloudConfig and ViewModel as read on that request.
            Page.Title="";
            Page.MasterPageFile = "~/Configuration/Config.master";
            Page.EnableViewState = false;
            // Culture is set up before the content templates are added, so anything formatted
            // during the build uses it.
            this.InitializeCulture();
            // The names "HeadContent" and "MainContent" must match content placeholder ids in the
            // master page chain, or the templates would have nowhere to render.
            __ctrl.AddContentTemplate("HeadContent", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.__BuildControlContent1)));
            __ctrl.AddContentTemplate("MainContent", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.__BuildControlContent2)));
            // These literal controls only carry the whitespace between the page's top-level
            // blocks.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // The order is base initialization, then the control tree (which sets the master page
            // file), then the shared dependency object from the constructor, then request
            // validation of the incoming input collections.
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.configuration_linkwithcloudsite_default_aspx.__fileDependencies);
            this.Request.ValidateInput();
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // A fixed value that the page framework uses to identify this page type's control
            // layout.
            return -1465791755;
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Hands the request to the base Page implementation, which runs the full page
            // lifecycle, including both render methods.
            base.ProcessRequest(context);
        }
    }
}
