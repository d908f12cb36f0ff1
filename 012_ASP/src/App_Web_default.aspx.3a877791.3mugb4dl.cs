/*
 * Renders the configuration page that links a local installation with a cloud site and then shows
 * the link's sync, installation, scan-server and database status. The constructor records once per
 * process the files the page depends on. FrameworkInitialize then builds the control tree and
 * attaches those dependencies, and the two content templates write the head block and the main
 * body at render time. On the server, the CloudConfig property decides whether the prerequisite
 * and linking panels or the status panels are shown. In the browser, the written script reloads
 * the status panels every 15 seconds while the link exists, and each dialog action restarts that
 * refresh through closeAction.
 */
namespace ASP {
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Configuration;
    using System.Diagnostics;
    using System.Drawing.Design;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.Caching;
    using System.Web.DynamicData;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using CL;
    using LS.Models;

    /// <summary>
    /// Page handler for the LinkWithCloudSite Default page. CloudConfig and
    /// HasNoConfigOrHasSingleScanServer come from its base class, so this type only adds
    /// construction, tree building and rendering.
    /// </summary>
    public class configuration_linkwithcloudsite_default_aspx : global::configuration_LinkWithCloudSite_Default, System.Web.IHttpHandler {
        /// <summary>
        /// Static, so it is shared by every instance in the application domain. It guards the
        /// one-time dependency setup in the constructor.
        /// </summary>
        private static bool @__initialized;
        /// <summary>
        /// Holds the wrapped dependency list built by the first constructed instance.
        /// FrameworkInitialize attaches it on every request, so it must be filled before any
        /// instance initializes.
        /// </summary>
        private static object @__fileDependencies;
        /// <summary>
        /// Sets the virtual path on every instance but builds the dependency list only on the first
        /// construction. The five paths are the page, two master pages, one master's code file and
        /// the page's own code file, so the framework can track changes to any of them for this
        /// page. The static list is stored before the flag is set, so once the flag reads true the
        /// list is already present. The check has no lock, so two instances built at the same
        /// moment can both run the block.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public configuration_linkwithcloudsite_default_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/configuration/LinkWithCloudSite/Default.aspx";
            if ((global::ASP.configuration_linkwithcloudsite_default_aspx.@__initialized == false)) {
                dependencies = new string[5];
                dependencies[0] = "~/configuration/LinkWithCloudSite/Default.aspx";
                dependencies[1] = "~/configuration/Config.master";
                dependencies[2] = "~/main.master";
                dependencies[3] = "~/main.master.cs";
                dependencies[4] = "~/configuration/LinkWithCloudSite/Default.aspx.cs";
                global::ASP.configuration_linkwithcloudsite_default_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.configuration_linkwithcloudsite_default_aspx.@__initialized = true;
            }
        }

