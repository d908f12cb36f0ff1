/*
 * Renders the dialogs for linking with a cloud site, picking one of four forms by the action
 * request value on a first load. The first constructor run stores the page's file dependencies in
 * static fields that FrameworkInitialize attaches to every instance, and FrameworkInitialize
 * builds the tree that adds the four forms in a fixed order. The page render delegate writes CSS
 * and jQuery script for the chosen dialog and then that form, found by its index in that order,
 * whose own delegate writes its markup from ViewModel and Request. The scripts post actions back
 * to this same page.
 */
namespace ASP {
    
    
    /// <summary>
    /// configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx 的類別
    /// </summary>
    /// <remarks>
    /// 自動產生。
    /// </remarks>
    public class configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx : global::configuration_LinkWithCloudSite_LinkWithCloudSiteActions, System.Web.IHttpHandler {
        
        private static bool @__initialized;

        /// <summary>
        /// Holds the wrapped dependency list that the constructor produces with
        /// GetWrappedFileDependencies and FrameworkInitialize passes to AddWrappedFileDependencies.
        /// A constructor always runs before FrameworkInitialize on the same instance, so the field
        /// is filled by the time it is read there.
        /// </summary>
        private static object @__fileDependencies;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx() {
            string[] dependencies;
            // Assigned before the static check because the path belongs to each instance, while
            // the dependency list is shared by all of them.
            this.AppRelativeVirtualPath = "~/configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx";
            if ((global::ASP.configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx.@__initialized == false)) {
                dependencies = new string[2];
                dependencies[0] = "~/configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx";
                dependencies[1] = "~/configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx.cs";
                // The plain virtual paths are turned into the wrapped form once here, so
                // FrameworkInitialize can attach the same object to each later instance without
                // converting them again.
                global::ASP.configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                // Flipped only after the list is stored; setting it first would let a later
                // instance skip the setup while @__fileDependencies was still null.
                global::ASP.configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx.@__initialized = true;
            }
        }

        /// <summary>
        /// Creates the unlink confirmation form and stores it in the inherited
        /// confirmunlinkinstallationForm field. It gets no child controls; its body comes entirely
        /// from __RenderconfirmunlinkinstallationForm. __BuildControlTree adds it first, so the
        /// page render delegate reaches it as Controls[0].
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlconfirmunlinkinstallationForm() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();

            this.confirmunlinkinstallationForm = @__ctrl;

            @__ctrl.ID = "confirmunlinkinstallationForm";
            // Posted as multipart/form-data; the hidden keepdata input written into this form's
            // body is part of what it posts.
            @__ctrl.Method = "post";
            @__ctrl.Enctype = "multipart/form-data";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "frmConfigPopup");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width: 435px;");
            // With a render delegate set, the form writes its own tags and calls the delegate for
            // everything between them, so the delegate alone decides the form's contents.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderconfirmunlinkinstallationForm));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes two alternative questions and a hidden keepdata field that starts at 0. Only
        /// confirmUnlinkText is visible at first; the unlink script in __Render__control1 hides it
        /// and shows keepDataText after Confirm is pressed, and sets keepdata to 1 only when Keep
        /// Data is pressed. A submission through Delete Data therefore carries 0, one through Keep
        /// Data carries 1.
        /// </summary>
        private void __RenderconfirmunlinkinstallationForm(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n        <span id=\"confirmUnlinkText\">Are you sure you want to ");
            
            // The noun phrase constant is HTML-encoded before it is written, so any markup
            // characters in it appear as text inside the span rather than as tags.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteUnlinkVerbAndParticularNoun));
            
            __w.Write("?</span>\r\n        <span id=\"keepDataText\" style=\"display: none;\">Do you want to keep " +
                    "this installation\'s data in ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteAndParticularNoun));
            
            __w.Write(" or delete it? Whichever option you choose, your data will remain in your local Lansw" +
                    "eeper installation.</span>\r\n        <input type=\"hidden\" id=\"keepdata\" name=\"kee" +
                    "pdata\" value=\"0\"/>\r\n    ");
        }
        
        /// <summary>
        /// Builds the retry confirmation form with the same post method, encoding, class and 435
        /// pixel width as the unlink form, and sets __RenderconfirmretryinitialpushForm as its
        /// body. __BuildControlTree adds it second, so the page render delegate reaches it as
        /// Controls[1].
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlconfirmretryinitialpushForm() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();

            this.confirmretryinitialpushForm = @__ctrl;

