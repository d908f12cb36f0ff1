/*
 * Serves a configuration page for linking this installation to a cloud site, rendered inside a
 * master page through two content templates. The HeadContent template writes the page title,
 * jQuery handlers and styles; the MainContent template writes the body. Both branch on whether the
 * inherited CloudConfig is null, which shows either the link prompt or the sync, scan-server and
 * database panels. When linked, the script reloads those panels every 15 seconds in a fixed chain.
 * The constructor computes the file dependency list once into static fields, and
 * FrameworkInitialize builds the control tree and attaches that list on every request.
 */
namespace ASP {
    using System.Diagnostics;
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    
    /// <summary>
    /// Page handler built on the code-behind page type; CloudConfig and
    /// HasNoConfigOrHasSingleScanServer used below are members of that base type, and IHttpHandler
    /// lets the framework call ProcessRequest directly.
    /// </summary>
    public class configuration_linkwithcloudsite_default_aspx : global::configuration_LinkWithCloudSite_Default, System.Web.IHttpHandler {
        /// <summary>
        /// Static, so it is shared by every instance of this page type; once true, later
        /// constructors skip rebuilding the dependency list and reuse __fileDependencies.
        /// </summary>
        private static bool __initialized;
        
        /// <summary>
        /// Wrapped dependency object built by the first constructor and attached to every later
        /// instance in FrameworkInitialize; it stays null until one instance has been constructed.
        /// </summary>
        private static object __fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public configuration_linkwithcloudsite_default_aspx() {
            string[] dependencies;
            // Set on every construction, not just the first, because AppRelativeVirtualPath is per
            // instance while the dependency list is per type.
            string relPath = "~/configuration/LinkWithCloudSite/Default.aspx";
            base.AppRelativeVirtualPath = relPath;
            // Only the first construction reaches this block, so the dependency list is computed a
            // single time and shared from then on.
            if ((global::ASP.configuration_linkwithcloudsite_default_aspx.__initialized == false)) {
                // The five entries are the page markup, both master pages, the main master's code
                // file and this page's code-behind; the array size must match the number of
                // entries filled in below.
                dependencies = new string[5];
                dependencies[0] = "~/configuration/LinkWithCloudSite/Default.aspx";
                dependencies[1] = "~/configuration/Config.master";
                dependencies[2] = "~/main.master";
                dependencies[3] = "~/main.master.cs";
                dependencies[4] = "~/configuration/LinkWithCloudSite/Default.aspx.cs";
                // The wrapped form returned here is the one AddWrappedFileDependencies accepts
                // later, so the raw string array is not kept.
                global::ASP.configuration_linkwithcloudsite_default_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.configuration_linkwithcloudsite_default_aspx.__initialized = true;
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlContent1(System.Web.UI.Control __ctrl) {
            // HeadContent
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderContent1));
        }
        