        /// <summary>
        /// Hands rendering of the HeadContent content control to __RenderContent1 through a render
        /// delegate. The control then writes that method's markup instead of rendering child
        /// controls.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlContent1(System.Web.UI.Control @__ctrl) {
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__RenderContent1));
        }

        /// <summary>
        /// Writes the head content: the title, the page stylesheet and the script behind every
        /// client-side action. Each service URL in the script is built the same way, from
        /// PathPrefix plus a fixed folder and page name. For example, if PathPrefix returns
        /// "/app/", the token poll calls
        /// "/app/configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx?action=showrefreshtokenpopup".
        /// Two script globals are shared across handlers: refreshSyncDataTimeout holds the pending
        /// refresh timer, and targetspage holds the current scan-server page.
        /// </summary>
        private void @__RenderContent1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            @__w.Write("\r\n    <title>");
            // HtmlEncode stops the constant's text from being read as markup inside the title
            // element.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageTitle));
            @__w.Write(" | Configuration</title>\r\n    <link rel=\"stylesheet\" type=\"text/css\" href=\"");
            // PathPrefix is written raw, without encoding, in front of every relative resource and
            // service URL on the page.
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("css/LinkWithCloudSite.css\" />\r\n    <script type=\"text/javascript\">\r\n        var globalSites = \"\";\r\n        var refreshSyncDataTimeout;\r\n        var targetspage = 0;\r\n        $(document).ready(function () {\r\n            $(\"#navigationLeft a#inventoryHost\").addClass(\"active\");\r\n          \r\n            ");
            // The first status refresh is scheduled only when a cloud configuration exists at
            // render time. Without one, the page shows prerequisites, and the 15-second cycle
            // starts only if an action later calls closeAction.
            if ((this.CloudConfig != null)) {
                @__w.Write("\r\n                refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n            ");
            }
            // pollRefreshTokenPopup expects a JSON string carrying ReturnValues.ShowToken,
            // CloudConfigStatus and CloudConfigFeedback. When ShowToken is true and the status is
            // 5 or 8, the feedback appears as an error alert. Closing either alert sends the
            // disablerefreshtokenpopup action.
            @__w.Write("\r\n        });\r\n\r\n        function pollRefreshTokenPopup() {\r\n            $.get(\"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            // HtmlEncode of a literal made only of letters returns it unchanged, so each of these
            // pairs writes the folder and page name into the URL exactly as given.
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("Actions.aspx?action=showrefreshtokenpopup\",\r\n                function (data) {\r\n                    data = JSON.parse(data);\r\n                    var showtoken = data.ReturnValues.ShowToken;\r\n                    var cloudStatus = data.ReturnValues.CloudConfigStatus;\r\n                    var feedbackMessage = data.ReturnValues.CloudConfigFeedback;\r\n\r\n                    if (showtoken === true && (cloudStatus === 5 || cloudStatus === 8)) {\r\n                        CustomAlert(feedbackMessage, 'Retry Denied', 'error', undefined, function (data) {\r\n                            $.get(\r\n                                \"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("Actions.aspx?action=disablerefreshtokenpopup\");\r\n                        });\r\n                    } else if (showtoken === true && (cloudStatus !== 5 || cloudStatus !== 8)) {\r\n                        CustomAlert(\"The retry attempt was successful. The installation is now connected again.\", 'Retry Success', 'info', undefined, function (data) {\r\n                            $.get(\r\n                                \"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // isNullOrWhitespace treats undefined, null and whitespace-only strings as empty. For
            // example, "  \t " becomes "" after the replace and returns true, while " a " becomes
            // "a" and returns false.
            @__w.Write("Actions.aspx?action=disablerefreshtokenpopup\");\r\n                        });\r\n                    }\r\n                });\r\n        }\r\n\r\n        function isNullOrWhitespace(input) {\r\n\r\n            if (typeof input === 'undefined' || input == null) return true;\r\n\r\n            return input.replace(/\\s/g, '').length < 1;\r\n        }\r\n\r\n        $(document).on('click', '#refreshTokenButton', function (e) {\r\n            e.preventDefault();\r\n            //button is disabled when RefreshLicenseToken flag is True on cloudConfig. \r\n            //Once the service has processed the new token, it will be reset to false and the button will be available again.\r\n            //LAN-5208\r\n            if ($(this).attr('disabled') !== 'disabled') {\r\n                $(this).attr('disabled', 'disabled');\r\n                $.get('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // The paging handlers disable both arrows before loading, so a second click cannot
            // move targetspage again while a page is still loading. The index goes into
            // ScanserversV2.aspx?page=. Because refreshSyncData reads the same targetspage, the
            // periodic refresh keeps showing the page the user chose.
            @__w.Write("Actions.aspx?action=refreshLicenseToken');\r\n            }\r\n        });\r\n\r\n        $(document).on('click', '.prevtargetpage', function (e) {\r\n            e.preventDefault();\r\n            if ($(this).attr('disabled') != 'disabled') {\r\n                $('.prevtargetpage').attr('disabled', 'disabled');\r\n                $('.nexttargettpage').attr('disabled', 'disabled');\r\n                targetspage--;\r\n                $('#scanningserversdiv').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/ScanserversV2.aspx?page=' + targetspage);\r\n            }\r\n        });\r\n\r\n        $(document).on('click', '.nexttargettpage', function (e) {\r\n            e.preventDefault();\r\n            if ($(this).attr('disabled') != 'disabled') {\r\n                $('.prevtargetpage').attr('disabled', 'disabled');\r\n                $('.nexttargettpage').attr('disabled', 'disabled');\r\n                targetspage++;\r\n                $('#scanningserversdiv').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // refreshSyncData loads four panels strictly in sequence, each from the previous
            // load's callback: sync, installation status, scan servers, then database. Only after
            // the database panel arrives does it check for #synctable in the sync panel. If that
            // table is absent, the page switches back to the prerequisite view, loads the
            // prerequisite check and schedules no further refresh. Otherwise it shows the status
            // view and schedules the next refresh 15 seconds later, so only a linked installation
            // keeps polling.
            @__w.Write("/ScanserversV2.aspx?page=' + targetspage);\r\n            }\r\n        });\r\n\r\n        function refreshSyncData() {\r\n                $('#syncdiv').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/SyncV2.aspx', function () {\r\n                    $('#installdiv').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/InstallationStatus.aspx', function () {\r\n                        $('#scanningserversdiv').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/ScanserversV2.aspx?page=' + targetspage, function () {\r\n                            $('#databasediv').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/Database.aspx', function () {\r\n                                if ($('#synctable').length === 0) {\r\n                                    $('#syncInfoText').show();\r\n                                    $('#basicSyncInfo').hide();\r\n                                    $('#syncConfigBar').hide();\r\n                                    $('.syncInfo').hide();\r\n                                    $('#changesyncserverV2').hide();\r\n                                    $('.linkwithcloudsite__scanserversactionrow').hide();\r\n                                    $('#prerequisiteChecksResults').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write("LinkWithCloudSite");
            @__w.Write("/");
            @__w.Write("LinkWithCloudSite");
            // The change-sync-server button is shown and enabled only when the scan-server table
            // body has more than one row: two rows enable it, and one row leaves it untouched.
            // While the sync status text contains 'Unlinking...', the button is disabled. Any
            // notification table whose text contains the initial-push-complete title is counted
            // off the warning counter and then removed.
            @__w.Write("Actions.aspx?action=checkprerequisites');\r\n                                }\r\n                                else {\r\n                                    $('.syncInfo').show();\r\n                                    $('#syncInfoText').hide();\r\n                                    $('#basicSyncInfo').show();\r\n                                    $('#syncConfigBar').show();\r\n                                    $('.linkwithcloudsite__scanserversactionrow').show();\r\n\r\n                                    if ($('#tblscanservers tbody tr').length > 1) {\r\n                                        $('#changesyncserverV2').show().removeAttr('disabled');\r\n                                    }\r\n\r\n                                    if ($('#synctable #syncdivStatus').text().includes('Unlinking...')) {\r\n                                        $('#changesyncserverV2').attr('disabled', 'disabled');\r\n\r\n                                        thisTable = $(\"#menuFeatureInfos > table:contains('");
            @__w.Write(System.Web.HttpUtility.HtmlEncode(((Notification)LS.LocalInstallationNotifications.AdpInitialPushComplete).Title));
            // The auto-update label reads Enabled only when #autoUpdateTypeForAdp holds exactly
            // 'True'. Any other value, including a missing input whose val() is undefined, shows
            // Disabled in red. The buttons with ids changesyncserver and changesyncserverV2 both
            // go through changeSyncServer, which checks the disabled attribute of the V2 button
            // only.
            @__w.Write("')\");\r\n                                        if (thisTable.length > 0) {\r\n                                            UpdateLicenseWarningCounter(thisTable);\r\n                                            thisTable.remove();\r\n                                        }\r\n                                    }\r\n                                    var isAutoUpdateEnabled = $('#autoUpdateTypeForAdp').val();\r\n                                    if (isAutoUpdateEnabled === 'True') {\r\n                                        $('#autoUpdate').text('Enabled');\r\n                                        $('#autoUpdate').css('color', 'black');\r\n                                    } else {\r\n                                        $('#autoUpdate').text('Disabled');\r\n                                        $('#autoUpdate').css('color', 'red');\r\n                                    }\r\n\r\n                                    refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n                                }\r\n                            });\r\n                        });\r\n                    });\r\n                }); \r\n        }\r\n\r\n        $(document).on('click', '#changesyncserver', e => changeSyncServer(e));\r\n\r\n        $(document).on('click', '#changesyncserverV2', e => changeSyncServer(e));\r\n\r\n        function changeSyncServer(e) {\r\n            e.preventDefault();\r\n            if ($(\"#changesyncserverV2\").attr('disabled') != \"disabled\") { \r\n\r\n                StandardDialog('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // When the dialog succeeds, the chosen server comes back in ReturnValue and is posted
            // as serverName with action changeconfigserver, and closeAction then reloads the
            // panels. A reply with Error set shows Emsg, returns false and sends no post.
            @__w.Write("Actions.aspx?action=checkprerequisites&changeserver=1', 'Choose sync server', function (data) {\r\n                    data = JSON.parse(data);\r\n                    if (data.Error) {\r\n                        CustomAlert(data.Emsg, 'Error', 'error');\r\n                        return false;\r\n                    } else {\r\n                        $.post('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // Once the unlink confirmation succeeds, both the change and unlink buttons get the
            // disabled attribute and the isDisabled class before the refresh. The unlink handler
            // checks that attribute, so a second click does nothing.
            @__w.Write("Actions.aspx',\r\n                            {\r\n                                action: 'changeconfigserver',\r\n                                serverName: data.ReturnValue\r\n                            }, function () {\r\n                                closeAction();\r\n                            });\r\n                    }\r\n                }, 'Next');\r\n            }\r\n        }\r\n\r\n        $(document).on('click', '#unlinktoplatform', function (e) {\r\n            e.preventDefault();\r\n            if ($('#unlinktoplatform').attr('disabled') != \"disabled\") {\r\n                StandardDialog('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("Actions.aspx?action=confirmunlinkinstallation', '");
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageUnlinkTitle));
            // When the initial-push retry succeeds, the troubleshooting header and data are
            // removed and the status cell is emptied. Stale details are gone until the next
            // refresh refills the panels.
            @__w.Write("', function (data) {\r\n                    data = JSON.parse(data);\r\n                    if (data.Error) {\r\n                        CustomAlert(data.Emsg, 'Error', 'error');\r\n                        return false;\r\n                    } else {\r\n                        $('#changesyncserver').attr('disabled', 'disabled');\r\n                        $('#changesyncserver').addClass('isDisabled');\r\n                        $('#unlinktoplatform').attr('disabled', 'disabled');\r\n                        $('#unlinktoplatform').addClass('isDisabled');\r\n                        closeAction();\r\n                    }\r\n                });\r\n            }\r\n        });\r\n\r\n        $(document).on('click', '#setretryinitialpushnowflag', function (e) {\r\n            e.preventDefault();\r\n            StandardDialog('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("Actions.aspx?action=confirmretryinitialpush', 'Retry initial push to ");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            // closeAction cancels the pending 15-second timer before scheduling a refresh in 100
            // ms, so the timer handle points at a single pending refresh. Without the
            // clearTimeout, an action taken during an active cycle would leave the old timer
            // running next to the new one.
            @__w.Write("', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, 'Error', 'error');\r\n                    return false;\r\n                } else {\r\n                    $('#setretryinitialpushnowflag').unbind(\"click\");\r\n                    $('#troubleshootingdata').remove();\r\n                    $('#troubleshootingheader').remove();\r\n                    $('#syncdivStatus').html('');\r\n                    closeAction();\r\n                }\r\n            });\r\n        });\r\n\r\n        function closeAction() {\r\n            clearTimeout(refreshSyncDataTimeout);\r\n            refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 100);\r\n        }\r\n\r\n        function LinkToPlatform(scanserver) {\r\n            StandardAppendDialog('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // LinkToPlatform passes the chosen scan server in the servername query value and opens
            // the account dialog. Only a JSON reply without Error triggers closeAction.
            @__w.Write("Actions.aspx?action=addcloudconfiguration&servername=' + scanserver, '");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Ralvorix"));
            // LinkWithEmail loads the email form into #linkWithEmail and, after the load, focuses
            // #linkingEmail in a 1 ms timeout. It hides the success panels and drops the next
            // element's top margin to 50px, which the cancel handlers restore to 110px.
            @__w.Write(" account details', function (data2) {\r\n                data2 = JSON.parse(data2);\r\n                if (data2.Error) {\r\n                    CustomAlert(data2.Emsg, 'Error', 'error');\r\n                    return false;\r\n                } else {\r\n                    closeAction();\r\n                }\r\n            });\r\n        }\r\n\r\n        function LinkWithEmail(scanserver) {\r\n            $('#linkWithEmail').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // #linktoplatform picks the flow from its data-classic attribute. '1' opens the
            // account dialog, and any other value or a missing attribute opens the email form.
            // Both flows receive the data-servername value.
            @__w.Write("Actions.aspx?action=linkwithemail&sever=' + scanserver,\r\n                function () { setTimeout(function () { $('#linkingEmail').trigger('focus') }, 1); }).show();\r\n            $('#allPrerequisiteChecksSuccessful').hide();\r\n            $('#cloudPrerequisitesTopSuccess').hide().next().css('margin-top', '50px');\r\n        }\r\n\r\n        $(document).on('click', '#linktoplatform', function (e) {\r\n            e.preventDefault();\r\n            if ($(this).attr('data-classic') === '1') LinkToPlatform($(this).attr('data-servername'));\r\n            else LinkWithEmail($(this).attr('data-servername'));\r\n        });\r\n\r\n        $(document).on('click', '#linkWithCodeBtn', function (e) {\r\n            e.preventDefault();\r\n            $('#linkWithCode').load('");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("configuration/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            @__w.Write("/");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // The two cancel handlers are bound with :not(.disabled), so a cancel link that
            // carries the disabled class ignores clicks. Otherwise they show again what the code
            // and email handlers hid, and hide the forms.
            @__w.Write("Actions.aspx?action=linkwithcode',\r\n                function () { setTimeout(function () { $('#linkingCode').trigger('focus') }, 1); }).show();\r\n            $('#allPrerequisiteChecksSuccessful').hide();\r\n            $('#cloudPrerequisitesTopSuccess').hide().next().css('margin-top', '50px');\r\n        });\r\n\r\n        $(document).on('click', '#cancelLinkingCode:not(.disabled)', function (e) {\r\n            e.preventDefault();\r\n            $('#linkWithCode').hide();\r\n            $('#allPrerequisiteChecksSuccessful').show();\r\n            $('#cloudPrerequisitesTopSuccess').show().next().css('margin-top', '110px');\r\n            $('#showLinkingCodeInfo').show();\r\n            $('#linkingCodeInfo').hide();\r\n        });\r\n\r\n        $(document).on('click', '#cancelLinkingEmail:not(.disabled)', function (e) {\r\n            e.preventDefault();\r\n            $('#linkWithEmail').hide();\r\n            $('#allPrerequisiteChecksSuccessful').show();\r\n            $('#cloudPrerequisitesTopSuccess').show().next().css('margin-top', '110px');\r\n            $('#showLinkingCodeInfo').show();\r\n            $('#linkingCodeInfo').hide();\r\n        });\r\n    </script>\r\n");
        }

        /// <summary>
        /// Same delegate wiring as for HeadContent, here for MainContent through __RenderContent2.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlContent2(System.Web.UI.Control @__ctrl) {
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__RenderContent2));
        }

        /// <summary>
        /// Writes the main body, with CloudConfig deciding what is visible. With no configuration,
        /// the prerequisite panel is shown and filled on the server, and the status panels, config
        /// bar and scan-server actions are hidden or left empty. With a configuration the opposite
        /// holds, and the scan-server and database panels are filled now. The head script loads
        /// into, shows and hides the element ids written here, so renaming one needs the same
        /// change in __RenderContent1.
        /// </summary>
        private void @__RenderContent2(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            @__w.Write("\r\n    <div id=\"cloudPageHeader\"><span style=\"margin-left: 70px;\">");
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageTitle));
            @__w.Write("</span> <a href=\"https://www.ralvorix.com/knowledgebase/cloud\" class=\"onlinehelp\" target=\"_blank\"><img src=\"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/linkext.png\" width=\"15\" height=\"10\" alt=\"\" style=\"padding-right:2px;\"/>Online Help</a></div>\r\n    <div id=\"syncInfoText\" ");
            // syncInfoText is hidden with an inline style rather than left out, so the refresh
            // script can show it again when #synctable disappears.
            if ((this.CloudConfig != null)) {
                @__w.Write("style=\"display: none;\"");
            }
            @__w.Write(">\r\n        <div id=\"cloudPrerequisitesTopSuccess\">\r\n            <img alt=\"\" width=\"16\" height=\"16\" src=\"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/check-circle.png\"/>\r\n            <span>Your installation meets all the requirements to link with ");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            @__w.Write(".</span>\r\n        </div>\r\n        <div class=\"panelBody\">\r\n            <div id=\"prerequisiteChecksHeader\" style=\"display: none;\">\r\n                Prerequiste check for linking with ");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            @__w.Write("\r\n            </div>\r\n            <div id=\"prerequisiteChecksResults\" class=\"cloudLinkPanel\">\r\n                ");
            if ((this.CloudConfig == null)) {
                // Server.Execute runs the actions page in place, so its prerequisite output lands
                // inside #prerequisiteChecksResults. The server query value is URL-encoded before
                // it is appended: "SRV 01" becomes "SRV+01". A missing value makes UrlEncode
                // return null, which concatenates as an empty servername.
                this.Server.Execute(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx?action=checkprerequisites&servername=" + System.Web.HttpUtility.UrlEncode(Request["server"]));
            }
            // allPrerequisiteChecksSuccessful starts hidden. The link and cancel handlers hide and
            // show this panel around the code and email forms.
            @__w.Write("\r\n            </div>\r\n            <div id=\"allPrerequisiteChecksSuccessful\" class=\"cloudLinkPanel\" style=\"display: none;\">\r\n                <p>");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Ralvorix Cloud"));
            @__w.Write(" is a cloud-based solution for managing your technology asset state. It's packed with <a href=\"https://www.ralvorix.com/cloud/\" target=\"_blank\">exclusive new features</a>, and it's included for free in our <a href=\"https://www.ralvorix.com/pricing/\" target=\"_blank\">licensing plans</a>.</p>\r\n                <p>Link your installation with a ");
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud site"));
            @__w.Write(" to leverage all its new features.</p>\r\n                <p class=\"cloudLinkActions\">\r\n                    <a href=\"#\" class=\"cloudButton\" id=\"linktoplatform\">");
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageLinkButton));
            @__w.Write("</a>\r\n                    <a href=\"#\" id=\"linkWithCodeBtn\">I have a linking code</a>\r\n                    <img alt=\"\" width=\"16\" height=\"16\" src=\"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("images/unknown16.png\" class=\"popup\" rel=\"hpt||");
            // The help icon's rel value is "hpt||" followed by the integer value of the
            // CloudActivation help entry, written through HtmlEncode's object overload.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(((int)(Consts.HelpRelease.CloudActivation))));
            @__w.Write("\" style=\"cursor: help;\"/>\r\n                </p>\r\n            </div>\r\n            <div id=\"linkWithCode\" style=\"display: none;\"></div>\r\n            <div id=\"linkWithEmail\" style=\"display: none;\"></div>\r\n        </div>\r\n    </div>\r\n\r\n    <div style=\"padding-top: 50px;");
            // basicSyncInfo is hidden when there is no configuration. InstallationStatus and
            // SyncV2 below are executed either way, so their output is in the page in both cases.
            if ((this.CloudConfig == null)) {
                @__w.Write("display: none;");
            }
            @__w.Write("\" id=\"basicSyncInfo\">\r\n        <div id=\"installdiv\" class=\"syncInfo linkwithcloudsite__infotable\">\r\n            ");
            this.Server.Execute(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/InstallationStatus.aspx");
            @__w.Write("\r\n        </div>\r\n        <div id=\"syncdiv\" class=\"syncInfo linkwithcloudsite__infotable\">\r\n            ");
            this.Server.Execute(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/SyncV2.aspx");
            @__w.Write("\r\n        </div>\r\n    </div>\r\n    <br class=\"clear\"/>\r\n\r\n\r\n    <div class=\"configbar\" id=\"syncConfigBar\" ");
            if ((this.CloudConfig == null)) {
                @__w.Write("style=\"display: none;\"");
            }
            @__w.Write(">\r\n        Scan Servers\r\n    </div>\r\n    ");
            // The action row is written only for a linked installation. Its button is written only
            // when HasNoConfigOrHasSingleScanServer is false.
            if ((this.CloudConfig != null)) {
                @__w.Write("\r\n        <div class=\"linkwithcloudsite__scanserversactionrow\">\r\n            ");
                if ((HasNoConfigOrHasSingleScanServer == false)) {
                    @__w.Write("\r\n                <a href=\"#\" class=\"btn linkwithcloudsite__action1 ");
                    if ((this.CloudConfig != null)) {
                        // During an initial push or a deletion, the fragment closes the class
                        // attribute early and adds a disabled attribute. The result is class="btn
                        // linkwithcloudsite__action1 isDisabled" disabled="disabled"
                        // id="changesyncserverV2", because the quote written next closes whichever
                        // attribute is open. changeSyncServer checks that disabled attribute
                        // before opening its dialog.
                        if (((this.CloudConfig.IsInitialPush == true) 
                                    || (this.CloudConfig.IsDeleting == true))) {
                            @__w.Write("isDisabled\" disabled=\"disabled");
                        }
                    }
                    @__w.Write("\" id=\"changesyncserverV2\"><img src=\"");
                    @__w.Write(LS.General.PathPrefix());
                    @__w.Write("images/server.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;Change sync server</a>\r\n                <img class=\"infoImageBalloon linkwithcloudsite__action2\" style=\"float: left; cursor: help;\" src=\"");
                    @__w.Write(LS.General.PathPrefix());
                    @__w.Write("images/unknown16.png\" width=\"14\" height=\"14\" rel=\"1The scanserver selected as sync server is responsible for communication between this installation and your ");
                    @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud site"));
                    @__w.Write(".\" />\r\n            ");
                }
                @__w.Write("\r\n            \r\n        </div>\r\n     ");
            }
            // The previous and next links start with the notshown class. Their class names must
            // match the paging selectors in the head script, including the nexttargettpage
            // spelling.
            @__w.Write("\r\n\r\n    <br class=\"clear\"/>\r\n    <br class=\"clear\"/>\r\n    <br />\r\n    \r\n    <div class=\"syncInfo\">\r\n        <div style=\"float: left; margin-top: 5px;\">\r\n            <a class=\"prevtargetpage notshown prevbtn\" href=\"#\" style=\"float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;\">\r\n                <img width=\"12\" height=\"12\" align=\"middle\" src=\"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("css/images/back_enabled.png\" style=\"margin-left: -1px; margin-right: 5px;\"/>\r\n                    Previous\r\n            </a>\r\n            <p class=\"scanserversshown\"></p>\r\n            <a class=\"nexttargettpage nextbtn notshown\" style=\"float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;\" href=\"#\">\r\n                Next\r\n                <img width=\"12\" height=\"12\" align=\"middle\" src=\"");
            @__w.Write(LS.General.PathPrefix());
            @__w.Write("css/images/forward_enabled.png\" style=\"margin-right: -1px; margin-left: 5px;\"/>\r\n            </a>\r\n        </div>\r\n        <br class=\"clear\"/>\r\n        <div id=\"scanningserversdiv\">\r\n            ");
            // The scan-server and database pages are executed only for a linked installation.
            // Otherwise their containers start empty until a client refresh loads them.
            if ((this.CloudConfig != null)) {
                this.Server.Execute(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/ScanserversV2.aspx");
            }
            @__w.Write("\r\n        </div>\r\n    </div>\r\n    <br class=\"clear\"/>\r\n    <br class=\"clear\"/>\r\n    <br />\r\n\r\n    <div id=\"databasediv\" class=\"syncInfo\">\r\n        ");
            if ((this.CloudConfig != null)) {
                this.Server.Execute(LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Database.aspx");
            }
            @__w.Write("\r\n    </div>\r\n\r\n    <br />\r\n");
        }

        /// <summary>
        /// Sets page-level settings and registers the two content templates under HeadContent and
        /// MainContent, names the master page must declare as placeholders. View state is off, so
        /// this page round-trips no state through the form. InitializeCulture runs before any
        /// content template is added.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(global::ASP.configuration_linkwithcloudsite_default_aspx @__ctrl) {
            @__ctrl.Title = "";
            @__ctrl.MasterPageFile = "~/Configuration/Config.master";
            @__ctrl.EnableViewState = false;
            this.InitializeCulture();
            this.AddContentTemplate("HeadContent", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControlContent1)));
            this.AddContentTemplate("MainContent", new System.Web.UI.CompiledTemplateBuilder(new System.Web.UI.BuildTemplateMethod(this.@__BuildControlContent2)));
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
        }

        /// <summary>
        /// The order matters: base initialization runs first, then the tree is built, then the
        /// static dependency list stored by the constructor is attached. ValidateInput comes last
        /// and turns on request validation for form, query string and cookie values when they are
        /// read. That covers the Request["server"] read in __RenderContent2.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.configuration_linkwithcloudsite_default_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }

        /// <summary>
        /// Returns a fixed number, so every instance of this page type reports the same hash.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return 1619903075;
        }

        /// <summary>
        /// Only forwards to the Page implementation, which runs the page life cycle, including
        /// FrameworkInitialize, for the request.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