            @__ctrl.ID = "confirmretryinitialpushForm";
            @__ctrl.Method = "post";
            @__ctrl.Enctype = "multipart/form-data";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "frmConfigPopup");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width: 435px;");
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderconfirmretryinitialpushForm));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes only the question text; the retry branch of __Render__control1 supplies the
        /// script that marks the dialog's OK button disabled once it is clicked.
        /// </summary>
        private void __RenderconfirmretryinitialpushForm(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n        <span>Are you sure you want to retry the initial push to ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(" right now?</span>\r\n    ");
        }
        
        /// <summary>
        /// Builds the prerequisite form without setting a method, an enctype or a width style; its
        /// width comes from the CSS that the checkprerequisites branch of __Render__control1
        /// writes, 760 or 460 pixels depending on the firstrun value. __BuildControlTree adds it
        /// third, so it is Controls[2] of the page.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControlCheckPrerequisitesForm() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();

            this.CheckPrerequisitesForm = @__ctrl;

            @__ctrl.ID = "CheckPrerequisitesForm";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "frmConfigPopup");
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderCheckPrerequisitesForm));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes two panes, a sync server picker and the prerequisite table. Which pane starts
        /// hidden depends on the changeserver request value and the count of ViewModel.ScanServers,
        /// and the same tests appear again below and in the page script, so they have to stay in
        /// step. The picker is hidden only when exactly one server exists and no server change is
        /// asked for; that lone server is then preselected and the script starts the checks at
        /// once.
        /// </summary>
        private void __RenderCheckPrerequisitesForm(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n        <div id=\"selectSyncServerFormPart\" ");
            
            // The Request indexer yields null when the key is absent, and null is not equal to
            // "1", so a missing changeserver counts as no change. Example: changeserver absent
            // with one scan server gives the picker pane display: none; with two servers the style
            // is left out and the picker shows.
            if (Request["changeserver"] != "1" && ViewModel.ScanServers.Count == 1) {
                
            __w.Write("style=\"display: none;\"");
            
            }
            
            __w.Write(">\r\n            ");
            
            // Picks the heading: a change-server request asks for a new sync server that takes
            // over from the old one, any other request asks for the first sync server needed to
            // link.
            if (Request["changeserver"] == "1") {
                
            __w.Write("\r\n                <p>Which server would you like to use as your new sync server?</p>\r" +
                        "\n                <p>This server will be responsible for syncing your data with ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(". Your new sync server will take over the sync from the old server, from this poin" +
                        "t onward.</p>\r\n                <p style=\"font-weight: bold;\">Your new sync s" +
                        "erver</p>\r\n            ");
            
            } else {
                
            __w.Write("\r\n                <p>To ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteLinkAndNonParticularNoun));
            
            __w.Write(", you must choose a sync server. This server will be responsible for syncing all of" +
                        " your data with ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(".</p>\r\n                <p style=\"font-weight: bold;\">Your sync server</p>\r\n    " +
                        "        ");
            
            }
            
            // The empty-valued first option keeps the select's value empty until a server is
            // picked; the page script treats an empty value as nothing chosen and leaves the
            // server button disabled. The required class marks it for client-side checks.
            __w.Write("\r\n\r\n            <select id=\"scanServerSelect\" name=\"scanServerSelect\" class=\"requir" +
                    "ed\">\r\n                <option value=\"\">None selected...</option>\r\n               " +
                    " ");
            
            // One option per scan server, with the server name as both value and visible text, so
            // the servername the script posts is that name.
            foreach (LS.Models.ScanServer scanServer in ViewModel.ScanServers) {
                
            __w.Write("\r\n                    <option value=\"");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(scanServer.ServerName));
            
            __w.Write("\" ");
            
            // Same test as the pane visibility, so in the single-server case the only option is
            // marked selected and the select already holds that server's name when
            // StartPrerequisiteChecks posts it. Example: servers [S1] with changeserver absent
            // selects S1; servers [S1, S2] selects neither, and the empty placeholder stays
            // current until the user picks one.
            if (Request["changeserver"] != "1" && ViewModel.ScanServers.Count == 1) {
                
            __w.Write("selected=\"selected\"");
            
            }
            
            __w.Write(">");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(scanServer.ServerName));
            
            __w.Write("</option>\r\n                ");
            
            }
            
            __w.Write("\r\n            </select>\r\n        </div>\r\n        <div id=\"showPrerequisitesForm" +
                    "Part\" ");
            
            // Close to the inverse of the picker test, so with at least one server exactly one
            // pane starts visible. With zero servers and no change request neither test hides
            // anything, so both panes show and the select offers only the placeholder.
            if (Request["changeserver"] == "1" || ViewModel.ScanServers.Count > 1) {
                
            __w.Write("style=\"display: none;\"");
            
            }
            
            // Three status paragraphs share this pane; only prerequisiteInfo starts visible, and
            // finishPrerequisiteChecks in the page script swaps it for prerequisiteSuccess or
            // prerequisiteError once every result is in.
            __w.Write(">\r\n            <p id=\"prerequisiteInfo\">Checks are being run to determine if you" +
                    "r Ralvorix installation can ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteLinkAndNonParticularNoun));
            
            __w.Write(". Please wait. This may take a few moments.</p>\r\n            <p id=\"prerequisiteErro" +
                    "r\" style=\"color: #ff0000; font-weight: bold; display: none;\">One or more prerequisit" +
                    "es for ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteLinkingAndNonParticularNoun));
            
            __w.Write(" are not yet met. Please resolve the issues mentioned below and retry the prerequis" +
                    "ite checks afterward.</p>\r\n            <p id=\"prerequisiteSuccess\" style=\"color:" +
                    " #43A047; font-weight: bold; display: none;\">All good! Your installation is ready to" +
                    " ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.Constants.CloudPlatformSiteLinkAndNonParticularNoun));
            
            __w.Write(". Hit Next to proceed.</p>\r\n            <div id=\"prerequisitesTableDiv\">\r\n       " +
                    "         <table cellspacing=\"0\" cellpadding=\"0\" style=\"margin-left: -19px;\">\r\n  " +
                    "                  <tbody>\r\n                        ");
            
            { int i = 1;
                
            // i starts at 1 in the enclosing block and is pre-incremented in the row test, so the
            // first prerequisite sees 2 and gets class ne, the second sees 3 and does not, and so
            // on alternately. Example: three prerequisites give ne, plain, ne.
            foreach (LS.Models.PrerequisiteObject prerequisite in ViewModel.PrerequisitesList) {
                
            // The main row's id is prerequisite followed by the prerequisite's Number; the page
            // script looks rows up by that id when applying results, so each Number in
            // PrerequisitesList needs to be distinct for results to land on the right row.
            __w.Write("\r\n                            <tr id=\"prerequisite");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(prerequisite.Number));
            
            __w.Write("\" ");
            
            if (++i%2 == 0) {
                
            __w.Write("class=\"ne\"");
            
            }
            
            __w.Write(">\r\n                                <td>\r\n                                    <b>");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(prerequisite.Name));
            
            __w.Write("</b>\r\n                                </td>\r\n                                <td" +
                    " style=\"padding: 10px;\">\r\n                                    <img alt=\"\" width=" +
                    "\"16\" height=\"16\" src=\"");
            
            // Each row carries three status images, spinner, check and cross, told apart by class;
            // only the spinner shows at first, and setSuccess, setFailure and setDependencyFailure
            // in the page script switch between them.
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("img/spinner.gif\" class=\"prerequisiteVerifying\"/>\r\n                                  " +
                    "  <img alt=\"\" width=\"16\" height=\"16\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("images/check-circle.png\" class=\"prerequisiteSuccess\" style=\"display: none;\"/>\r\n  " +
                    "                                  <img alt=\"\" width=\"16\" height=\"16\" src=" +
                    "\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("images/cross-circle.png\" class=\"prerequisiteFailure\" style=\"display: none;\"/>\r\n" +
                    "                                </td>\r\n                                <td style" +
                    "=\"padding: 10px 20px 10px 10px;\">\r\n                                    <img cl" +
                    "ass=\"infoType popup\" style=\"cursor: help;\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            // The info icon's rel value is the fixed cloudp|| prefix followed by the same
            // prerequisite Number used in the row id.
            __w.Write("images/unknown16.png\" rel=\"cloudp||");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(prerequisite.Number));
            
            __w.Write("\" width=\"16\" height=\"16\">\r\n                                </td>\r\n                  " +
                    "          </tr>\r\n                            <tr class=\"prerequisiteFailure");
            
            // The hidden detail row repeats the ne test without incrementing, using the i already
            // advanced for this prerequisite, so a main row and its detail row always share the
            // same shading.
            if (i%2 == 0) {
                
            __w.Write(" ne");
            
            }
            
            // The detail row holds two descriptions, the prerequisite's own error message and a
            // shared dependency-failure text; setFailure shows the first and setDependencyFailure
            // the second, each hiding the other before revealing the row.
            __w.Write("\" style=\"display: none;\">\r\n                                <td colspan=\"3\" st" +
                    "yle=\"color: #ff0000; padding: 0px 20px 10px 20px; margin-top: -5px;\">\r\n             " +
                    "                       <div class=\"prerequisiteFailureDescription\">");
            
            __w.Write(prerequisite.ErrorMessage);
            
            __w.Write("</div>\r\n                                    <div class=\"dependencyFailureDescri" +
                    "ption\" style=\"display: none; color: #b6b6b6;\">");
            
            // The same dependency-failure text is written into every detail row, unlike the error
            // message, which comes from each prerequisite.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Enums.Cloud.ItAssetDataPlatformPrerequisite.DependencyFailureDescription));
            
            __w.Write("</div>\r\n                                </td>\r\n                            </tr>" +
                    "\r\n                        ");
            
            } 
            
            __w.Write("\r\n                    </tbody>\r\n                </table>\r\n            </div" +
                    ">\r\n        </div>\r\n   ");
            
            }
            
        }
        
        /// <summary>
        /// Builds the installation name input and stores it in the inherited displayName field;
        /// required and maxlength 40 are attributes on the rendered input, so they limit entry in
        /// the browser. It is the first child added to addCloudConfigurationForm, so the form's
        /// render delegate draws it as Controls[0].
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputText @__BuildControldisplayName() {
            System.Web.UI.HtmlControls.HtmlInputText @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputText();

            this.displayName = @__ctrl;

            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "text");
            @__ctrl.Name = "displayName";
            @__ctrl.ID = "displayName";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("required", "true");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "nospecialsigns");
            @__ctrl.MaxLength = 40;
            return @__ctrl;
        }
        
        /// <summary>
        /// Same shape as the name input but without required and with a 1000 character limit. Added
        /// second, so it is Controls[1] of the form; after sign-in the page script fills it with
        /// the machine name followed by sync server.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputText @__BuildControldescription() {
            System.Web.UI.HtmlControls.HtmlInputText @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputText();

            this.description = @__ctrl;

            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "text");
            @__ctrl.Name = "description";
            @__ctrl.ID = "description";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "nospecialsigns");
            @__ctrl.MaxLength = 1000;
            return @__ctrl;
        }
        
        /// <summary>
        /// Hidden input that the page script fills with the duplicate installations chosen for
        /// deletion, as a comma-joined list of name[stop]key entries. Added third, so it is
        /// Controls[2] of the form.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputHidden @__BuildControlselectedDuplicateSiteKeys() {
            System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputHidden();

            this.selectedDuplicateSiteKeys = @__ctrl;

            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "hidden");
            @__ctrl.Name = "selectedDuplicateSiteKeys";
            @__ctrl.ID = "selectedDuplicateSiteKeys";
            return @__ctrl;
        }
        
        /// <summary>
        /// Auto-update checkbox, checked from the start, so a form submitted without touching it
        /// leaves auto-update chosen. Added fourth, so it is Controls[3] of the form.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlInputCheckBox @__BuildControlenableAutoUpdateCheckbox() {
            System.Web.UI.HtmlControls.HtmlInputCheckBox @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlInputCheckBox();

            this.enableAutoUpdateCheckbox = @__ctrl;

            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "checkbox");
            @__ctrl.Name = "enableAutoUpdateCheckbox";
            @__ctrl.ID = "enableAutoUpdateCheckbox";
            @__ctrl.Checked = true;
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the 580 pixel link form and adds four input controls as children in a fixed
        /// order: name, description, hidden duplicate keys, auto-update checkbox.
        /// __RenderaddCloudConfigurationForm renders each one by its index among its literal
        /// markup, so adding, removing or reordering a child here shifts every index used there and
        /// puts a control in the wrong place.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlForm @__BuildControladdCloudConfigurationForm() {
            System.Web.UI.HtmlControls.HtmlForm @__ctrl;

            @__ctrl = new System.Web.UI.HtmlControls.HtmlForm();

            this.addCloudConfigurationForm = @__ctrl;

            @__ctrl.ID = "addCloudConfigurationForm";
            @__ctrl.Method = "post";
            @__ctrl.Enctype = "multipart/form-data";
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("class", "frmConfigPopup");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("style", "width: 580px;");
            System.Web.UI.HtmlControls.HtmlInputText @__ctrl1;
            @__ctrl1 = this.__BuildControldisplayName();
            // Adding through the parser accessor makes each input a child of the form, which is
            // what places it in parameterContainer.Controls when the form's render delegate runs.
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            System.Web.UI.HtmlControls.HtmlInputText @__ctrl2;
            @__ctrl2 = this.__BuildControldescription();
            @__parser.AddParsedSubObject(@__ctrl2);
            System.Web.UI.HtmlControls.HtmlInputHidden @__ctrl3;
            @__ctrl3 = this.__BuildControlselectedDuplicateSiteKeys();
            @__parser.AddParsedSubObject(@__ctrl3);
            System.Web.UI.HtmlControls.HtmlInputCheckBox @__ctrl4;
            @__ctrl4 = this.__BuildControlenableAutoUpdateCheckbox();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__RenderaddCloudConfigurationForm));
            return @__ctrl;
        }
        
        /// <summary>
        /// Writes the link dialog's three steps as sibling blocks: the sign-in wait pane with the
        /// site table, the duplicate warning, and the auto-update choice. Only the first starts
        /// visible; the script in the addcloudconfiguration branch of __Render__control1 moves
        /// between them. ViewModel.Error sets the wait pane's first state: empty shows the spinner
        /// and user code, non-empty shows the error text instead.
        /// </summary>
        private void __RenderaddCloudConfigurationForm(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            __w.Write("\r\n        <div id=\"addCloudConfigurationData\">\r\n            <div id=\"waitFor" +
                    "LoginPane\">\r\n                <div id=\"cloudUserCodeSpinner\" style=\"margin: aut" +
                    "o; width: 16px; margin-bottom: 5px;");
            
            // The spinner and the user code block are hidden when an error is present, and the
            // error block further down is hidden when it is absent, so exactly one of the two
            // states shows. Example: Error empty gives spinner and code visible with the error
            // hidden; Error set gives only the red error text.
            if (!string.IsNullOrEmpty(ViewModel.Error)) {
                
            __w.Write("display: none;");
            
            }
            
            __w.Write("\">\r\n                    <img alt=\"\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("img/spinner.gif\" width=\"16\" height=\"16\"/>\r\n                </div>\r\n            " +
                    "    <div id=\"cloudUserCodeDiv\" ");
            
            if (!string.IsNullOrEmpty(ViewModel.Error)) {
                
            __w.Write("style=\"display: none;\"");
            
            }
            
            __w.Write(">\r\n                    <span>Waiting for a successful login with user code <b id" +
                    "=\"cloudUserCode\">");
            
            // The user code appears both as text and in the activate link; the retry-login handler
            // in the page script later rewrites both from the new code it receives.
            __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.UserCode));
            
            __w.Write("</b> in another tab or window.</span><br/>\r\n                    <span>If a new ta" +
                    "b or window didn\'t open automatically, click <a href=\"");
            
            __w.Write(ViewModel.LoginEndPoint);
            
            __w.Write("/activate?user_code=");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.UserCode));
            
            __w.Write("\" id=\"cloudUserCodeLink\" target=\"_blank\" style=\"text-decoration: underline;\">here" +
                    "</a> to open it manually.</span>\r\n                    <span>(Ensure your browse" +
                    "r allows pop-ups from this page.)</span>\r\n                </div>\r\n               " +
                    " <div id=\"cloudUserCodeErrorDiv\" style=\"color: #ff0000;");
            
            if (string.IsNullOrEmpty(ViewModel.Error)) {
                
            __w.Write("display: none;");
            
            }
            
            __w.Write("\">\r\n                    <center id=\"cloudUserCodeError\">");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.Error));
            
            // A working retry link and a disabled look-alike with a spinner; the page script shows
            // the look-alike while a new code is requested, and its click handler only prevents
            // the default action, so clicks on it during the request do nothing.
            __w.Write("</center>\r\n                </div>\r\n                <br class=\"clear\"/>\r\n     " +
                    "           <center><a href=\"#\" class=\"btn\" id=\"openNewCloudLoginTab\">Retry login" +
                    " with a new user code</a></center>\r\n                <center><a href=\"#\" class=\"b" +
                    "tn disabled\" id=\"openNewCloudLoginTabFake\" style=\"display: none;\"><img alt=\"\" s" +
                    "rc=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            // Rows with class loginSucceededField stay hidden until getLoginVerification reports
            // success. The sites select starts with no options; applySitesFound fills it from the
            // list the server returns.
            __w.Write("img/spinnerSmall.gif\" width=\"16\" height=\"16\"/>&nbsp;Requesting new login attempt." +
                    "..</a></center>\r\n            </div>\r\n            <table cellspacing=\"1\" cellpad" +
                    "ding=\"1\" id=\"cloudConfigTable\">\r\n                <tbody>\r\n                    " +
                    "<tr class=\"loginSucceededField\" style=\"display: none;\">\r\n                      " +
                    "  <td>\r\n                            <label for=\"sites\">Site*: </label>\r\n         " +
                    "               </td>\r\n                        <td>\r\n                            <" +
                    "select title=\"sites\" id=\"sites\" name=\"sites\" class=\"required\"></select>\r\n      " +
                    "                  </td>\r\n                        <td>\r\n                           " +
                    " <img class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("images/unknown16.png\" width=\"16\" height=\"16\" rel=\"1This is the ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud site"));
            
            __w.Write(" this installation will sync with. Your installation can sync with an empty site o" +
                    "r a site that has other installations in it.\" />\r\n                        </td>\r\n" +
                    "                        <td>\r\n                            <img id=\"refreshSite" +
                    "List\" style=\"cursor: pointer; margin-left: 5px;\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("images/refresh.png\" width=\"16\" height=\"16\" align=\"absbottom\"/>\r\n              " +
                    "              <span id=\"infoSpacing\">&nbsp;</span><a id=\"createSiteLink\" href=\"");
            
            __w.Write(ViewModel.LecWebsite);
            
            __w.Write("/create-site\" target=\"_blank\" style=\"width: 95px; cursor: pointer;\">Create Site</" +
                    "a>\r\n                        </td>\r\n                    </tr>\r\n               " +
                    "     <tr class=\"loginSucceededField\" style=\"display: none;\">\r\n                  " +
                    "      <td>\r\n                            <label for=\"displayName\" style=\"white-sp" +
                    "ace: nowrap;\">Installation name*: </label>\r\n                        </td>\r\n       " +
                    "                 <td>\r\n                            ");
            
            // Controls[0] is the displayName input, the first child added in
            // __BuildControladdCloudConfigurationForm.
            parameterContainer.Controls[0].RenderControl(__w);
            
            __w.Write("\r\n                        </td>\r\n                        <td>\r\n                  " +
                    "          <img class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("images/unknown16.png\" width=\"16\" height=\"16\" rel=\"1This name will be used to ide" +
                    "ntify this installation in ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(".\" />\r\n                        </td>\r\n                        <td></td>\r\n      " +
                    "              </tr>\r\n                    <tr class=\"loginSucceededField\" style=" +
                    "\"display: none;\">\r\n                        <td>\r\n                            <label" +
                    " for=\"description\">Description: </label>\r\n                        </td>\r\n          " +
                    "              <td>\r\n                            ");
            
            // Controls[1] is the description input, the second child.
            parameterContainer.Controls[1].RenderControl(__w);
            
            __w.Write("\r\n                        </td>\r\n                        <td>\r\n                  " +
                    "          <img class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"");
            
            __w.Write(LS.General.PathPrefix());
            
            __w.Write("images/unknown16.png\" width=\"16\" height=\"16\" rel=\"1This description will be used" +
                    " to identify this installation in ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            // The wording spans in the duplicate warning start empty; getDuplicateInstallations
            // fills them with singular or plural wording and the selected site's name before the
            // warning is shown.
            __w.Write(".\" />\r\n                        </td>\r\n                        <td></td>\r\n      " +
                    "              </tr>\r\n                </tbody>\r\n            </table>\r\n       " +
                    " </div>\r\n        <div id=\"duplicateCloudDataWarning\" style=\"display: none;\">\r\n " +
                    "              <p>There <span id=\"installationOrInstallationsPresentSpan\"></span> pre" +
                    "sent in ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(" site <span class=\"selectedSiteSpan\"></span>\r\n                   that seems sim" +
                    "ilar to the installation you are currently linking. Linking the same installation " +
                    "multiple times can lead to duplicate data in ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(". <br/><br/>\r\n                   Are you sure you want to link your installation w" +
                    "ith ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(" site <span class=\"selectedSiteSpan\"></span>? Optionally, you can delete the data" +
                    " of the existing duplicate <span id=\"installationOrInstallationsSpan\"></span> in ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(" by selecting <span id=\"itOrThemSpan\"></span> below.\r\n               </p>\r\n   " +
                    "         <br/>\r\n            ");
            
            // Controls[2], the hidden selectedDuplicateSiteKeys input, sits inside the warning
            // block; inputs inside a block hidden with display: none are still part of a form
            // submission, so the keys travel with the form from the later auto-update step.
            parameterContainer.Controls[2].RenderControl(__w);
            
            // The table body starts empty; applyDuplicateInstallationsFound adds one row per
            // duplicate installation with a checkbox carrying its key, and checkboxCheckedMessage
            // shows the count once any are ticked.
            __w.Write("\r\n            <div id=\"duplicateInstallationTableContainer\" >\r\n               " +
                    " <table id=\"duplicateInstallationTable\" class=\"configtable\">\r\n                 " +
                    "   <thead>\r\n                    <tr>\r\n                        <th></th>\r\n       " +
                    "                 <th title=\"Installation name\">Installation name</th>\r\n             " +
                    "           <th title=\"Description\">Description</th>\r\n                        <th" +
                    " title=\"Sync server\">Sync server</th>\r\n                        <th title=\"Status" +
                    "\">Status</th>\r\n                        <th title=\"Version\">Version</th>\r\n       " +
                    "                 <th title=\"Assets\">Assets</th>\r\n                        <th ti" +
                    "tle=\"Date\">Date</th>\r\n                    </tr>\r\n                    </thead>\r" +
                    "\n                    <tbody></tbody>\r\n                </table>\r\n            </di" +
                    "v>\r\n            <div id=\"checkboxCheckedMessage\" style=\"display:none; color: #ff00" +
                    "00\">Data of <span id=\"checkboxCheckedCount\"></span> installations will be deleted " +
                    "in Cloud.</div>\r\n        </div>\r\n        <div id=\"enableAutoUpdate\" style=\"displa" +
                    "y:none;\">\r\n            <p>Would you like to enable auto-update? This feature keeps" +
                    " your Ralvorix installation compatible with ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("Cloud"));
            
            __w.Write(".</p>\r\n            <p>It is strongly recommended to enable auto-update to prevent " +
                    "sync issues.</p>\r\n            <table>\r\n                <tr>\r\n                  " +
                    "  <td>    \r\n                        ");
            
            // Controls[3] is the auto-update checkbox, the fourth child.
            parameterContainer.Controls[3].RenderControl(__w);
            
            __w.Write("\r\n                    </td>\r\n                    <td>\r\n                     " +
                    "   <label for=\"enableAutoUpdateCheckbox\">Automatically keep my scan servers up-to-" +
                    "date. <a href=\"https://www.ralvorix.com/knowledgebase/ralvorix-auto-update/\" ta" +
                    "rget=\"_blank\">Learn more</a></label>\r\n                    </td>\r\n                " +
                    "</tr>\r\n            </table>\r\n        </div>\r\n    ");
            
        }
        
        /// <summary>
        /// Turns view state off, runs InitializeCulture, then adds the four forms as page children
        /// in the order unlink, retry, prerequisites, add configuration. __Render__control1 reaches
        /// them as Controls[0] through Controls[3], so this order is a contract between the two
        /// methods. The page render delegate is attached last and takes over rendering, so a form
        /// is written only when a branch calls RenderControl on it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx @__ctrl) {

            // With view state off, no state from these forms is carried across posts; every render
            // branch also requires a first load, not a postback.
            @__ctrl.EnableViewState = false;

            this.InitializeCulture();

            System.Web.UI.HtmlControls.HtmlForm @__ctrl1;
            @__ctrl1 = this.@__BuildControlconfirmunlinkinstallationForm();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(@__ctrl1);
            System.Web.UI.HtmlControls.HtmlForm @__ctrl2;
            @__ctrl2 = this.@__BuildControlconfirmretryinitialpushForm();
            @__parser.AddParsedSubObject(@__ctrl2);
            System.Web.UI.HtmlControls.HtmlForm @__ctrl3;
            @__ctrl3 = this.@__BuildControlCheckPrerequisitesForm();
            @__parser.AddParsedSubObject(@__ctrl3);
            System.Web.UI.HtmlControls.HtmlForm @__ctrl4;
            @__ctrl4 = this.@__BuildControladdCloudConfigurationForm();
            @__parser.AddParsedSubObject(@__ctrl4);
            // All four forms are built on every request, but with this delegate in place none of
            // them is written unless the delegate renders it by index.
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        /// <summary>
        /// Chooses one dialog by the action request value, writes its CSS and script and then the
        /// matching form, and stops. The checks run in the order unlink, retry, prerequisites, add
        /// configuration, and each one needs a first load rather than a postback. Example:
        /// action=checkprerequisites on a first load writes the prerequisite script and
        /// Controls[2]; the same action on a postback, or an action such as getsites, writes
        /// nothing from here.
        /// </summary>
        private void @__Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            
            if (Request["action"] == "confirmunlinkinstallation" && !IsPostBack) {
                
            // The script hides the dialog's OK button and adds a Confirm button. Confirm swaps the
            // question for the keep-data question, removes itself and Cancel, relabels OK as
            // Delete Data and adds Keep Data. Keep Data sets keepdata to 1, marks itself disabled
            // and clicks OK; OK marks itself and Keep Data disabled on click. Handlers are bound
            // with off then on at document level, so loading the dialog again does not stack
            // duplicate handlers on the document.
            __w.Write("\r\n    <style type=\"text/css\">\r\n        .ui-dialog .customDialogButton {\r\n    " +
                        "        color: #ffffff;\r\n            background: #0571A6;\r\n            bord" +
                        "er: solid 1px #045A8B;\r\n            color: #FFFFFF;\r\n            border-radius:" +
                        " 3px 3px 3px 3px;\r\n            font-size: 12px;\r\n            line-height: 1.35;" +
                        "\r\n            font-weight: 700;\r\n        }\r\n        #confirmUnsyncButton {" +
                        "\r\n            width: 73px;\r\n        }\r\n        #keepButton {\r\n         " +
                        "   width: 90px;\r\n        }\r\n    </style>\r\n\r\n    <script type=\"text/javascri" +
                        "pt\">\r\n        $(document).ready(function () {\r\n            $(\'.ui-button #di" +
                        "alogOK\').hide();\r\n            $(\'.ui-dialog #dialogOK > span\').text(\"Delete D" +
                        "ata\");\r\n            $(\'.ui-dialog #dialogOK\').hide();\r\n            $(\'.ui-d" +
                        "ialog #dialogOK\').after(\'<a id=\"confirmUnsyncButton\" class=\"ui-button ui-widge" +
                        "t ui-state-default ui-corner-all ui-button-text-only customDialogButton\"><span " +
                        "class=\"ui-button-text\">Confirm</span></a>\');\r\n        });\r\n\r\n        $(doc" +
                        "ument).off(\'click\', \'#confirmUnsyncButton\');\r\n        $(document).on(\'click\'" +
                        ", \'#confirmUnsyncButton\', function(e) {\r\n            e.preventDefault();\r\n" +
                        "            $(\'#confirmUnlinkText\').hide();\r\n            $(\'#keepDataText\')" +
                        ".show();\r\n            $(\'#confirmUnsyncButton\').remove();\r\n            $(\'.u" +
                        "i-dialog #dialogCancel\').remove();\r\n            $(\'.ui-dialog #dialogOK\').text" +
                        "(\"Delete Data\");\r\n            $(\'.ui-dialog #dialogOK\').show().after(\'<a id=" +
                        "\"keepButton\" class=\"ui-button ui-widget ui-state-default ui-corner-all ui-button" +
                        "-text-only customDialogButton\"><span class=\"ui-button-text\">Keep Data</span></a" +
                        ">\');\r\n        });\r\n\r\n        $(document).off(\'click\', \'#keepButton\');\r\n     " +
                        "   $(document).on(\'click\', \'#keepButton\', function (e) {\r\n            e.prevent" +
                        "Default();\r\n            $(\'#keepdata\').val(\'1\');\r\n            $(this).attr" +
                        "(\'disabled\', \'disabled\').addClass(\'ui-state-disabled\');\r\n            $(\'.ui-d" +
                        "ialog #dialogOK\').trigger(\'click\');\r\n            $(\'.ui-dialog #dialogOK\').attr" +
                        "(\'disabled\', \'disabled\').addClass(\'ui-state-disabled\');\r\n        });\r\n\r\n      " +
                        "  $(document).off(\'click\', \'.ui-dialog #dialogOK\');\r\n        $(document).on(" +
                        "\'click\', \'.ui-dialog #dialogOK\', function (e) {\r\n            $(this).attr(\'di" +
                        "sabled\', \'disabled\').addClass(\'ui-state-disabled\');\r\n            $(\'#keepButto" +
                        "n\').attr(\'disabled\', \'disabled\').addClass(\'ui-state-disabled\');\r\n        });\r\n    <" +
                        "/script>\r\n\r\n    ");
                
                // Controls[0] is the unlink form; returning here ends the page output after this
                // dialog.
                parameterContainer.Controls[0].RenderControl(__w);
                
            __w.Write("\r\n");
            
                return;
            }
            
            // The retry dialog gets only a script that marks OK disabled once clicked and hides
            // the OK button inside .ui-button, followed by the retry form.
            if (Request["action"] == "confirmretryinitialpush" && !IsPostBack) {
                
            __w.Write("\r\n    \r\n    <script type=\"text/javascript\">\r\n        $(document).off(\'click" +
                        "\', \'.ui-dialog #dialogOK\');\r\n        $(document).on(\'click\', \'.ui-dialog #di" +
                        "alogOK\', function (e) {\r\n            $(this).attr(\'disabled\', \'disabled\').ad" +
                        "dClass(\'ui-state-disabled\');\r\n        });\r\n        $(\'.ui-button #dialogOK" +
                        "\').hide();\r\n    </script>\r\n\r\n    ");
                
                // Controls[1] is the retry form; returning ends the page output after it.
                parameterContainer.Controls[1].RenderControl(__w);
                
            __w.Write("\r\n");
            
                return;
            }
            
            // Prerequisite dialog. The firstrun request value switches between a wide in-page
            // layout and a narrower dialog layout all through this block, in both the CSS and the
            // script.
            if (!IsPostBack && Request["action"] == "checkprerequisites") {
                
            __w.Write("\r\n    <style type=\"text/css\">\r\n        #DialogLoader {\r\n            overflow" +
                        "-x: hidden;\r\n        }\r\n        .ui-dialog .customDialogButton {\r\n          " +
                        "  color: #ffffff;\r\n            background: #0571A6;\r\n            border: soli" +
                        "d 1px #045A8B;\r\n            color: #FFFFFF;\r\n            border-radius: 3px 3px" +
                        " 3px 3px;\r\n            font-size: 12px;\r\n            line-height: 1.35;\r\n      " +
                        "      font-weight: 700;\r\n        }\r\n        .ui-dialog .ui-dialog-buttonset {" +
                        "\r\n            float: left;\r\n            width: 500px;\r\n        }\r\n        ." +
                        "ui-dialog .ui-dialog-buttonset #dialogCancel {\r\n            margin-left: 15px;" +
                        "\r\n        }\r\n        .ui-dialog .ui-dialog-buttonset #nextButton {\r\n         " +
                        "   float: right;\r\n        }\r\n        .ui-dialog .ui-dialog-buttonset #dialog" +
                        "OK, .ui-dialog .ui-dialog-buttonset #dialogRetry {\r\n            float: right;" +
                        "\r\n        }\r\n        .ui-dialog .ui-dialog-buttonset #dialogRetry {\r\n        " +
                        "    margin-left: 15px;\r\n            background-color: rgb(245, 245, 245);\r\n  " +
                        "          color: #333333 !important;\r\n            border-color: #CCCCCC #CCCCC" +
                        "C #BBBBBB;\r\n        }\r\n        #CheckPrerequisitesForm {\r\n            width: ");
                
                // Form width is 760 pixels when firstrun is "1" and 460 otherwise; the chosen int
                // is HTML-encoded as its string form.
                __w.Write(System.Web.HttpUtility.HtmlEncode(Request["firstrun"] == "1" ? 760 : 460));
                
            __w.Write("px;\r\n        }\r\n        #prerequisitesTableDiv table a {\r\n            color" +
                        ": #ff0000;\r\n            text-decoration: underline;\r\n        }\r\n       " +
                        " ");
                
                // Only the first-run layout boxes the table into a fixed 370 pixel area that
                // scrolls vertically.
                if (Request["firstrun"] == "1") {
                    
            __w.Write("\r\n            #prerequisitesTableDiv {\r\n                height: 370px;\r\n        " +
                            "        overflow-x: hidden;\r\n                overflow-y: auto;\r\n         " +
                            "       border: solid 1px #ddd;\r\n                padding: 1px 5px;\r\n         " +
                            "       box-shadow: 2px 2px 8px #ccc;\r\n            }\r\n        ");
                    
                }
                
            __w.Write("\r\n        #prerequisitesTableDiv > table {\r\n            width: ");
            
            // Table width is 770 or 515 pixels, and the first column below is 700 or 400, by the
            // same firstrun test as the form width.
            __w.Write(System.Web.HttpUtility.HtmlEncode(Request["firstrun"] == "1" ? 770 : 515));
            
            __w.Write("px;\r\n        }\r\n        #prerequisitesTableDiv > table tr td:first-child {\r\n " +
                        "           padding: 10px 20px;\r\n            width: ");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(Request["firstrun"] == "1" ? 700 : 400));
            
            __w.Write("px;\r\n        }\r\n        #prerequisitesTableDiv tr:not(.ne) {\r\n            backg" +
                        "round-color: #ffffff;\r\n        }\r\n    </style>\r\n\r\n    <script type=\"text/ja" +
                        "vascript\">\r\n        var checkPrerequisiteResultsTimeout;\r\n        $(document" +
                        ").ready(function () {\r\n            ");
                
                // On load the script either waits for a server choice or starts the checks at
                // once, using the same test that hid the prerequisite pane in
                // __RenderCheckPrerequisitesForm; the two must agree, or checks would start while
                // their pane is hidden. The waiting path adds a disabled scanserverSelectButton, a
                // link under the select on first run or a Next button in place of the dialog OK
                // otherwise.
                if (Request["changeserver"] == "1" || ViewModel.ScanServers.Count > 1) {
                    
                    if (Request["firstrun"] == "1") {
                        
            __w.Write("\r\n                    $(\'#scanServerSelect\').after(\'<br class=\"clear\"/><a id=\"sc" +
                            "anserverSelectButton\" class=\"btn\" disabled=\"disabled\">Use this server</span><" +
                            "/a>\');\r\n                ");
                        
                    } else {
                        
            __w.Write("\r\n                    $(\'.ui-dialog .ui-dialog-buttonset #dialogOK\').hide();\r\n    " +
                            "                $(\'.ui-dialog .ui-dialog-buttonset #dialogOK\').after(\'<a" +
                            " id=\"scanserverSelectButton\" class=\"ui-button ui-widget ui-state-default ui-co" +
                            "rner-all ui-button-text-only ui-state-disabled customDialogButton\" disabled=\"di" +
                            "sabled\"><span class=\"ui-button-text\">Next</span></a>\');\r\n                ");
                        
                    }
                    
                } else {
                    
            // Single-server case: the select already holds the preselected server, so the checks
            // can post its name straight away.
            __w.Write("\r\n                StartPrerequisiteChecks();\r\n            ");
            
                }
                
            // The select's change handler enables the server button only for a non-empty value.
            // The button copies the choice into #serverName, swaps the panes, hides itself and
            // starts the checks. StartPrerequisiteChecks runs retryPrerequisiteChecks, retitles
            // the dialog, shows OK in a disabled state until every check passes, inserts the Retry
            // control, and then schedules checkPrerequisiteResults after 5000 ms.
            __w.Write("\r\n        });\r\n\r\n        $(document).off(\'change\', \'#CheckPrerequisitesForm " +
                        "#scanServerSelect\');\r\n        $(document).on(\'change\', \'#CheckPrerequisitesFo" +
                        "rm #scanServerSelect\', function () {\r\n            if ($(this).val() === \'\') {" +
                        "\r\n                $(\'#scanserverSelectButton\').addClass(\'ui-state-disabled\');\r" +
                        "\n                $(\'#scanserverSelectButton\').attr(\'disabled\', \'disabled\');\r\n " +
                        "           }\r\n            else {\r\n                $(\'#scanserverSelectButto" +
                        "n\').removeClass(\'ui-state-disabled\');\r\n                $(\'#scanserverSelectB" +
                        "utton\').removeAttr(\'disabled\');\r\n            }\r\n        });\r\n\r\n        $(d" +
                        "ocument).off(\'click\', \'#scanserverSelectButton\');\r\n        $(document).on(\'cl" +
                        "ick\', \'#scanserverSelectButton\', function(e) {\r\n            e.preventDefault(" +
                        ");\r\n            if ($(\'#scanServerSelect\').val() !== \'\') {\r\n                $" +
                        "(\'#serverName\').val($(\'#scanServerSelect\').val());\r\n                $(\'#selec" +
                        "tSyncServerFormPart\').hide();\r\n                $(\'#showPrerequisitesFormPart\').sh" +
                        "ow();\r\n                $(this).hide();\r\n                StartPrerequisiteChecks(" +
                        ");\r\n            }\r\n        });\r\n\r\n        function StartPrerequisiteChecks() {" +
                        "\r\n            retryPrerequisiteChecks();\r\n\r\n            $(\'.ui-dialog-title\')." +
                        "text(\'Sync service prerequisite checks\');\r\n\r\n            $(\'.ui-dialog .ui-dial" +
                        "og-buttonset #dialogOK\').addClass(\'ui-state-disabled\');\r\n            $(\'.ui-dia" +
                        "log .ui-dialog-buttonset #dialogOK\').prop(\'disabled\', true);\r\n            $(\'.u" +
                        "i-dialog .ui-dialog-buttonset #dialogOK\').show();\r\n\r\n            ");
                
                // First run places Retry and Add proxy settings as links after the table; the
                // dialog layout adds only a Retry button next to OK.
                if (Request["firstrun"] == "1") {
                    
            __w.Write("\r\n                var retryAndProxyButton = \'<div style=\"margin: 15px 0px 0px 335px;" +
                            "\"><a href=\"#\" class=\"btn\" id=\"dialogRetry\" style=\"display: none;\">Retry</a" +
                            "><a href=\"#\" class=\"btn\" id=\"addProxySettings\" style=\"display: none; width: 11" +
                            "5px; margin-left: 15px;\">Add proxy settings</a></div>\';\r\n                $(" +
                            "\'#prerequisitesTableDiv\').after(retryAndProxyButton);\r\n            ");
                    
                } else {
                    
            __w.Write("\r\n                var retryButton = $(\'<button type=\"button\" id=\"dialogRetry\" cla" +
                            "ss=\"ui-button ui-widget ui-state-default ui-corner-all ui-button-text-only\" role=" +
                            "\"button\" aria-disabled=\"false\" style=\"display: none;\">Retry</button>\');\r\n     " +
                            "           $(\'.ui-dialog .ui-dialog-buttonset #dialogOK\').after(retryButton);" +
                            "\r\n            ");
                    
                }
                
            // checkPrerequisiteResults reads the selected server name once at call time and passes
            // it to every setter it schedules, so results that arrive after the user has switched
            // to another server are dropped by the name comparison in those setters.
            __w.Write("\r\n            \r\n\r\n            checkPrerequisiteResultsTimeout = setTimeout(f" +
                        "unction () { checkPrerequisiteResults(); }, 5000);\r\n        }\r\n\r\n        funct" +
                        "ion checkPrerequisiteResults() {\r\n            var currentServerName = $(\'#Check" +
                        "PrerequisitesForm #scanServerSelect\').val();\r\n            $.post(\'");
                
                __w.Write(LS.General.PathPrefix());
                
            __w.Write("configuration/");
            
            // The folder and page names are written as fixed HTML-encoded text; with the path
            // prefix before them, the post goes back to this same page with another action value.
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("Actions.aspx?action=checkprerequisiteresults\', { servername: $(\'#CheckPrerequisites" +
                        "Form #scanServerSelect\').val(), firstrun: \'");
            
            // Each non-empty ReturnValues field is copied into the form element with the matching
            // id; LicenseError and DatabaseErrorMessage are inserted as HTML, the others as plain
            // text.
            __w.Write(System.Web.HttpUtility.HtmlEncode(Request["firstrun"]));
            
            // Each AddedRows entry holds the prerequisite Number at index 0 and a status at index
            // 1: '-1' is skipped and counted nowhere, '0' is success, '2' is a dependency failure,
            // anything else a failure; an entry without a matching row counts as success. Each
            // drawn result fires 800 ms after the previous one, and finishPrerequisiteChecks is
            // scheduled at the last delay. Example: statuses '0', '1', '-1' draw at 800 and 1600
            // ms, give success 1 and failure 1 against length 3, so polling resumes.
            __w.Write("\' }, function (data) {\r\n                data = JSON.parse(data);\r\n               " +
                        " if (!data.Error) {\r\n                    $(\'#CheckPrerequisitesForm .ServerNa" +
                        "me\').text($(\'#CheckPrerequisitesForm #scanServerSelect\').val());\r\n               " +
                        "     if (data.ReturnValues.LicenseError !== undefined && data.ReturnValues.Licen" +
                        "seError !== \'\') $(\'#CheckPrerequisitesForm #LicenseError\').html(data.ReturnValu" +
                        "es.LicenseError);\r\n                    if (data.ReturnValues.MinVersion !== und" +
                        "efined && data.ReturnValues.MinVersion !== \'\') $(\'#CheckPrerequisitesForm #MinVers" +
                        "ion\').text(data.ReturnValues.MinVersion);\r\n                    if (data.ReturnV" +
                        "alues.ServerVersion !== undefined && data.ReturnValues.ServerVersion !== \'\') $(\'#" +
                        "CheckPrerequisitesForm #ServerVersion\').text(data.ReturnValues.ServerVersion);\r\n " +
                        "                   if (data.ReturnValues.AvailableSpace !== undefined && data.Ret" +
                        "urnValues.AvailableSpace !== \'\')  $(\'#CheckPrerequisitesForm #AvailableSpace\').te" +
                        "xt(data.ReturnValues.AvailableSpace);\r\n                    if (data.ReturnValues" +
                        ".RequiredSpace !== undefined && data.ReturnValues.RequiredSpace !== \'\') $(\'#CheckP" +
                        "rerequisitesForm #RequiredSpace\').text(data.ReturnValues.RequiredSpace);\r\n       " +
                        "             if (data.ReturnValues.DatabaseErrorMessage !== undefined && data.Retu" +
                        "rnValues.DatabaseErrorMessage !== \'\') $(\'#CheckPrerequisitesForm #DatabaseErrorMe" +
                        "ssage\').html(data.ReturnValues.DatabaseErrorMessage);\r\n\r\n                    var " +
                        "success = 0;\r\n                    var failure = 0;\r\n                    var start" +
                        "Timeout = 0;\r\n                    for (var i = 0; i < data.AddedRows.length; i++)" +
                        " {\r\n                        if (data.AddedRows[i][1] !== \'-1\') {\r\n               " +
                        "             var tableRow = $(\'#CheckPrerequisitesForm table tr#prerequisite\' + " +
                        "data.AddedRows[i][0]);\r\n                            if (tableRow.length > 0) {" +
                        "\r\n                                startTimeout += 800;\r\n                      " +
                        "          if (data.AddedRows[i][1] === \'0\') {\r\n                                  " +
                        "  setTimeout(setSuccess, startTimeout, tableRow, currentServerName);\r\n             " +
                        "                       success++;\r\n                                }\r\n         " +
                        "                       else if (data.AddedRows[i][1] === \'2\') {\r\n                 " +
                        "                   setTimeout(setDependencyFailure, startTimeout, tableRow, cur" +
                        "rentServerName);\r\n                                    failure++;\r\n              " +
                        "                  }\r\n                                else {\r\n                     " +
                        "               setTimeout(setFailure, startTimeout, tableRow, currentServerName)" +
                        ";\r\n                                    failure++;\r\n                               " +
                        " }\r\n                            }\r\n                            else {\r\n       " +
                        "                         success++;\r\n                            }\r\n              " +
                        "          }\r\n                    }\r\n\r\n                    checkPrerequisiteRes" +
                        "ultsTimeout = setTimeout(finishPrerequisiteChecks, startTimeout, success, failur" +
                        "e, data.AddedRows.length, currentServerName);\r\n                }\r\n            });" +
                        "\r\n        }\r\n\r\n        $(document).off(\'click\', \'#dialogRetry\');\r\n        $(" +
                        "document).on(\'click\', \'#dialogRetry\', function (e) {\r\n            e.preventDef" +
                        "ault();\r\n            retryPrerequisiteChecks();\r\n        });\r\n\r\n        functio" +
                        "n retryPrerequisiteChecks() {\r\n            clearTimeout(checkPrerequisiteResults" +
                        "Timeout);\r\n            var prerequisitesTable = $(\'#CheckPrerequisitesForm table" +
                        "\');\r\n            prerequisitesTable.find(\'.prerequisiteFailure\').hide();\r\n           " +
                        " prerequisitesTable.find(\'.prerequisiteSuccess\').hide();\r\n            prerequisi" +
                        "tesTable.find(\'.prerequisiteVerifying\').show();\r\n            $(\'#CheckPrerequisi" +
                        "tesForm #prerequisiteError\').hide();\r\n            $(\'#dialogRetry\').hide();\r\n   " +
                        "         $(\'#addProxySettings\').hide();\r\n            $(\'#CheckPrerequisitesForm" +
                        " #prerequisiteInfo\').show();\r\n            $.post(\'");
                
                // retryPrerequisiteChecks cancels any pending result poll, resets every row to the
                // spinner, hides the error text, Retry and proxy controls, shows the info text,
                // then posts action=retryprerequisitechecks. On success it polls for results after
                // 1000 ms; on error it shows the message in an alert and schedules no poll.
                __w.Write(LS.General.PathPrefix());
                
            __w.Write("configuration/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("Actions.aspx?action=retryprerequisitechecks\', { servername: $(\'#CheckPrerequisitesF" +
                        "orm #scanServerSelect\').val(), switchingsyncer: \'");
            
            // The changeserver request value is forwarded to the retry request under the name
            // switchingsyncer.
            __w.Write(System.Web.HttpUtility.UrlEncode(Request["changeserver"]));
            
            __w.Write("\', firstrun: \'");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(Request["firstrun"]));
            
            // setSuccess, setFailure and setDependencyFailure act only while the server name they
            // were scheduled with still matches the select. The two failure setters also open the
            // detail row that follows the main row and show the matching description in it, hiding
            // the other one, so a row switched from one failure kind to the other never shows both
            // texts.
            __w.Write("\' }, function (data) {\r\n                if (data.Error) {\r\n                    " +
                        "CustomAlert(data.Emsg, \'Error\', \'error\');\r\n                }\r\n                e" +
                        "lse {\r\n                    checkPrerequisiteResultsTimeout = setTimeout(functio" +
                        "n () { checkPrerequisiteResults(); }, 1000);\r\n                }\r\n            })" +
                        ";\r\n        }\r\n\r\n        function setSuccess(tableRow, serverName) {\r\n            i" +
                        "f (serverName === $(\'#CheckPrerequisitesForm #scanServerSelect\').val()) {\r\n     " +
                        "           tableRow.find(\'.prerequisiteSuccess\').show();\r\n                table" +
                        "Row.find(\'.prerequisiteFailure\').hide();\r\n                tableRow.find(\'.prerequi" +
                        "siteVerifying\').hide();\r\n            }\r\n        }\r\n\r\n        function setFailur" +
                        "e(tableRow, serverName) {\r\n            if (serverName === $(\'#CheckPrerequisitesF" +
                        "orm #scanServerSelect\').val()) {\r\n                tableRow.find(\'.prerequisiteSucce" +
                        "ss\').hide();\r\n                tableRow.find(\'.prerequisiteFailure\').show();\r\n " +
                        "               tableRow.find(\'.prerequisiteVerifying\').hide();\r\n                " +
                        "tableRow.next().find(\'.dependencyFailureDescription\').hide();\r\n                ta" +
                        "bleRow.next().find(\'.prerequisiteFailureDescription\').show();\r\n                t" +
                        "ableRow.next().show();\r\n            }\r\n        }\r\n\r\n        function setDependenc" +
                        "yFailure(tableRow, serverName) {\r\n            if (serverName === $(\'#CheckPrerequi" +
                        "sitesForm #scanServerSelect\').val()) {\r\n                tableRow.find(\'.prerequis" +
                        "iteSuccess\').hide();\r\n                tableRow.find(\'.prerequisiteFailure\').hide();\r" +
                        "\n                tableRow.find(\'.prerequisiteVerifying\').hide();\r\n                " +
                        "tableRow.next().find(\'.prerequisiteFailureDescription\').hide();\r\n               " +
                        " tableRow.next().find(\'.dependencyFailureDescription\').show();\r\n                " +
                        "tableRow.next().show();\r\n            }\r\n        }\r\n\r\n        function finishPrereq" +
                        "uisiteChecks(success, failure, length, serverName) {\r\n            if (serverName" +
                        " === $(\'#CheckPrerequisitesForm #scanServerSelect\').val()) {\r\n                if (s" +
                        "uccess === length) {\r\n                    $(\'#CheckPrerequisitesForm #prerequis" +
                        "iteError\').hide();\r\n                    $(\'#CheckPrerequisitesForm #prerequisit" +
                        "eSuccess\').show();\r\n                    ");
                
                    // When every entry succeeded, finishPrerequisiteChecks shows the success text
                    // and unlocks the next step, the first-run Next button by setting isok to 1,
                    // otherwise the dialog OK button. When all entries are settled but some
                    // failed, it shows the error and Retry. When some are still outstanding, it
                    // polls again after 5000 ms.
                    if (Request["firstrun"] == "1") {
                        
            __w.Write("\r\n                        $(\'#nextBtn\').attr(\'isok\', \'1\').removeAttr(\'disabled\'" +
                            ");\r\n                    ");
                        
                    } else {
                        
            __w.Write("\r\n                        $(\'.ui-dialog .ui-dialog-buttonset #dialogOK\').removeClas" +
                            "s(\'ui-state-disabled\');\r\n                        $(\'.ui-dialog .ui-dialog-" +
                            "buttonset #dialogOK\').prop(\'disabled\', false);\r\n                    ");
                        
                    }
                    
            __w.Write("\r\n                    $(\'#CheckPrerequisitesForm #prerequisiteInfo\').hide();\r\n      " +
                        "          }\r\n                else if (failure + success === length) {\r\n      " +
                        "              $(\'#CheckPrerequisitesForm #prerequisiteSuccess\').hide();\r\n      " +
                        "              $(\'#CheckPrerequisitesForm #prerequisiteError\').show();\r\n         " +
                        "           $(\'#dialogRetry\').show();\r\n                    if ($(\'#prerequisite");
            
                // Add proxy settings is offered only when the ScanningServerInternetAccess or
                // WebsiteInternetAccess row shows its failure icon; the button group's margin then
                // moves from 335 to 260 pixels to fit the extra link.
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Enums.Cloud.ItAssetDataPlatformPrerequisite.ScanningServerInternetAccess.Number));
                
            __w.Write("\').find(\'.prerequisiteFailure\').css(\'display\') !== \'none\' ||\r\n                " +
                        "        $(\'#prerequisite");
            
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Enums.Cloud.ItAssetDataPlatformPrerequisite.WebsiteInternetAccess.Number));
                
            __w.Write("\').find(\'.prerequisiteFailure\').css(\'display\') !== \'none\') {\r\n                  " +
                        "      $(\'#addProxySettings\').show();\r\n                        $(\'#addProxySet" +
                        "tings\').parent().css(\'margin-left\', \'260px\');\r\n                    }\r\n           " +
                        "         else {\r\n                        $(\'#addProxySettings\').parent().css(" +
                        "\'margin-left\', \'335px\');\r\n                    }\r\n                    $(\'#Ch" +
                        "eckPrerequisitesForm #prerequisiteInfo\').hide();\r\n                }\r\n            " +
                        "    else {\r\n                    setTimeout(function () { checkPrerequisiteResult" +
                        "s(); }, 5000);\r\n                }\r\n            }\r\n        }\r\n    </script>\r\n\r\n " +
                        "   ");
                
                // Controls[2] is the prerequisite form; returning ends the page output after it.
                parameterContainer.Controls[2].RenderControl(__w);
                
            __w.Write("\r\n");
            
                return;
            }
            
            // Link dialog; it needs no return because it is the last action checked.
            if (Request["action"] == "addcloudconfiguration" && !IsPostBack) {
                
                // The cached item is cast to LS.License and its members are read at once, so the
                // cache has to hold a License here; an item of another type makes the cast throw
                // InvalidCastException.
                LS.License lic = (LS.License)LS.Controllers.CacheController.GetFromCache(LS.Enums.CacheItem.License);

                var instRef = "pid=" + lic.OrderReference + "&email=" + lic.Orderedby + "&licensetype=" + lic.Edition + "&assetlimit=" + lic.Assets.ToString() + "&assetcount=" + LS.User.Current().SessionObjects["assetcount"];

                var base64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(instRef));

            __w.Write("\r\n\r\n    <style type=\"text/css\">\r\n        .ui-dialog .customDialogButton {\r\n  " +
                        "          color: #ffffff;\r\n            background: #0571A6;\r\n            bor" +
                        "der: solid 1px #045A8B;\r\n            color: #FFFFFF;\r\n            border-radius" +
                        ": 3px 3px 3px 3px;\r\n            font-size: 12px;\r\n            line-height: 1.35;" +
                        "\r\n            font-weight: 700;\r\n        }\r\n        #addCloudConfigurationDat" +
                        "a table tr td:first-child {\r\n            width: 80px;\r\n        }\r\n        #addC" +
                        "loudConfigurationData table input, #addCloudConfigurationData table select {\r\n   " +
                        "         width: 250px;\r\n        }\r\n        #duplicateInstallationTable tbody " +
                        "tr:nth-child(2n){\r\n            background: #f0f0f0 none repeat scroll 0 0;\r\n   " +
                        "     }\r\n        #duplicateInstallationTableContainer {\r\n            overflow-" +
                        "x: hidden;\r\n            overflow-y: auto;\r\n            height: 110px;\r\n       " +
                        " }\r\n        .duplicateCell {\r\n            width: 62px;\r\n            overflow:" +
                        " hidden;\r\n            white-space: nowrap;\r\n            text-overflow: ellipsi" +
                        "s;\r\n        }\r\n        #checkboxCheckedMessage {\r\n            color: #ff0000;\r" +
                        "\n            text-align: right;\r\n            display: block;\r\n            mar" +
                        "gin-top: 10px;\r\n        }\r\n\r\n    </style>\r\n    <script type=\"text/javascript\"" +
                        ">\r\n        var getLoginVerificationTimeout;\r\n\r\n        $(document).ready(funct" +
                        "ion () {\r\n            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').hide();\r\n  " +
                        "          ");
                
                // Only when the view model carries no error does the page open the activate page
                // for the user code in a new window and start polling after 5000 ms; with an
                // error, the error block written by the form is all that shows until the user asks
                // for a new code.
                if (string.IsNullOrEmpty(ViewModel.Error)) {
                    
            __w.Write("\r\n                window.open(\'");
            
                    __w.Write(ViewModel.LoginEndPoint);
                    
            __w.Write("/activate?user_code=");
            
                    __w.Write(System.Web.HttpUtility.HtmlEncode(ViewModel.UserCode));
                    
            __w.Write("\', \'_blank\');\r\n                getLoginVerificationTimeout = setTimeout(funct" +
                        "ion () { getLoginVerification(); }, 5000);\r\n            ");
                    
                }
                
            // Show or hide password swaps the input named by the link's rel between password and
            // text types by inserting a new input after it, removing the old one and restoring the
            // typed value, then relabels the link. An input of any other type, or none, raises an
            // error alert instead.
            __w.Write("\r\n        });\r\n\r\n        //Show Hide password\r\n        $(document).off(\'click\'" +
                        ", \'#addCloudConfigurationForm #toggleCloudPassword\');\r\n        $(document).on" +
                        "(\'click\', \'#addCloudConfigurationForm #toggleCloudPassword\', function (event) {" +
                        "\r\n            event.preventDefault();\r\n            if ($(\'#\' + event.target.re" +
                        "l).attr(\'type\') === \'password\') {\r\n                var text = $(\'#\' + event.t" +
                        "arget.rel).val();\r\n                $(\"#\" + event.target.rel).after(\'<input typ" +
                        "e=\"text\" id=\"\' + event.target.rel + \'\" value=\"\" name=\"\' + event.target.rel +" +
                        " \'\"/>\');\r\n                $(\'#\' + event.target.rel).remove();\r\n               " +
                        " $(\'#\' + event.target.rel).val(text);\r\n                $(\'#\' + event.target.id)" +
                        ".html(\'Hide Password\');\r\n            }\r\n            else if ($(\'#\' + event.ta" +
                        "rget.rel).attr(\'type\') === \'text\') {\r\n                var text = $(\'#\' + event" +
                        ".target.rel).val();\r\n                $(\'#\' + event.target.rel).after(\'<input ty" +
                        "pe=\"password\" id=\"\' + event.target.rel + \'\" value=\"\" name=\"\' + event.target.r" +
                        "el + \'\" autocomplete=\"off\"/>\');\r\n                $(\'#\' + event.target.rel).re" +
                        "move();\r\n                $(\'#\' + event.target.rel).val(text);\r\n               " +
                        " $(\'#\' + event.target.id).html(\"Show Password\");\r\n            }\r\n            e" +
                        "lse {\r\n                CustomAlert(\"error showing/hiding password\", \"Error\", " +
                        "\"error\");\r\n            }\r\n        });\r\n\r\n        $(document).off(\'click\', \'." +
                        "ui-dialog .ui-dialog-buttonset #loginButton, #addCloudConfigurationForm #refreshS" +
                        "iteList\');\r\n        $(document).on(\'click\', \'.ui-dialog .ui-dialog-buttonset #l" +
                        "oginButton, #addCloudConfigurationForm #refreshSiteList\', function (e) {\r\n        " +
                        "    e.preventDefault();\r\n            enableDisableOkButton();\r\n            $.p" +
                        "ost(\'");
                
                // The login button and the site refresh icon share one handler: it updates the OK
                // state, posts action=getsites to this page and hands the returned sites to
                // applySitesFound, or shows the server's error message.
                __w.Write(LS.General.PathPrefix());
                
            __w.Write("configuration/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("Actions.aspx?action=getsites\', function (data) {\r\n                data = JSON.parse(d" +
                        "ata);\r\n                if (data.Error) {\r\n                    CustomAlert(data.Em" +
                        "sg, \'Error\', \'error\');\r\n                }\r\n                else {\r\n                 " +
                        "   applySitesFound(data.ReturnValues.Sites);\r\n                }\r\n            })" +
                        ";\r\n\r\n        });\r\n\r\n        $(document).off(\'click\', \'#openNewCloudLoginTab\');\r" +
                        "\n        $(document).on(\'click\', \'#openNewCloudLoginTab\', function (e) {\r\n      " +
                        "      e.preventDefault();\r\n            $(this).hide();\r\n            $(\'#openNew" +
                        "CloudLoginTabFake\').show();\r\n            $.post(\'");
                
                // Retry login swaps in the disabled look-alike, posts action=getverification for a
                // new user code, rewrites the code text and link, reopens the activate window and
                // restarts polling. The old poll timer is cleared before the new one is set, so a
                // single poll chain keeps running, and the working link returns whatever the
                // result.
                __w.Write(LS.General.PathPrefix());
                
            __w.Write("configuration/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("Actions.aspx?action=getverification\', function (data) {\r\n                data = J" +
                        "SON.parse(data);\r\n                if (data.Error) {\r\n                    setL" +
                        "oginVerificationError(data.Emsg);\r\n                }\r\n                else {\r\n  " +
                        "                  $(\'#cloudUserCode\').text(data.ReturnValues.UserCode);\r\n       " +
                        "             $(\'#cloudUserCodeLink\').attr(\'href\', \'");
                
                // The link and the reopened window are both built from the new user code in the
                // response, so the code written at page load is replaced everywhere it appears.
                __w.Write(ViewModel.LoginEndPoint);
                
            __w.Write("/activate?user_code=\' + data.ReturnValues.UserCode);\r\n                    setLoginV" +
                        "erificationContinue();\r\n                    window.open(\'");
            
                __w.Write(ViewModel.LoginEndPoint);
                
            __w.Write("/activate?user_code=\' + data.ReturnValues.UserCode, \'_blank\');\r\n                  " +
                        "  clearTimeout(getLoginVerificationTimeout);\r\n                    getLoginVerifi" +
                        "cationTimeout = setTimeout(function () { getLoginVerification(); }, 5000);\r\n    " +
                        "            }\r\n\r\n                $(\'#openNewCloudLoginTab\').show();\r\n            " +
                        "    $(\'#openNewCloudLoginTabFake\').hide();\r\n            });\r\n        });\r\n\r\n    " +
                        "    $(document).off(\'click\', \'#openNewCloudLoginTabFake\');\r\n        $(documen" +
                        "t).on(\'click\', \'#openNewCloudLoginTabFake\', function (e) { e.preventDefault() });" +
                        "\r\n\r\n        function getLoginVerification() {\r\n            clearTimeout(getLog" +
                        "inVerificationTimeout);\r\n            $.post(\'");
                
                // getLoginVerification clears its own timer and posts action=getloginverification.
                // On error it shows a non-empty message but keeps polling every 5000 ms, so an
                // error with an empty message means still waiting. On success it stops polling,
                // hides the wait pane, shows the site fields, enables OK, fills the sites and
                // resets the Next button's isok mark.
                __w.Write(LS.General.PathPrefix());
                
            __w.Write("configuration/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            // applySitesFound rebuilds the select: a placeholder only for two or more sites, the
            // first site preselected when there is exactly one, and a red No Valid Sites Available
            // entry plus refresh and create links when there are none. Site names pass through
            // escapeDuplicateValue before insertion. Example: a single site leaves that site
            // selected, so OK enables as soon as the name field is filled.
            __w.Write("Actions.aspx?action=getloginverification\', function (data) {\r\n                dat" +
                        "a = JSON.parse(data);\r\n                if (data.Error) {\r\n                    i" +
                        "f (data.Emsg !== \'\') {\r\n                        setLoginVerificationError(data.Em" +
                        "sg);\r\n                    }\r\n                    getLoginVerificationTimeout = " +
                        "setTimeout(function () { getLoginVerification(); }, 5000);\r\n                }\r" +
                        "\n                else {\r\n                    setLoginVerificationContinue();\r\n  " +
                        "                  $(\'#waitForLoginPane\').hide();\r\n                    \r\n   " +
                        "                 //$(\'.ui-dialog .ui-dialog-buttonset .dialogCancel\').before(\'<" +
                        "a id=\"nextToDuplicateDataWarning\" class=\"ui-button ui-widget ui-state-default ui-co" +
                        "rner-all ui-button-text-only customDialogButton\"><span class=\"ui-button-text\">Nex" +
                        "t</span></a>\');\r\n                    $(\'.loginSucceededField\').show();\r\n      " +
                        "              \r\n                    $(\'.ui-dialog .ui-dialog-buttonset .dialogO" +
                        "K\').show();\r\n                    $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\')." +
                        "prop(\'disabled\', false);\r\n                    applySitesFound(data.ReturnValues." +
                        "Sites);\r\n                    $(\'#nextBtn\').removeAttr(\'disabled\').removeAttr(\'i" +
                        "sok\');\r\n                }\r\n            });\r\n        }\r\n\r\n        function setLogi" +
                        "nVerificationError(verificationError) {\r\n            $(\'#cloudUserCodeError\').te" +
                        "xt(verificationError);\r\n            $(\'#cloudUserCodeErrorDiv\').show();\r\n       " +
                        "     $(\'#cloudUserCodeSpinner\').hide();\r\n            $(\'#cloudUserCodeDiv\').hide" +
                        "();\r\n        }\r\n\r\n        function setLoginVerificationContinue() {\r\n            $" +
                        "(\'#cloudUserCodeDiv\').show();\r\n            $(\'#cloudUserCodeSpinner\').show();\r\n" +
                        "            $(\'#cloudUserCodeErrorDiv\').hide();\r\n        }\r\n\r\n        function ap" +
                        "plySitesFound(sites) {\r\n            var sitesList = $(\'#addCloudConfigurationFor" +
                        "m #sites\');\r\n            sitesList.find(\'option\').remove();\r\n            if " +
                        "(sites.length > 1) {\r\n                sitesList.append(\'<option value=\"\">None s" +
                        "elected...</option>\');\r\n            }\r\n            $.each(sites, function(index," +
                        " value) {\r\n                sitesList.append(\'<option name=\"\' + escapeDuplicateValue(value.Name) + \'\" v" +
                        "alue=\"\' + value.Id + \'\">\' + escapeDuplicateValue(value.Name) + \'</option>\');\r\n            });\r\n  " +
                        "          if (sites.length === 1) {\r\n                $(\'#addCloudConfigurationF" +
                        "orm #sites option:first-child\').attr(\'selected\', \'selected\');\r\n            }\r" +
                        "\n\r\n            if (sites.length > 0) {\r\n                sitesList.css(\'color\', " +
                        "\'inherit\');\r\n                $(\'#refreshSiteList\').hide();\r\n                $(" +
                        "\'#createSiteLink\').hide();\r\n            }\r\n            else {\r\n                s" +
                        "itesList.css(\'color\', \'#ff0000\');\r\n                sitesList.append(\'<option v" +
                        "alue=\"\">No Valid Sites Available</option>\');\r\n                $(\'#refreshSiteLi" +
                        "st\').show();\r\n                $(\'#createSiteLink\').show();\r\n            }\r\n\r\n  " +
                        "          $(\'#firstrunCloudLoginMessage\').html(\'Please give a meaningful name a" +
                        "nd description to your installation.\');\r\n            $(\'#displayName\').val(\'");
                
                // The installation name defaults to the server's machine name, HTML-encoded into
                // the script string.
                __w.Write(System.Web.HttpUtility.HtmlEncode(System.Environment.MachineName));
                
            __w.Write("\');\r\n            $(\'#description\').val(\'");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode(System.Environment.MachineName));
            
            // The description defaults to the machine name followed by sync server. Clicking OK
            // marks OK disabled and gives Cancel a disabled look. enableDisableOkButton enables
            // both the duplicate-warning Next button and OK only when the trimmed name and the
            // site value are both non-empty. Example: a name of only spaces with a site chosen
            // keeps both disabled.
            __w.Write(" sync server\');\r\n\r\n            enableDisableOkButton();\r\n        }\r\n\r\n        $(doc" +
                        "ument).off(\'click\', \'.ui-dialog .ui-dialog-buttonset #nextToAutoUpdateButton\');" +
                        "\r\n        $(document).on(\'click\', \'.ui-dialog .ui-dialog-buttonset #nextToAutoUp" +
                        "dateButton\', function() {\r\n            if (!$(this).hasClass(\'ui-state-disable" +
                        "d\')) {\r\n                nextToAutoUpdateButtonEvent();\r\n                getSelec" +
                        "tedDuplicateInstallationsToRemove();\r\n            }\r\n        });\r\n\r\n        $(" +
                        "document).off(\'click\', \'.ui-dialog .ui-dialog-buttonset .dialogOK\');\r\n        " +
                        "$(document).on(\'click\', \'.ui-dialog .ui-dialog-buttonset .dialogOK\', function() " +
                        "{\r\n            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').addClass(\'ui-stat" +
                        "e-disabled\');\r\n            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').prop(" +
                        "\'disabled\', true);\r\n            $(\'.ui-dialog .ui-dialog-buttonset .dialogCance" +
                        "l\').addClass(\'ui-state-disabled\');\r\n            $(\'.ui-dialog .ui-dialog-button" +
                        "set .dialogCancel\').prop(\'disabled\', false);\r\n        });\r\n\r\n        function e" +
                        "nableDisableOkButton() {\r\n            if ($(\'#addCloudConfigurationForm #displa" +
                        "yName\').val().trim() !== \'\' && $(\'#addCloudConfigurationForm #sites\').val().tri" +
                        "m() !== \'\') {\r\n                enableOkButton();\r\n            }\r\n            else" +
                        " {\r\n                disableOkButton();\r\n            }\r\n        }\r\n\r\n        func" +
                        "tion enableOkButton() {\r\n            $(\'.ui-dialog .ui-dialog-buttonset #nextToD" +
                        "uplicateDataWarning\').removeClass(\'ui-state-disabled\');\r\n            $(\'.ui-dia" +
                        "log .ui-dialog-buttonset #nextToDuplicateDataWarning\').removeAttr(\'disabled\');\r\n" +
                        "\r\n            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').removeClass(\'ui-sta" +
                        "te-disabled\');\r\n            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').remov" +
                        "eAttr(\'disabled\');\r\n        }\r\n\r\n        function disableOkButton() {\r\n            " +
                        "$(\'.ui-dialog .ui-dialog-buttonset #nextToDuplicateDataWarning\').addClass(\'ui-sta" +
                        "te-disabled\');\r\n            $(\'.ui-dialog .ui-dialog-buttonset #nextToDuplicateD" +
                        "ataWarning\').attr(\'disabled\', \'disabled\');\r\n            $(\'.ui-dialog .ui-di" +
                        "alog-buttonset .dialogOK\').addClass(\'ui-state-disabled\');\r\n            $(\'.ui-d" +
                        "ialog .ui-dialog-buttonset .dialogOK\').attr(\'disabled\', \'disabled\');\r\n        }" +
                        "\r\n\r\n        function verifyIfTextfieldContainsScriptElement() {\r\n\r\n            " +
                        "if ((" +
                        "$(\"#addCloudConfigurationForm #displayName\").val().indexOf(\'<script>\'" +
                        ") >= 0 && $(\"#addCloudConfigurationForm #displayName\").val().indexOf(\'<\\/script>" +
                        "\') >= 0)\r\n                || (" +
                        "$(\"#addCloudConfigurationForm #description\").val().indexOf(\'" +
                        "<script>\') >= 0 && $(\"#addCloudConfigurationForm #description\").val().indexOf(" +
                        "\'<\\/script>\') >= 0)) {\r\n                CustomAlert(\"");
                
                // A field is rejected only when it contains both an opening and a closing script
                // tag; then this alert appears and OK is disabled, otherwise enableDisableOkButton
                // decides. The alert text is HTML-encoded before it is placed in the script.
                __w.Write(System.Web.HttpUtility.HtmlEncode("The use of a SCRIPT element is not allowed."));
                
            // A name change to an empty value disables OK directly; any other name, description or
            // site change, and each keyup in name or description, re-runs the script tag check.
            // Enter, key 13, in the password field clicks the login button only while it is
            // displayed. The duplicate-warning Next button ignores clicks while it has
            // ui-state-disabled.
            __w.Write("\");\r\n                disableOkButton();\r\n            } else {\r\n                en" +
                        "ableDisableOkButton();\r\n            }\r\n        }\r\n\r\n        $(document).off(\'c" +
                        "hange\', \'#addCloudConfigurationForm #displayName\');\r\n        $(document).on(\'" +
                        "change\', \'#addCloudConfigurationForm #displayName\', function () {\r\n            " +
                        "if ($(\'#addCloudConfigurationForm #displayName\').val().trim() !== \'\') {\r\n       " +
                        "         verifyIfTextfieldContainsScriptElement();   \r\n            }\r\n          " +
                        "  else\r\n            {\r\n                disableOkButton();\r\n            }\r\n   " +
                        "     });\r\n\r\n        $(document).off(\'change\', \'#addCloudConfigurationForm #des" +
                        "cription\');\r\n        $(document).on(\'change\', \'#addCloudConfigurationForm #desc" +
                        "ription\', function () {\r\n            verifyIfTextfieldContainsScriptElement();" +
                        "\r\n        });\r\n\r\n        $(document).off(\'change\', \'#addCloudConfigurationForm" +
                        " #sites\');\r\n        $(document).on(\'change\', \'#addCloudConfigurationForm #sites" +
                        "\', function () {\r\n            verifyIfTextfieldContainsScriptElement();\r\n       " +
                        " });\r\n\r\n        $(document).off(\'keyup\', \'#addCloudConfigurationForm #displayNam" +
                        "e\');\r\n        $(document).on(\'keyup\', \'#addCloudConfigurationForm #displayName\', " +
                        "function () {\r\n            verifyIfTextfieldContainsScriptElement();\r\n        " +
                        "});\r\n\r\n        $(document).off(\'keyup\', \'#addCloudConfigurationForm #descripti" +
                        "on\');\r\n        $(document).on(\'keyup\', \'#addCloudConfigurationForm #description" +
                        "\', function () {\r\n            verifyIfTextfieldContainsScriptElement();\r\n       " +
                        " });\r\n\r\n        $(document).off(\'keyup\', \'#addCloudConfigurationForm #password" +
                        "\');\r\n        $(document).on(\'keyup\', \'#addCloudConfigurationForm #password\', f" +
                        "unction (e) {\r\n            if (e.which == 13 && $(\'.ui-dialog .ui-dialog-button" +
                        "set #loginButton\').css(\'display\') !== \'none\') {\r\n                $(\'.ui-dialog" +
                        " .ui-dialog-buttonset #loginButton\').trigger(\'click\');\r\n            }\r\n        " +
                        "});\r\n\r\n        $(document).off(\'click\', \'.ui-dialog .ui-dialog-buttonset #next" +
                        "ToDuplicateDataWarning\');\r\n        $(document).on(\'click\', \'.ui-dialog .ui-dia" +
                        "log-buttonset #nextToDuplicateDataWarning\', function (e) {\r\n            if (!$(" +
                        "this).hasClass(\'ui-state-disabled\')) {\r\n                getDuplicateInstallations" +
                        "();\r\n            }\r\n        });\r\n\r\n        function getDuplicateInstallations() " +
                        "{\r\n            var siteId = $(\'#sites option:selected\').attr(\'value\');\r\n     " +
                        "       var siteName = $(\'#sites option:selected\').attr(\'name\');\r\n            va" +
                        "r duplicateCount = 0;\r\n            $.post(\'");
                
                // getDuplicateInstallations posts the selected site's id and name, each run
                // through encodeURIComponent, with action=getduplicateinstallations. With one or
                // more duplicates it fills the table, moves to the warning step with OK enabled
                // and picks singular or plural wording; with none it goes straight to the
                // auto-update step. Example: two duplicates give are installations, installations
                // and them.
                __w.Write(LS.General.PathPrefix());
                
            __w.Write("configuration/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            __w.Write("/");
            
            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            // getSelectedDuplicateInstallationsToRemove stores the checked boxes as comma-joined
            // name[stop]key entries in the hidden input; A/k1 and B/k2 give A[stop]k1,B[stop]k2.
            // applyDuplicateInstallationsFound inserts every row at the top, so [A, B] shows B
            // above A, and escapes the text cells. setCheckboxCheckedMessage shows the checked
            // count, or hides the message at zero.
            __w.Write("Actions.aspx?action=getduplicateinstallations\',\r\n" +
                        "                { siteId: encodeURIComponent(siteId), siteName: encodeURIComponent(siteName) },\r\n" +
                        "                function (data) {\r\n" +
                        "                    data = JSON.parse(data);\r\n" +
                        "                    if (data.Error) {\r\n" +
                        "                        if (data.Emsg !== \'\') {\r\n" +
                        "                            setDuplicateInstallationError(data.Emsg);\r\n" +
                        "                        }\r\n" +
                        "                    } else {\r\n" +
                        "                        var duplicateCount = data.ReturnValues.Duplicates.length;\r\n" +
                        "                        applyDuplicateInstallationsFound(data.ReturnValues.Duplicates);\r\n" +
                        "                        if (duplicateCount > 0) {\r\n" +
                        "                            $(\'#loginSucceededField\').hide();\r\n" +
                        "                            $(\'#addCloudConfigurationData\').hide();\r\n" +
                        "                            $(\'.ui-dialog .ui-dialog-buttonset #nextToDuplicateDataWarning\').hide();\r\n" +
                        "                            $(\'.ui-dialog .ui-dialog-titlebar .ui-dialog-title\').text(\'Similar installations in Cloud site\');\r\n" +
                        "                            $(\'#duplicateCloudDataWarning\').show();\r\n" +
                        "                            \r\n" +
                        "                            //$(\'.ui-dialog .ui-dialog-buttonset .dialogCancel\').before(\'<a id=\"nextToAutoUpdateButton\" class=\"ui-button ui-widget ui-state-default ui-corner-all ui-button-text-only customDialogButton\"><span class=\"ui-button-text\">Yes</span></a>\');\r\n" +
                        "                            $(\'.ui-dialog .ui-dialog-buttonset #nextToAutoUpdateButton\').hide();\r\n" +
                        "                            \r\n" +
                        "                           - $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').show(); // was .hide()\r\n" +
                        "                            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').prop(\'disabled\', false);\r\n" +
                        "                            if (duplicateCount > 1) {\r\n" +
                        "                                $(\'#installationOrInstallationsPresentSpan\').html(\"are installations \");\r\n" +
                        "                                $(\'#installationOrInstallationsSpan\').html(\"installations \");\r\n" +
                        "                                $(\'#itOrThemSpan\').html(\"them \");\r\n" +
                        "                            } else {\r\n" +
                        "                                $(\'#installationOrInstallationsPresentSpan\').html(\"is an installation \");\r\n" +
                        "                                $(\'#installationOrInstallationsSpan\').html(\"installation \");\r\n" +
                        "                                $(\'#itOrThemSpan\').html(\"it \");\r\n" +
                        "                            }\r\n" +
                        "                            $(\'.selectedSiteSpan\').text(siteName);\r\n" +
                        "                        } else {\r\n" +
                        "                            nextToAutoUpdateButtonEvent();\r\n" +
                        "                        }\r\n" +
                        "                    }\r\n" +
                        "                });\r\n" +
                        "        }\r\n" +
                        "\r\n" +
                        "        function getSelectedDuplicateInstallationsToRemove() {\r\n" +
                        "            var selected = new Array();\r\n" +
                        "            $(\'#duplicateInstallationTable input[type=\"checkbox\"]:checked\').each(function() {\r\n" +
                        "                var installationToDelete = $(this).attr(\'name\') + \'[stop]\' + $(this).attr(\'value\');\r\n" +
                        "                selected.push(installationToDelete);\r\n" +
                        "            });\r\n" +
                        "            $(\'input[name=selectedDuplicateSiteKeys]\').val(selected.toString());\r\n" +
                        "        }\r\n" +
                        "        function nextToAutoUpdateButtonEvent() {\r\n" +
                        "            $(\'#addCloudConfigurationData\').hide();\r\n" +
                        "            $(\'#duplicateCloudDataWarning\').hide();\r\n" +
                        "            $(\'#enableAutoUpdate\').show();\r\n" +
                        "            $(\'.ui-dialog .ui-dialog-buttonset #nextToAutoUpdateButton\').hide();\r\n" +
                        "            $(\'.ui-dialog .ui-dialog-buttonset #nextToDuplicateDataWarning\').hide();\r\n" +
                        "            $(\'.ui-dialog .ui-dialog-buttonset #nextToAutoUpdateButton\').hide();\r\n" +
                        "            $(\'.ui-dialog .ui-dialog-titlebar .ui-dialog-title\').text(\'Auto-update scan servers\');\r\n" +
                        "            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').show();\r\n" +
                        "            $(\'.ui-dialog .ui-dialog-buttonset .dialogOK\').prop(\'disabled\', false);\r\n" +
                        "        }\r\n" +
                        "        function setDuplicateInstallationError(verificationError) {\r\n" +
                        "            $(\'#cloudUserCodeError\').text(verificationError);\r\n" +
                        "            $(\'#cloudUserCodeErrorDiv\').show();\r\n" +
                        "            $(\'#cloudUserCodeSpinner\').hide();\r\n" +
                        "            $(\'#cloudUserCodeDiv\').hide();\r\n" +
                        "        }\r\n" +
                        "        function escapeDuplicateValue(text) {\r\n" +
                        "            return String(text).replace(/&/g, \'&amp;\').replace(/</g, \'&lt;\').replace(/>/g, \'&gt;\').replace(/\"/g, \'&quot;\').replace(/\'/g, \'&#39;\');\r\n" +
                        "        }\r\n" +
                        "        function applyDuplicateInstallationsFound(installations) {\r\n" +
                        "            var table = document.getElementById(\'duplicateInstallationTable\');\r\n" +
                        "            var tbody = table.getElementsByTagName(\'tbody\')[0];\r\n" +
                        "            $.each(installations, function(index, value) {\r\n" +
                        "                var row = tbody.insertRow(0);\r\n" +
                        "                var checkboxCell = row.insertCell(0);\r\n" +
                        "                var installationNameCell = row.insertCell(1);\r\n" +
                        "                var descriptionCell = row.insertCell(2);\r\n" +
                        "                var syncServerCell = row.insertCell(3);\r\n" +
                        "                var statusCell = row.insertCell(4);\r\n" +
                        "                var versionCell = row.insertCell(5);\r\n" +
                        "                var assetCountCell = row.insertCell(6);\r\n" +
                        "                var linkDateCell = row.insertCell(7);\r\n" +
                        "                checkboxCell.id = \'checkboxCell\';\r\n" +
                        "                checkboxCell.innerHTML = \'<input type=\"checkbox\" value=\"\' + escapeDuplicateValue(value.InstallKey) + \'\" name=\"\' + escapeDuplicateValue(value.InstallationName) + \'\"/>\';\r\n" +
                        "                installationNameCell.innerHTML = \'<div class=\"duplicateCell\">\' + escapeDuplicateValue(value.InstallationName) + \'</div>\';\r\n" +
                        "                installationNameCell.title = value.InstallationName;\r\n" +
                        "                descriptionCell.innerHTML = \'<div class=\"duplicateCell\">\' + escapeDuplicateValue(value.Description) + \'</div>\';\r\n" +
                        "                descriptionCell.title = value.Description;\r\n" +
                        "                syncServerCell.innerHTML = \'<div class=\"duplicateCell\">\' + escapeDuplicateValue(value.SyncServer.ServerName) + \'</div>\';\r\n" +
                        "                syncServerCell.title = value.SyncServer.ServerName;\r\n" +
                        "                statusCell.innerHTML = \'<div class=\"duplicateCell\">\' + value.Status + \'</div>\';\r\n" +
                        "                statusCell.title = value.Status;\r\n" +
                        "                versionCell.innerHTML = value.SyncServer.Version;\r\n" +
                        "                versionCell.title = value.SyncServer.Version;\r\n" +
                        "                assetCountCell.innerHTML = value.AssetCount;\r\n" +
                        "                assetCountCell.title = value.AssetCount;\r\n" +
                        "                linkDateCell.innerHTML = value.LinkDateInUserFormat;\r\n" +
                        "                linkDateCell.title = value.LinkDateInUserFormat;\r\n" +
                        "            });\r\n" +
                        "\r\n" +
                        "        }\r\n" +
                        "\r\n" +
                        "        function setCheckboxCheckedMessage() {\r\n" +
                        "            var checkboxes = $(\'#duplicateInstallationTable input[type=\"checkbox\"]:checked\');\r\n" +
                        "            if (checkboxes.length === 0) {\r\n" +
                        "                $(\'#checkboxCheckedMessage\').hide();\r\n" +
                        "            } else {\r\n" +
                        "                $(\'#checkboxCheckedCount\').text(checkboxes.length.toString());\r\n" +
                        "                $(\'#checkboxCheckedMessage\').show();\r\n" +
                        "            }\r\n" +
                        "        }\r\n" +
                        "\r\n" +
                        "        $(document).off(\'change\', \'#duplicateInstallationTable input[type=\"checkbox\"]\');\r\n" +
                        "        $(document).on(\'change\', \'#duplicateInstallationTable input[type=\"checkbox\"]\', function() {\r\n" +
                        "            var checkboxes = $(\'#duplicateInstallationTable input[type=\"checkbox\"]\');\r\n" +
                        "            for (var i = 0; i < checkboxes.length; i++) {\r\n" +
                        "                checkboxes[i].addEventListener(\'change\', setCheckboxCheckedMessage, false);\r\n" +
                        "            }\r\n" +
                        "        });\r\n" +
                        "    </script>\r\n" +
                        "    \r\n" +
                        "    ");
                
                // Controls[3] is the link form, written after its script.
                parameterContainer.Controls[3].RenderControl(__w);
                
            __w.Write("\r\n");
            
            }
            
        }
        
        /// <summary>
        /// Runs the base setup, builds the control tree, then attaches the shared dependency list
        /// that the first constructor stored. The tree has to exist before the page lifecycle reads
        /// Controls, and the dependencies come from the static field rather than being converted
        /// again.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.configuration_linkwithcloudsite_linkwithcloudsiteactions_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Returns the same fixed value for every instance; it does not depend on any page state.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return -1727302333;
        }
        
        /// <summary>
        /// Hands the request to the base Page processing, which runs the lifecycle that calls
        /// FrameworkInitialize and, during rendering, the render delegates above.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