        /// <summary>
        /// Writes the HeadContent region: an encoded title, one script block holding every client
        /// handler, and the page styles. Every URL in the script is built the same way, from
        /// PathPrefix plus a fixed folder path, so the client calls land on the sibling pages of
        /// this folder.
        /// </summary>
        private void __RenderContent1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n    <title>");
            // HtmlEncode keeps any markup characters in the title constant from breaking out of
            // the title element.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageTitle));
            __w.Write(@" | Configuration</title>
    <script type=""text/javascript"">
        var globalSites = """";
        var refreshSyncDataTimeout;
        var targetspage = 0;
        $(document).ready(function () {
            $(""#navigationLeft a#inventoryHost"").addClass(""active"");
          
            ");
            // When a cloud configuration exists, the refresh loop starts 15 seconds after the
            // document is ready. Otherwise the refresh is not scheduled at load, and only an
            // explicit link request opens the dialog.
            if ((object)(CloudConfig) != null) {
                __w.Write("\r\n                refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n            ");
            }
            else {
                // The Request indexer searches QueryString, Form, Cookies and ServerVariables in
                // turn, so a URL ending in ?link=1 on an unlinked installation clicks
                // #linktoplatform on load and opens the link dialog straight away.
                if ((base.Request["link"] == "1")) {
                    __w.Write("\r\n                $(\'#linktoplatform\').trigger(\'click\');\r\n            ");
                }
            }
            // pollRefreshTokenPopup asks the actions page whether a token retry result should be
            // shown. After the user closes the alert, it calls disablerefreshtokenpopup so the
            // same result is not shown again.
            __w.Write("\r\n        });\r\n\r\n        function pollRefreshTokenPopup() {\r\n            $.get(\"");
            // Example: if PathPrefix returned "/app/", this URL would read
            // "/app/configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx?action=showrefreshtokenpopup".
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            // HtmlEncode of this fixed folder name returns it unchanged, so the result is the
            // folder followed by "LinkWithCloudSiteActions.aspx". Renaming the folder means
            // changing every one of these paired literals.
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"Actions.aspx?action=showrefreshtokenpopup"",
                function (data) {
                    data = JSON.parse(data);
                    var showtoken = data.ReturnValues.ShowToken;
                    var cloudStatus = data.ReturnValues.CloudConfigStatus;
                    var feedbackMessage = data.ReturnValues.CloudConfigFeedback;

                    if (showtoken === true && (cloudStatus === 5 || cloudStatus === 8)) {
                        CustomAlert(feedbackMessage, 'Retry Denied', 'error', undefined, function (data) {
                            $.get(
                                """);
            // Acknowledgment call made from the alert's close callback for the retry-denied case.
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"Actions.aspx?action=disablerefreshtokenpopup"");
                        });
                    } else if (showtoken === true && (cloudStatus !== 5 || cloudStatus !== 8)) {
                        CustomAlert(""The retry attempt was successful. The installation is now connected again."", 'Retry Success', 'info', undefined, function (data) {
                            $.get(
                                """);
            // Same acknowledgment call as above, made for the retry-success alert.
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"Actions.aspx?action=disablerefreshtokenpopup"");
                        });
                    }
                });
        }

        function isNullOrWhitespace(input) {

            if (typeof input === 'undefined' || input == null) return true;

            return input.replace(/\s/g, '').length < 1;
        }

        $(document).on('click', '#refreshTokenButton', function (e) {
            e.preventDefault();
            //button is disabled when RefreshLicenseToken flag is True on cloudConfig. 
            //Once the service has processed the new token, it will be reset to false and the button will be available again.
            //LAN-5208
            if ($(this).attr('disabled') !== 'disabled') {
                $(this).attr('disabled', 'disabled');
                $.get('");
            // The handler sets the disabled attribute before sending refreshLicenseToken, so a
            // second click on the still-disabled button sends nothing. Only a reload of the markup
            // brings back a clickable button.
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"Actions.aspx?action=refreshLicenseToken');
            }
        });

        $(document).on('click', '.prevtargetpage', function (e) {
            e.preventDefault();
            if ($(this).attr('disabled') != 'disabled') {
                $('.prevtargetpage').attr('disabled', 'disabled');
                $('.nexttargettpage').attr('disabled', 'disabled');
                targetspage--;
                $('#scanningserversdiv').load('");
            // Both pager links are disabled and targetspage is decremented before the scan-server
            // list loads. Example: on page 2, Previous sets targetspage to 1 and loads
            // ScanserversV2.aspx?page=1 into #scanningserversdiv.
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // The Next handler mirrors Previous; its selector spelling "nexttargettpage" must
            // match the class written on the Next link in the main content, or clicks would do
            // nothing.
            __w.Write("/ScanserversV2.aspx?page=\' + targetspage);\r\n            }\r\n        });\r\n\r\n        $(document).on(\'click\', \'.nexttargettpage\', function (e) {\r\n            e.preventDefault();\r\n            if ($(this).attr(\'disabled\') != \'disabled\') {\r\n                $(\'.prevtargetpage\').attr(\'disabled\', \'disabled\');\r\n                $(\'.nexttargettpage\').attr(\'disabled\', \'disabled\');\r\n                targetspage++;\r\n                $(\'#scanningserversdiv\').load(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"/ScanserversV2.aspx?page=' + targetspage);
            }
        });

        function refreshSyncData() {
                $('#syncdiv').load('");
            // refreshSyncData loads four fragments strictly in sequence, each inside the previous
            // load's callback: SyncV2, InstallationStatus, ScanserversV2 at the current page, then
            // Database. The visibility decisions run only after the last load has finished.
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"/SyncV2.aspx', function () {
                    $('#installdiv').load('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write(@"/InstallationStatus.aspx', function () {
                        $('#scanningserversdiv').load('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // Passing targetspage here keeps the page the user paged to; without it, each
            // 15-second refresh would reset the scan-server list to page 0.
            __w.Write(@"/ScanserversV2.aspx?page=' + targetspage, function () {
                            $('#databasediv').load('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // After the database fragment arrives, the presence of #synctable decides the state.
            // With no table, the intro text is shown, the sync panels are hidden, and the timer is
            // not re-armed, so the loop stops. With a table, the panels are shown and the
            // change-server button is offered only when the server table has more than one body
            // row.
            __w.Write(@"/Database.aspx', function () {
                                if ($('#synctable').length === 0) {
                                    $('#syncInfoText').show();
                                    $('#basicSyncInfo').hide();
                                    $('#syncConfigBar').hide();
                                    $('.syncInfo').hide();
                                    $('#changesyncserverV2').hide();
                                    $('.linkwithcloudsite__scanserversactionrow').hide();
                                }
                                else {
                                    $('.syncInfo').show();
                                    $('#syncInfoText').hide();
                                    $('#basicSyncInfo').show();
                                    $('#syncConfigBar').show();
                                    $('.linkwithcloudsite__scanserversactionrow').show();

                                    if ($('#tblscanservers tbody tr').length > 1) {
                                        $('#changesyncserverV2').show().removeAttr('disabled');
                                    }

                                    if ($('#synctable #syncdivStatus').text().includes('Unlinking...')) {
                                        $('#changesyncserverV2').attr('disabled', 'disabled');

                                        thisTable = $(""#menuFeatureInfos > table:contains('");
            // The notification title is HtmlEncoded into a jQuery :contains selector. While the
            // status reads "Unlinking...", the matching warning table under #menuFeatureInfos is
            // counted down through UpdateLicenseWarningCounter and then removed.
            __w.Write(System.Web.HttpUtility.HtmlEncode(((LS.Models.Notification)(LS.LocalInstallationNotifications.AdpInitialPushComplete)).Title));
            // The auto-update label reads 'Enabled' only when the hidden #autoUpdateTypeForAdp
            // value is exactly the string 'True'. The 15-second re-arm sits only in the linked
            // branch. Both change-server buttons route to changeSyncServer, which checks only the
            // V2 button's disabled attribute.
            __w.Write("\')\");\r\n                                        if (thisTable.length > 0) {\r\n                                            UpdateLicenseWarningCounter(thisTable);\r\n                                            thisTable.remove();\r\n                                        }\r\n                                    }\r\n                                    var isAutoUpdateEnabled = $(\'#autoUpdateTypeForAdp\').val();\r\n                                    if (isAutoUpdateEnabled === \'True\') {\r\n                                        $(\'#autoUpdate\').text(\'Enabled\');\r\n                                        $(\'#autoUpdate\').css(\'color\', \'black\');\r\n                                    } else {\r\n                                        $(\'#autoUpdate\').text(\'Disabled\');\r\n                                        $(\'#autoUpdate\').css(\'color\', \'red\');\r\n                                    }\r\n\r\n                                    refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 15000);\r\n                                }\r\n                            });\r\n                        });\r\n                    });\r\n                }); \r\n        }\r\n\r\n        $(document).on(\'click\', \'#changesyncserver\', e => changeSyncServer(e));\r\n\r\n        $(document).on(\'click\', \'#changesyncserverV2\', e => changeSyncServer(e));\r\n\r\n        function changeSyncServer(e) {\r\n            e.preventDefault();\r\n            if ($(\"#changesyncserverV2\").attr(\'disabled\') != \"disabled\") { \r\n\r\n                StandardDialog(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // The change flow has two steps: a dialog checks prerequisites with changeserver=1 and
            // returns the chosen server name in ReturnValue. On success, that name is posted as
            // changeconfigserver and closeAction refreshes the panels; an Error result shows Emsg
            // and keeps the dialog open by returning false.
            __w.Write(@"Actions.aspx?action=checkprerequisites&changeserver=1', 'Choose sync server', function (data) {
                    data = JSON.parse(data);
                    if (data.Error) {
                        CustomAlert(data.Emsg, 'Error', 'error');
                        return false;
                    } else {
                        $.post('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // After changeconfigserver, the unlink handler opens a confirmation dialog, but only
            // when #unlinktoplatform does not carry the disabled attribute.
            __w.Write("Actions.aspx\',\r\n                            {\r\n                                action: \'changeconfigserver\',\r\n                                serverName: data.ReturnValue\r\n                            }, function () {\r\n                                closeAction();\r\n                            });\r\n                    }\r\n                }, \'Next\');\r\n            }\r\n        }\r\n\r\n        $(document).on(\'click\', \'#unlinktoplatform\', function (e) {\r\n            e.preventDefault();\r\n            if ($(\'#unlinktoplatform\').attr(\'disabled\') != \"disabled\") {\r\n                StandardDialog(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("Actions.aspx?action=confirmunlinkinstallation\', \'");
            // The unlink dialog title comes from a constant and is encoded, like the other text
            // placed into the quoted script arguments.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageUnlinkTitle));
            // On a confirmed unlink, both the change-server and unlink links get the disabled
            // attribute and the isDisabled class. The class's pointer-events rule blocks clicks on
            // these anchors until a refresh replaces them.
            __w.Write(@"', function (data) {
                    data = JSON.parse(data);
                    if (data.Error) {
                        CustomAlert(data.Emsg, 'Error', 'error');
                        return false;
                    } else {
                        $('#changesyncserver').attr('disabled', 'disabled');
                        $('#changesyncserver').addClass('isDisabled');
                        $('#unlinktoplatform').attr('disabled', 'disabled');
                        $('#unlinktoplatform').addClass('isDisabled');
                        closeAction();
                    }
                });
            }
        });

        $(document).on('click', '#setretryinitialpushnowflag', function (e) {
            e.preventDefault();
            StandardDialog('");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // The retry-initial-push dialog title is "Retry initial push to " followed by the
            // encoded word "Cloud".
            __w.Write("Actions.aspx?action=confirmretryinitialpush\', \'Retry initial push to ");
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            // On success, the retry link's click handler is unbound so the retry cannot be sent
            // twice, the troubleshooting rows and status are cleared, and closeAction refreshes.
            // closeAction clears the pending timer before scheduling a 100 ms refresh, so only one
            // refresh chain is ever running.
            __w.Write("\', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, \'Error\', \'error\');\r\n                    return false;\r\n                } else {\r\n                    $(\'#setretryinitialpushnowflag\').unbind(\"click\");\r\n                    $(\'#troubleshootingdata\').remove();\r\n                    $(\'#troubleshootingheader\').remove();\r\n                    $(\'#syncdivStatus\').html(\'\');\r\n                    closeAction();\r\n                }\r\n            });\r\n        });\r\n\r\n        function closeAction() {\r\n            clearTimeout(refreshSyncDataTimeout);\r\n            refreshSyncDataTimeout = setTimeout(function () { refreshSyncData(); }, 100);\r\n        }\r\n\r\n        $(document).on(\'click\', \'#linktoplatform\', function (e) {\r\n            e.preventDefault();\r\n            StandardDialog(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            // Linking also takes two dialogs: checkprerequisites returns a server name, then
            // StandardAppendDialog opens addcloudconfiguration with that name in the query string.
            // Either step's Error result shows Emsg, and only full success calls closeAction.
            __w.Write("Actions.aspx?action=checkprerequisites\', \'Choose sync server\', function (data) {\r\n                data = JSON.parse(data);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Emsg, \'Error\', \'error\');\r\n                    return false;\r\n                } else {\r\n                    StandardAppendDialog(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("configuration/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("/");
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            __w.Write("Actions.aspx?action=addcloudconfiguration&servername=\' + data.ReturnValue, \'");
            // A fixed product name is encoded into the title of the account details dialog.
            __w.Write(System.Web.HttpUtility.HtmlEncode("Ralvorix"));
            // The styles that follow include .notshown, which uses visibility hidden so the hidden
            // pager links still hold their layout space, and .isDisabled, whose pointer-events
            // none is what actually blocks clicks on disabled anchors.
            __w.Write(" account details\', function (data2) {\r\n                        data2 = JSON.parse(data2);\r\n                        if (data2.Error) {\r\n                            CustomAlert(data2.Emsg, \'Error\', \'error\');\r\n                            return false;\r\n                        } else {\r\n                            closeAction();\r\n                        }\r\n                    });\r\n                }\r\n            }, \'Next\');\r\n        });\r\n        \r\n    </script>\r\n    <style type=\"text/css\"> \r\n        #addCloudConfigFrm input,\r\n        #addCloudConfigFrm select,\r\n        #addCloudConfigFrmPart1 input,\r\n        #addCloudConfigFrmPart1 select {\r\n            width: 250px;\r\n        }\r\n\r\n        .lowopacity \r\n        {\r\n            opacity: 0.5;\r\n        }\r\n\r\n        .notshown {\r\n            visibility: hidden;\r\n        }\r\n\r\n        .scanserversshown {\r\n            font-weight: bold;\r\n            float: left;\r\n            min-width: 110px;\r\n        }\r\n\r\n        .linkwithcloudsite__sitetable {\r\n            line-height: 1.25rem;\r\n            margin-bottom: 1rem;\r\n        }\r\n\r\n        .linkwithcloudsite__sitename {\r\n            display: flex;\r\n            align-items: center;\r\n        }\r\n\r\n        .linkwithcloudsite__sitename > a {\r\n            margin-left: 0.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__infotable {\r\n            margin-bottom: 1rem;\r\n        }\r\n\r\n        .linkwithcloudsite__infotable > table {\r\n            float: none;\r\n        }\r\n\r\n        .linkwithcloudsite__infotable > table th,\r\n        .linkwithcloudsite__infotable > table td {\r\n            padding-left: 0.5rem;\r\n            padding-right: 0.5rem;\r\n        }\r\n\r\n        .configtable__infocell,\r\n        .configtable__infoheader {\r\n            display: flex;\r\n            align-items: center;\r\n        }\r\n\r\n        .configtable__infoheader > img {\r\n            margin-left: 0.5rem;\r\n        }\r\n\r\n        .configtable__infocell > img {\r\n            margin-right: 0.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__scanserversactionrow {\r\n            display: flex;\r\n            align-items: center;\r\n\r\n        }\r\n\r\n        .linkwithcloudsite__action2{\r\n            margin: 0 0.25rem;\r\n        }\r\n\r\n        .linkwithcloudsite__action3{\r\n            margin-left: 4rem;\r\n        }\r\n\r\n        .linkwithcloudsite__action4{\r\n            margin-left: 0.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__linkactions{\r\n            margin-top: 1.5rem;\r\n        }\r\n\r\n        .linkwithcloudsite__unlink > a {\r\n            color: #FF5F3D \r\n        }\r\n        .isDisabled {\r\n          cursor: not-allowed;\r\n          display: inline-block;  /* For IE11/ MS Edge bug */\r\n          pointer-events: none;\r\n          text-decoration: none;\r\n        }\r\n    </style>\r\n");
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlContent2(System.Web.UI.Control __ctrl) {
            // MainContent
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderContent2));
        }
        
        /// <summary>
        /// Writes the MainContent region. The intro block and the info block are always both
        /// written, with one hidden by an inline style depending on CloudConfig, so the client
        /// refresh can swap them without a full page reload.
        /// </summary>
        private void __RenderContent2(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n    <div class=\"configbartop\">");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageTitle));
            // Section header with an external online-help link that opens in a new tab; the icon
            // path goes through PathPrefix like the other image sources.
            __w.Write(" <a href=\"https://www.cloudvendor.example/knowledgebase/cloud\" class=\"onlinehelp\" target=\"_blank\"><img src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("images/linkext.png\" width=\"15\" height=\"10\" style=\"padding-right:2px;\"/>Online Help</a></div>\r\n        <div class=\"panelBody\">\r\n            <div ");
            // A linked installation hides the intro and link button; the refresh script can show
            // them again if #synctable disappears.
            if ((object)(CloudConfig) != null) {
                __w.Write("style=\"display: none;\"");
            }
            __w.Write(" id=\"syncInfoText\">\r\n                <div>\r\n                    <p>You can extend Ralvorix capabilities by linking this installation with a ");
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud site"));
            __w.Write(@". Click <b><a href=""https://www.cloudvendor.example/cloud/"" target=""_blank"">here</a></b>
                        to have an introduction about our Cloud product.</p>
                    <p>For an optimal link, <a href=""https://app.cloudvendor.example/login"" target=""_blank"">login</a> to your cloud console and make sure you have a site created.</p>
                    <p>If you don't have an account, <a href=""https://app.cloudvendor.example/register"" target=""_blank"">register</a> and create a site.</p>
                </div>
                <div class=""linkwithcloudsite__linkactions"">
                    <a href=""#"" id=""linktoplatform"" class=""btn""><img src=""");
            __w.Write(LS.General.PathPrefix());
            __w.Write("images/link.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;");
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformPageLinkButton));
            __w.Write("</a>\r\n                </div>\r\n            </div>\r\n            <div ");
            // An unlinked installation hides the sync info block, yet the two Server.Execute calls
            // inside it still run.
            if ((object)(CloudConfig) == null) {
                __w.Write("style=\"display: none;\"");
            }
            __w.Write(" id=\"basicSyncInfo\">\r\n                <div id=\"installdiv\" class=\"syncInfo linkwithcloudsite__infotable\">\r\n                    ");
            // Server.Execute runs the child page within this request. Its output is the same
            // fragment that refreshSyncData later loads into #installdiv, so the first paint and
            // the refreshes show identical markup.
            base.Server.Execute((LS.General.PathPrefix() + "configuration/LinkWithCloudSite/InstallationStatus.aspx"));
            __w.Write("\r\n                </div>\r\n                <div id=\"syncdiv\" class=\"syncInfo linkwithcloudsite__infotable\">\r\n                    ");
            // Same as above for the sync status fragment that the client refresh reloads into
            // #syncdiv.
            base.Server.Execute((LS.General.PathPrefix() + "configuration/LinkWithCloudSite/SyncV2.aspx"));
            __w.Write("\r\n                </div>\r\n            </div>\r\n        </div>\r\n        <br class=\"clear\"/>\r\n\r\n\r\n    <div class=\"configbar\" id=\"syncConfigBar\" ");
            // The Scan Servers bar is hidden when unlinked; the refresh script toggles
            // #syncConfigBar by that same id.
            if ((object)(CloudConfig) == null) {
                __w.Write("style=\"display: none;\"");
            }
            __w.Write(">\r\n        Scan Servers\r\n    </div>\r\n    ");
            // The action row appears only when linked. Inside it, the change-server link appears
            // only when HasNoConfigOrHasSingleScanServer is false.
            if ((object)(CloudConfig) != null) {
                __w.Write("\r\n        <div class=\"linkwithcloudsite__scanserversactionrow\">\r\n            ");
                if ((HasNoConfigOrHasSingleScanServer == false)) {
                    __w.Write("\r\n                <a href=\"#\" class=\"btn linkwithcloudsite__action1 ");
                    if ((object)(CloudConfig) != null) {
                        // The link is written already disabled, both as an attribute and through
                        // the isDisabled class, while an initial push or a deletion is in
                        // progress. changeSyncServer reads that attribute and ignores clicks on
                        // it.
                        if (((CloudConfig.IsInitialPush || CloudConfig.IsDeleting) == true)) {
                            __w.Write("isDisabled\" disabled=\"disabled");
                        }
                    }
                    __w.Write("\" id=\"changesyncserverV2\"><img src=\"");
                    __w.Write(LS.General.PathPrefix());
                    __w.Write("images/server.png\" alt=\"\" width=\"16\" height=\"16\" align=\"absbottom\">&nbsp;Change sync server</a>\r\n                <img class=\"infoImageBalloon linkwithcloudsite__action2\" style=\"float: left; cursor: help;\" src=\"");
                    __w.Write(LS.General.PathPrefix());
                    __w.Write("images/unknown16.png\" width=\"14\" height=\"14\" rel=\"1The scanserver selected as sync server is responsible for communication between this installation and your ");
                    __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud site"));
                    __w.Write(".\" />\r\n            ");
                }
                __w.Write("\r\n            \r\n        </div>\r\n     ");
            }
            // Both pager links start with the notshown class; their class names must match the
            // .prevtargetpage and .nexttargettpage click handlers in the head script.
            __w.Write("\r\n\r\n    <br class=\"clear\"/>\r\n    <br class=\"clear\"/>\r\n    <br />\r\n    \r\n    <div class=\"syncInfo\">\r\n        <div style=\"float: left; margin-top: 5px;\">\r\n            <a class=\"prevtargetpage notshown prevbtn\" href=\"#\" style=\"float: left; font-weight: bold; margin-right: 7px; margin-top: 7px; *margin-top: 0px;\">\r\n                <img width=\"12\" height=\"12\" align=\"middle\" src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("css/images/back_enabled.png\" style=\"margin-left: -1px; margin-right: 5px;\"/>\r\n                    Previous\r\n            </a>\r\n            <p class=\"scanserversshown\"></p>\r\n            <a class=\"nexttargettpage nextbtn notshown\" style=\"float: left; font-weight: bold; margin-left: 7px; margin-top: 7px; *margin-top: 0px;\" href=\"#\">\r\n                Next\r\n                <img width=\"12\" height=\"12\" align=\"middle\" src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("css/images/forward_enabled.png\" style=\"margin-right: -1px; margin-left: 5px;\"/>\r\n            </a>\r\n        </div>\r\n        <br class=\"clear\"/>\r\n        <div id=\"scanningserversdiv\">\r\n            ");
            // The scan-server list is rendered server-side only when linked; otherwise
            // #scanningserversdiv stays empty until a client refresh fills it.
            if ((object)(CloudConfig) != null) {
                base.Server.Execute((LS.General.PathPrefix() + "configuration/LinkWithCloudSite/ScanserversV2.aspx"));
            }
            __w.Write("\r\n        </div>\r\n    </div>\r\n    <br class=\"clear\"/>\r\n    <br class=\"clear\"/>\r\n    <br />\r\n\r\n    <div id=\"databasediv\" class=\"syncInfo\">\r\n        ");
            // The same rule applies to the database fragment. Its #synctable is what the client
            // refresh checks to decide whether the page is in the linked state.
            if ((object)(CloudConfig) != null) {
                base.Server.Execute((LS.General.PathPrefix() + "configuration/LinkWithCloudSite/Database.aspx"));
            }
            __w.Write("\r\n    </div>\r\n\r\n    <br />\r\n");
        }
        
        /// <summary>
        /// Configures the page before its controls exist: an empty title, the configuration master
        /// page, view state off and culture set. It then registers the two render templates under
        /// the names HeadContent and MainContent, which must match placeholder ids in the master or
        /// the content is not placed.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(global::ASP.configuration_linkwithcloudsite_default_aspx __ctrl) {
            __ctrl.Title = "";
            __ctrl.MasterPageFile = "~/Configuration/Config.master";
            // View state is off; every action on this page goes through the script's requests
            // rather than postbacks.
            __ctrl.EnableViewState = false;
            this.InitializeCulture();
            this.AddContentTemplate("HeadContent", new System.Web.UI.CompiledTemplateBuilder(this.__BuildControlContent1));
            this.AddContentTemplate("MainContent", new System.Web.UI.CompiledTemplateBuilder(this.__BuildControlContent2));
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(__ctrl));
            // Whitespace literals that sit between the page's content blocks in the markup.
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n"));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n"));
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // Order matters here: the base setup runs first, the control tree and master page are
            // set next, then the shared file dependencies are attached. ValidateInput then turns
            // on request validation for later reads of the Request collections, such as
            // Request["link"].
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.configuration_linkwithcloudsite_default_aspx.__fileDependencies);
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            // Returns the same constant for every instance of this page type.
            return 244234146;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(HttpContext context) {
            // IHttpHandler entry point; it hands the whole request to the base page's processing
            // pipeline.
            base.ProcessRequest(context);
        }
    }
}
