/*
 * Serves a JavaScript file that runs a multi-step first-run setup wizard in the browser, writing
 * one long script to the response on every request. The constructor records the page's file
 * dependency once in static fields. FrameworkInitialize then makes the response UTF-8
 * text/javascript, registers the render delegate and attaches that dependency. Server values are
 * placed between the literal script chunks: step numbers from LS.Models.FirstRunPages as switch
 * case labels, LS.General.PathPrefix() before each URL, and a feature toggle that picks which
 * inputs stay enabled. The script splits into a classic flow and a cloud-first flow on
 * window.classic, and keeps wizard state in DOM classes and attributes such as is-active, isok and
 * the #linkedToSite element.
 */
#pragma warning disable 1591

namespace ASP {
    
    
    /// <summary>
    ///FirstRun_js 的类
    ///</summary>
    public class js_firstrun_js_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// Shared by every instance. It stays false until the first constructor run builds the
        /// dependency list, and later instances skip that work.
        /// </summary>
        private static bool @__initialized;

        /// <summary>
        /// Holds the result of GetWrappedFileDependencies. FrameworkInitialize passes it to
        /// AddWrappedFileDependencies on each request, so the constructor must fill it first, which
        /// it does because construction always comes before FrameworkInitialize.
        /// </summary>
        private static object @__fileDependencies;

        /// <summary>
        ///FirstRun_js 构造函数
        ///</summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public js_firstrun_js_aspx() {
            string[] dependencies;
            // Set on every instance, unlike the static dependency data, because each page object
            // needs its own virtual path.
            this.AppRelativeVirtualPath = "~/js/FirstRun.js.aspx";
            // The single dependency is the page's own source path, so only that path is
            // registered.
            if ((global::ASP.js_firstrun_js_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/js/FirstRun.js.aspx";
                global::ASP.js_firstrun_js_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.js_firstrun_js_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Returns the request's profile typed as DefaultProfile. The cast throws if
        /// Context.Profile holds a different profile type.
        /// </summary>
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false turns off the automatic wiring of handlers such as Page_Load by method
        /// name, so none of those run for this page.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Returns the running application object typed as global_asax. The cast throws if the
        /// application instance is of another type.
        /// </summary>
        protected global::global_asax ApplicationInstance {
            get {
                return ((global::global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// Called from FrameworkInitialize. Sets text/javascript and UTF-8 so browsers run the
        /// output as a script. Turns off view state and event validation because the output is a
        /// script, not a form page. Then registers __Render__control1 as the render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.js_firstrun_js_aspx @__ctrl) {
            @__ctrl.ContentType = "text/javascript";
            @__ctrl.ResponseEncoding = "utf-8";
            @__ctrl.EnableViewState = false;
            @__ctrl.EnableEventValidation = false;
            // Runs InitializeCulture here, before the render delegate is registered and before any
            // rendering.
            this.InitializeCulture();
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            this.Response.CacheControl = "no-cache";
            this.Response.AddHeader("Pragma", "no-cache");
            this.Response.Expires = -1;
            // On document ready, a heartbeat runs every 50000 ms (50 seconds). Outside classic
            // mode, the first view is chosen here. Without advanced scanning and without a
            // prerequisites holder, it goes straight to GoToCloud. With advanced scanning and no
            // holder, it loads the IP range editor. Otherwise it loads the prerequisites check
            // into the holder and disables Next by setting isok to '0'.
            @__w.Write(@"

var isFirstRun = true;

$(document).ready(function () {

    setInterval(function () {
        heartbeat();
    }, 50000);

    if(window.classic !== '1') {
        if(window.advancedScanningConfig !== '1' && $('#cloudPrerequisitesHolder').length === 0) {
            GoToCloud();
        }
        else if(window.advancedScanningConfig === '1' && $('#cloudPrerequisitesHolder').length === 0) {
            $('#ipRangesDataContainer').load('");
            
            #line 18 "..\..\js\FirstRun.js.aspx"
            // LS.General.PathPrefix() is written as is, without encoding, directly in front of the
            // relative URL. Every later PathPrefix write is placed the same way.
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write(@"Firstrun/IpRangesData.aspx');
            $('#firstrunInterfaces').show();
        }
        else {
            $('#cloudPrerequisitesHolder').load('");
            
            #line 25 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("configuration/");
            
            #line 25 "..\..\js\FirstRun.js.aspx"
            // HtmlEncode leaves a literal with no special characters unchanged, so these writes
            // produce the path configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx.
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            @__w.Write("/");
            
            #line 25 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            // Clicks on a tile's checkbox, text box or label call stopPropagation, so the tile
            // handler does not toggle the checkbox a second time; a checkbox click only recolors
            // its tile. A click elsewhere on a tile toggles its checkbox, except in
            // #interfacesTiles while #cbScanIP is unchecked. In #credentialTiles, Select all is
            // checked only when the number of li.selected equals the number of li. Next dispatches
            // on window.classic, and the classic handler clears errors and acts only when isok is
            // not '0'.
            @__w.Write("Actions.aspx?action=checkprerequisites&firstrun=1');\r\n            $(\'#nextBtn" +
                    "\').attr(\'isok\', \'0\').attr(\'disabled\', \'disabled\');\r\n        }\r\n    }\r\n});\r\n\r\n$(document" +
                    ").on(\'click\', \'.firstrunTiles li input[type=\"checkbox\"]\', function (e) {\r\n    e." +
                    "stopPropagation();\r\n    colorFirstrunTile($(this).closest(\'li\'), $(this).prop(" +
                    "\'checked\'));\r\n});\r\n\r\n$(document).on(\'click\', \'.firstrunTiles li input[type=\"tex" +
                    "t\"]\', function (e) {\r\n    e.stopPropagation();\r\n});\r\n\r\n$(document).on(\'click\',\'.f" +
                    "irstrunTiles li label\', function (e) {\r\n    e.stopPropagation();\r\n});\r\n\r\n$(docume" +
                    "nt).on(\'click\', \'.firstrunTiles li\', function () {\r\n    if($(this).parent().attr(\'id" +
                    "\') != \'interfacesTiles\' ||  $(\'#cbScanIP\').prop(\'checked\')) {\r\n        var input" +
                    " = $(this).find(\'input[type=\"checkbox\"]\');\r\n        if (input.prop(\'checked\')) inp" +
                    "ut.prop(\'checked\', false);\r\n        else input.prop(\'checked\', true);\r\n        col" +
                    "orFirstrunTile($(this), input.prop(\'checked\'));\r\n        \r\n        if($(this).clos" +
                    "est(\'ul\').attr(\'id\') === \'credentialTiles\') {\r\n            if($(\'#credentialTiles l" +
                    "i.selected\').length !== $(\'#credentialTiles li\').length) {\r\n                $(\'#se" +
                    "lectAllCredentials\').prop(\'checked\', false);\r\n            }\r\n            else {\r\n " +
                    "               $(\'#selectAllCredentials\').prop(\'checked\', true);\r\n            }\r\n  " +
                    "      }\r\n    }\r\n});\r\n\r\nfunction colorFirstrunTile(tile, selected) {\r\n    if (sel" +
                    "ected) tile.addClass(\'selected\');\r\n    else tile.removeClass(\'selected\');\r\n}\r\n\r\n$" +
                    "(document).on(\'click\', \'#nextBtn\', function (e) {\r\n    e.preventDefault();\r\n\r\n    " +
                    "if(window.classic === \'1\') {\r\n        originalFirstrunNext();\r\n    }\r\n    else {" +
                    "\r\n        cloudFirstFirstrunNext();\r\n    }\r\n});\r\n\r\nfunction originalFirstrunNext" +
                    "() {\r\n    $(\'#firstrunValidation\').html(\'\');\r\n    $(\'.startipwizard\').removeClass(" +
                    "\'verror\');\r\n    $(\'.endipwizard\').removeClass(\'verror\');\r\n    $(\'.firstrunInputEr" +
                    "ror\').html(\'\');\r\n    $(\'.firstrunCredential input\').removeClass(\'verror\');\r\n\r\n " +
                    "   if($(\'#nextBtn\').attr(\'isok\') != \'0\') {\r\n        $(\'#previousBtn\').show();\r\n\r\n    " +
                    "    switch($(\'#firstrunPages .is-active\').attr(\'data-menuitem\')) {\r\n            case \'" +
                    "");
            
            #line 151 "..\..\js\FirstRun.js.aspx"
            // Each step number is HTML-encoded and placed inside a single-quoted JavaScript
            // string, so the case labels are compared as strings with the active item's
            // data-menuitem. On Unlock, classic Next only clicks the key submit button and does
            // not call firstRunNextContinue itself.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.Unlock.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n                $(\'#emailCaptureOverlay #btnSubmitKey\').trigger(\'click\');\r\n       " +
                    "         break;\r\n            case \'");
            
            #line 154 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureLogin.ItemNumber));
            
            #line default
            #line hidden
            // On ConfigureLogin both flows click the admin credential submit button instead of
            // advancing directly.
            @__w.Write("\':\r\n                $(\'#builtInCredentialsModal #btnAdminCredentialSubmitKey\').trigge" +
                    "r(\'click\');\r\n                break;\r\n            case \'");
            
            #line 157 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureScanning.ItemNumber));
            
            #line default
            #line hidden
            // In classic mode ConfigureScanning advances only when validateIpRanges returns true;
            // any other step advances at once. The cloud-first handler that starts here uses a
            // strict check against isok '0'.
            @__w.Write("\':\r\n                if(validateIpRanges()) firstRunNextContinue();\r\n                " +
                    "break;\r\n            default:\r\n                firstRunNextContinue();\r\n          " +
                    "      break;\r\n        }\r\n    }\r\n}\r\n\r\nfunction cloudFirstFirstrunNext() {\r\n    if(" +
                    "$(\'#nextBtn\').attr(\'isok\') !== \'0\') {\r\n        switch($(\'#firstrunPages .is-active" +
                    "\').attr(\'data-menuitem\')) {\r\n            case \'");
            
            #line 169 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureScanning.ItemNumber));
            
            #line default
            #line hidden
            // In cloud-first mode, a step with the progress__last class submits the form through
            // saveFirstrun instead of moving on. On ConfigureScanning that happens only after
            // validation passes.
            @__w.Write("\':\r\n                if(validateIpRanges()) {\r\n                    if($(\'#firstr" +
                    "unPages .is-active\').hasClass(\'progress__last\')) {\r\n                        saveFirs" +
                    "trun();\r\n                    }\r\n                    else {\r\n                        f" +
                    "irstRunNextContinue();\r\n                    }\r\n                }\r\n               " +
                    " break;\r\n            case \'");
            
            #line 181 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureLogin.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n                $(\'#builtInCredentialsModal #btnAdminCredentialSubmitKey\').trigge" +
                    "r(\'click\');\r\n                break;\r\n            case \'");
            
            #line 184 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudLogin.ItemNumber));
            
            #line default
            #line hidden
            // On CloudLogin, an existing #linkedToSite element means the link is already made, so
            // Next just advances. Without it, saveCloudConfig creates the link and advances or
            // saves on success.
            @__w.Write("\':\r\n                if($(\'#linkedToSite\').length > 0) {\r\n                    firstRu" +
                    "nNextContinue();\r\n                }\r\n                else {\r\n                    s" +
                    "aveCloudConfig();\r\n                }\r\n                break;\r\n            case \'");
            
            #line 191 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber));
            
            #line default
            #line hidden
            // On CloudPrerequisites, a window.showCloudLogin of '0' makes Next try token linking
            // instead of moving to the login step. firstRunNextContinue moves is-active to the
            // next sibling and marks the old item is-complete. It reads currentPageId after that
            // move, so the value names the step being entered.
            @__w.Write("\':\r\n                if(window.showCloudLogin === \'0\') {\r\n                    tryL" +
                    "inkingUsingToken();\r\n                }\r\n                else {\r\n                   " +
                    " firstRunNextContinue();\r\n                }\r\n                break;\r\n            def" +
                    "ault:\r\n                if($(\'#firstrunPages .is-active\').hasClass(\'progress__last\')" +
                    ") {\r\n                    saveFirstrun();\r\n                }\r\n                else {" +
                    "\r\n                    firstRunNextContinue();\r\n                }\r\n                br" +
                    "eak;\r\n        }\r\n    }\r\n}\r\n\r\nfunction firstRunNextContinue() {\r\n    var activeItem" +
                    " = $(\'#firstrunPages .is-active\');\r\n    activeItem.next().removeClass(\'is-active\').ad" +
                    "dClass(\'is-active\');\r\n    activeItem.removeClass(\'is-active\').addClass(\'is-complete\');" +
                    "\r\n    var currentPageId = $(\'#firstrunPages .is-active\').attr(\'data-menuitem\');\r\n    " +
                    "switch(currentPageId) {\r\n        case \'");
            
            #line 214 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber));
            
            #line default
            #line hidden
            // Entering CloudPrerequisites or CloudLogin loads that step's form only while
            // #linkedToSite is absent, so coming back after linking keeps the linked notice
            // instead of a new form.
            @__w.Write("\':\r\n            if($(\'#linkedToSite\').length <= 0) {\r\n                $(\'#cloud" +
                    "PrerequisitesHolder\').load(\'");
            
            #line 216 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("configuration/");
            
            #line 216 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            @__w.Write("/");
            
            #line 216 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            @__w.Write("Actions.aspx?action=checkprerequisites&firstrun=1\');\r\n            }\r\n            break;" +
                    "\r\n        case \'");
            
            #line 219 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudLogin.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            if($(\'#linkedToSite\').length <= 0) {\r\n                $(\'#cloudL" +
                    "oginHolder\').load(\'");
            
            #line 221 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("configuration/");
            
            #line 221 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            @__w.Write("/");
            
            #line 221 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            // This check must come after setFirstrunPage, which always removes disabled from Next.
            // Once it has run, Next is disabled again on CloudPrerequisites and CloudLogin until a
            // link exists.
            @__w.Write("Actions.aspx?action=addcloudconfiguration&firstrun=1\');\r\n            }\r\n            brea" +
                    "k;\r\n    }\r\n\r\n    setFirstrunPage();\r\n\r\n    if((currentPageId === \'");
            
            #line 226 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\' || currentPageId === \'");
            
            #line 226 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudLogin.ItemNumber));
            
            #line default
            #line hidden
            // Previous does nothing while it carries disabled. It hides itself when the step it
            // returns to is '1' or CloudPrerequisites. prev().removeClass() with no argument
            // strips every class, including is-complete, before is-active is added.
            @__w.Write("\')\r\n    && $(\'#linkedToSite\').length <= 0) {\r\n        $(\'#nextBtn\').attr(\'isok\', \'0\')" +
                    ".attr(\'disabled\', \'disabled\');\r\n    }\r\n}\r\n\r\n$(document).on(\'click\', \'#previousBtn\'," +
                    " function (e) {\r\n    e.preventDefault();\n    if($(this).attr(\'disabled\') !== \'dis" +
                    "abled\') {\r\n        $(\'#firstrunValidation\').html(\'\');\r\n        $(\'.startipwiza" +
                    "rd\').removeClass(\'verror\');\r\n        $(\'.endipwizard\').removeClass(\'verror\');\r\n\r\n" +
                    "        var activeItem = $(\'#firstrunPages .is-active\');\r\n        if (activeItem.p" +
                    "rev().attr(\'data-menuItem\') === \'1\' || activeItem.prev().attr(\'data-menuItem\') =" +
                    "== \'");
            
            #line 238 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber));
            
            #line default
            #line hidden
            // After moving back, the page is redrawn and Next is enabled again. setFirstrunPage
            // removes isok and disabled from Next, then hands the active step number to the
            // flow-specific setter. originalSetPage first hides every panel and removes the popup
            // style, so only the chosen step's panel ends up visible.
            @__w.Write("\') $(\'#previousBtn\').hide();\r\n        activeItem.prev().removeClass().addClas" +
                    "s(\'is-active\');\r\n        activeItem.removeClass(\'is-active\');\r\n\r\n        setFirst" +
                    "runPage();\r\n        $(\'#nextBtn\').removeAttr(\'disabled\');\n    }\r\n});\r\n\r\nfunction set" +
                    "FirstrunPage() {\r\n    var activeItem = $(\'#firstrunPages .is-active\');\r\n    var cu" +
                    "rrentItem = activeItem.attr(\'data-menuItem\');\r\n    $(\'#nextBtn\').removeAttr(\'isok\'" +
                    ", \'1\').removeAttr(\'disabled\');\r\n\r\n    if(window.classic === \'1\') {\r\n        originalS" +
                    "etPage(currentItem);\r\n    }\r\n    else {\r\n        cloudFirstSetPage(currentItem);\r\n" +
                    "    }\r\n}\r\n\r\nfunction originalSetPage(currentItem) {\r\n    $(\'#firstrunWelcome\').h" +
                    "ide();\r\n    $(\'#emailCaptureOverlay\').hide();\r\n    $(\'#builtInCredentialsOverlay\'" +
                    ").hide();\r\n    $(\'#firstrunInterfaces\').hide();\r\n    $(\'#firstrunToScan\').hide();\r\n  " +
                    "  popupFix(false);\r\n\r\n    switch (currentItem) {\r\n        case \'");
            
            #line 263 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.Welcome.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            $(\'#firstrunWelcome\').show();\r\n            break;\r\n        case" +
                    " \'");
            
            #line 265 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.Unlock.ItemNumber));
            
            #line default
            #line hidden
            // Unlock and ConfigureLogin show their overlays with an explicit display block, and
            // ConfigureLogin also focuses the username field.
            @__w.Write("\':\r\n            $(\'#emailCaptureOverlay\').css(\'display\', \'block\');\r\n            break;" +
                    "\r\n        case \'");
            
            #line 267 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureLogin.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            $(\'#builtInCredentialsOverlay\').css(\'display\', \'block\');\r\n       " +
                    "     $(\'#adminAccountUsername\').trigger(\'focus\');\r\n            break;\r\n        cas" +
                    "e \'");
            
            #line 270 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureScanning.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\n            $(\'#ipRangesDataContainer\').load(\'");
            
            #line 270 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // ConfigureScanning reloads the IP range editor each time the step is entered,
            // replacing whatever the container held.
            @__w.Write("Firstrun/IpRangesData.aspx\');\r\n            $(\'#firstrunInterfaces\').show();\r\n      " +
                    "      break;\r\n        case \'");
            
            #line 272 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.Scan.ItemNumber));
            
            #line default
            #line hidden
            // Entering Scan in classic mode calls setFirstrunScan, which saves the configuration.
            // cloudFirstSetPage likewise hides all of its panels before showing one.
            @__w.Write("\':\r\n            setFirstrunScan();\r\n            break;\r\n    }\r\n}\r\n\r\nfunction cloudF" +
                    "irstSetPage(currentItem) {\r\n    $(\'#firstrunCloudWelcome\').hide();\r\n    $(\'#builtInCr" +
                    "edentialsOverlay\').hide();\r\n    $(\'#firstrunCloudPrerequisites\').hide();\r\n    $(\'#first" +
                    "runCloudLogin\').hide();\r\n    $(\'#firstrunInterfaces\').hide();\r\n    $(\'#firstrunScan" +
                    "\').hide();\r\n    popupFix(false);\r\n\r\n    switch (currentItem) {\r\n        case \'");
            
            #line 287 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudWelcome.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            $(\'#firstrunCloudWelcome\').show();\r\n            break;\r\n     " +
                    "   case \'");
            
            #line 289 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureLogin.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            $(\'#builtInCredentialsOverlay\').css(\'display\', \'block\');\r\n       " +
                    "     $(\'#adminAccountUsername\').trigger(\'focus\');\r\n            break;\r\n        cas" +
                    "e \'");
            
            #line 292 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            $(\'#firstrunCloudPrerequisites\').show();\r\n            break;\r\n   " +
                    "     case \'");
            
            #line 294 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.CloudLogin.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\r\n            $(\'#firstrunCloudLogin\').show();\r\n            break;\r\n        cas" +
                    "e \'");
            
            #line 296 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.ConfigureScanning.ItemNumber));
            
            #line default
            #line hidden
            @__w.Write("\':\n            $(\'#ipRangesDataContainer\').load(\'");
            
            #line 296 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("Firstrun/IpRangesData.aspx\');\r\n            $(\'#firstrunInterfaces\').show();\r\n      " +
                    "      break;\r\n        case \'");
            
            #line 298 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Models.FirstRunPages.GoToCloud.ItemNumber));
            
            #line default
            #line hidden
            // Entering GoToCloud shows the scan panel, removes Previous, swaps Next for a Finish
            // link and polls firstrunScanRefresh(true) every 1000 ms. The interval id is not kept,
            // so polling lasts until the page navigates away. Checking #cbScanIP checks every
            // interface box, enables the inputs and selects the tiles.
            @__w.Write("\':\r\n            $(\'#firstrunScan\').show();\r\n\t\t\t$(\'#previousBtn\').remove(); \r\n   " +
                    "         $(\'#nextBtn\').after($(\'<a href=\"#\" class=\"btn\" id=\"goToCloudBtn\">Finish</" +
                    "a>\')).remove();\r\n            setInterval(function() {firstrunScanRefresh(true)}, 1" +
                    "000);\r\n            break;\r\n    }\r\n}\r\n\r\n$(document).on(\'change\', \'#cbScanIP\', funct" +
                    "ion() {\r\n    if($(this).prop(\'checked\')) {\r\n        $(\'.firstrunInterfaceBox\').prop" +
                    "(\'checked\', true);\r\n        $(\'#firstrunInterfaces input\').removeAttr(\'disabled\'" +
                    ");\r\n        $(\'#interfacesTiles li\').addClass(\'selected\');\r\n    } else {\r\n       " +
                    " $(\'.firstrunInterfaceBox\').prop(\'checked\', false);\r\n        \r\n        ");
            
            #line 312 "..\..\js\FirstRun.js.aspx"
            // The toggle is read on the server at render time and decides whether
            // #cbIsExtendedDisplayScanningEnabled is also exempt from being disabled when IP
            // scanning is turned off. #cbScanIP is exempt in both branches, so it can always be
            // turned back on.
            if (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsProductivityDisplaysEnabled) {
            
            #line default
            #line hidden
            @__w.Write("\r\n            $(\'#firstrunInterfaces input:not(\"#cbScanIP, #cbAssetRadarEnabled, #" +
                    "cbIsExtendedDisplayScanningEnabled\")\').attr(\'disabled\', \'disabled\');\r\n        ");

            }
            else {

            
            #line default
            #line hidden
            @__w.Write("\r\n           $(\'#firstrunInterfaces input:not(\"#cbScanIP,#cbAssetRadarEnabled\")" +
                    "\').attr(\'disabled\', \'disabled\');\r\n        ");

            }
            
            #line default
            #line hidden
            @__w.Write(@"
        $('#interfacesTiles li').removeClass('selected');
    }
});

function validateIpRanges() {
    var allOk = true;

    if($('#cbScanIP').prop('checked')) {
        var errorArray = [];
        var msg1 = ""Please enter a valid IPv4 address."";
        var msg2 = ""Start IP has to be smaller than or equal to the end IP."";
        var msg3 = ""You need to enable at least one IP range or disable IP range scanning.""

        var anyRangeSelected = false;

        $.each($('#interfacesTiles li'), function (){

            if($(this).find('.firstrunInterfaceBox').prop('checked')){

                anyRangeSelected = true;
                
                var startip = $.trim($(this).find('.startipwizard').val());
                if (startip === """") {
                    $(this).find('.startipwizard').addClass('verror');
                    if (jQuery.inArray(msg1, errorArray ) < 0)
                        errorArray.push(msg1);
                }

                var endip = $.trim($(this).find('.endipwizard').val());
                if (endip === """" && jQuery.inArray( msg1, errorArray ) < 0) {
                    $(this).find('.endipwizard').addClass('verror');
                    if (jQuery.inArray(msg1, errorArray ) < 0)
                        errorArray.push(msg1);
                }

                if (!isValidIpv4(startip)) {
                    $(this).find('.startipwizard').addClass('verror');
                    if (jQuery.inArray(msg1, errorArray ) < 0)
                        errorArray.push(msg1);
                }
                if (!isValidIpv4(endip)) {
                    $(this).find('.endipwizard').addClass('verror');
                    if (jQuery.inArray(msg1, errorArray ) < 0)
                        errorArray.push(msg1);
                }

                var startipValidated = dot2num(startip);
                var endipValidated = dot2num(endip);

                if (startipValidated > endipValidated) {
                    $(this).find('.startipwizard').addClass('verror');
                    $(this).find('.endipwizard').addClass('verror');
                    if(jQuery.inArray(msg2, errorArray ) < 0 )
                        errorArray.push(msg2);
                };
            }
        });

        if(!anyRangeSelected) errorArray.push(msg3);

        $('#firstrunValidation').html(errorArray.toString().replace(',','<br />'));

        if(errorArray.length > 0) allOk = false;
    }

    return allOk;
}

function setFirstrunScan() {
    $('#previousBtn').remove();
    $('#nextBtn').after($('<a href=""");
            
            #line 405 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // The Finish link to Assets.aspx starts hidden and is shown by firstrunSaveEnded in
            // classic mode. Previous is removed first so the user cannot step back while the save
            // runs.
            @__w.Write(@"Assets.aspx"" class=""btn"" id=""continueBtn"" style=""display: none;"" onmousedown=""return false"">Finish</a>')).remove();
    $('#firstrunScan').show();
    saveFirstrun();
}

function firstrunScanRefresh(isCloudFirst) {
    $.get(""");
            
            #line 410 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Polls scan progress and writes the counters into the page. When IsRunning is false,
            // it shows an offline warning with the server name. Server names and last scan targets
            // go through htmlEscape before insertion. tel starts at -1, so the row loop runs zero
            // times when LastScans is missing.
            @__w.Write(@"Firstrun/FirstrunScan.aspx?action=getdata"", function (data) {
        var json = $.parseJSON(data);
        data = null;

        //Append server
        if (json.IsRunning) {
            $('#scanserverinfo #scanserver').hide();
        } else {
            $('#scanserverinfo #scanserver img').attr('src', '");
            
            #line 417 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("images/Warning16.png\');\r\n            $(\'#scanserverinfo #scanserver span\').html(" +
                    "\'Scanserver <em>\' + htmlEscape(json.Scanserver.ServerName) + \'</em> is offline. <" +
                    "a href=\"https://support.example/knowledgebase/scanserver-unavailable/" +
                    "\" target=\"_blank\">Get help</a>\');\r\n            $(" +
                    "\'#scanserverinfo #scanserver\').show();\r\n        }\r\n\r\n        //Add Last scans\r\n  " +
                    "      var tel = -1;\r\n        var lastscans = \'\';\r\n        if (json.LastScans != u" +
                    "ndefined) tel = json.LastScans.length;\r\n            \r\n        for (var ip = 0; ip <" +
                    " tel; ip++) {\r\n            lastscans += \'<tr><td><img src=\"");
            
            #line 426 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // When no scans are processing, the last scans table is replaced by a waiting message.
            // #closingFirstrun is a countdown that each response lowers by one, and the response
            // that reads 1 leaves the page. For example, 3 becomes 2, then 1, and the third
            // response navigates. In classic mode firstrunSaveEnded passes no argument, so
            // isCloudFirst is undefined and the Assets.aspx redirect is taken.
            @__w.Write("images/indicator.gif\" width=\"16\" height=\"16\" align=\"absbottom\"></td><td>&nbsp;\' +" +
                    " htmlEscape(json.LastScans[ip].Target) + \'</td></tr>\';\r\n        }\r\n\r\n        //Appe" +
                    "nd new data to html\r\n        $(\"#scancompl\").text(json.Scanserver.Computerscanned)" +
                    ";\r\n        $(\"#scanproc\").text(json.TotalScansProcessing);\r\n        $(\"#scanque\")" +
                    ".text(json.TotalScanqueue);\r\n        $(\"#scanservers\").html(json.Scanserver);\r\n     " +
                    "   $(\"#lastscans tbody\").html(lastscans);\r\n        $(\"#discoveredAssets\").text(jso" +
                    "n.DiscoveredAssets);\r\n\r\n        //Scanserver idle\r\n        if (json.TotalScansProce" +
                    "ssing == 0) {\r\n            $(\"#lastscans\").html(\"<tr><td>Scanserver is waiting for" +
                    " scan requests...</td></tr>\");\r\n        }\r\n\r\n        var currentClosingTime = parse" +
                    "Int($(\'#closingFirstrun\').html());\r\n        if(currentClosingTime === 1) {\r\n         " +
                    "   if(isCloudFirst) {\r\n                GoToCloud();\r\n            }\r\n            els" +
                    "e {\r\n                window.location = \"");
            
            #line 466 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // goToCloudRedirect runs the same countdown without polling and ends in GoToCloud.
            // saveFirstrun hides Next and posts the serialized #firstrunform. Success and failure
            // both end in firstrunSaveEnded, so the wizard finishes even after an error alert.
            @__w.Write("Assets.aspx\";\r\n            }\r\n        }   \r\n        else $(\'#closingFirstrun\').htm" +
                    "l(currentClosingTime - 1);\r\n    });\r\n}\r\n\r\nfunction goToCloudRedirect() {\r\n    var c" +
                    "urrentClosingTime = parseInt($(\'#closingFirstrun\').html());\r\n    if(currentClosingT" +
                    "ime === 1) GoToCloud();\r\n    else $(\'#closingFirstrun\').html(currentClosingTime - " +
                    "1);\r\n}\r\n\r\nfunction saveFirstrun() {\r\n    //Open tab when activationUrl is available" +
                    "\r\n    openActivationTab(activationUrl);\r\n    $(\'#nextBtn\').hide();\r\n    $.post(\"");
            
            #line 478 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // firstrunSaveEnded branches on window.classic. Classic mode shows the Finish link and
            // starts polling. Cloud-first calls GoToCloud and swaps the buttons for a Finish link.
            @__w.Write("Firstrun/Default.aspx\", $(\"#firstrunform\").serialize(), function (data, textdata) " +
                    "{\r\n        //wizard completed\r\n        if (textdata != \"success\") {\r\n            C" +
                    "ustomAlert(\"Error while saving first run configuration\", \"Error\", \"error\");\r\n      " +
                    "  }\r\n        firstrunSaveEnded();\r\n    }).fail(function(err) { \r\n        CustomAler" +
                    "t(err.responseText, \'Error\', \'error\');\r\n        firstrunSaveEnded(); \r\n    });\r\n}\r" +
                    "\n\r\nfunction firstrunSaveEnded() {\r\n    if(window.classic === \'1\') {\r\n        $(\'#con" +
                    "tinueBtn\').show(); \r\n        setInterval(firstrunScanRefresh, 1000);\r\n    }\r\n    el" +
                    "se {\r\n        GoToCloud();\r\n\t\t$(\'#previousBtn\').remove();\r\n        $(\'#nextBtn\')." +
                    "after($(\'<a href=\"#\" class=\"btn\" id=\"goToCloudBtn\" onmousedown=\"return false\">Finish<" +
                    "/a>\')).remove();\r\n    }\r\n}\r\n\r\nfunction heartbeat() {\r\n    $.get(\'");
            
            #line 495 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // heartbeat only issues a GET and ignores the reply. The proxy dialog passes the
            // current #serverName value in the query. On a reply without Error it clicks
            // #dialogRetry.
            @__w.Write("helpdesk/SessionHeartbeat.ashx\');\r\n}\r\n\r\n$(document).on(\'click\', \'#addProxySetting" +
                    "s\', function(e) {\r\n    e.preventDefault();\r\n    StandardDialog(\'");
            
            #line 497 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // The authentication inputs are enabled only while both #enableProxy and
            // #enableProxyAuth are checked. Turning off #enableProxy disables both groups.
            // saveCloudConfig first disables Next and shows a spinner in the error area.
            @__w.Write(@"Firstrun/CloudFirst/AddProxySettings.aspx?servername=' + $('#serverName').val(), 'Add proxy settings', function (data) {
        data = JSON.parse(data);
        if (data.Error) {
            CustomAlert(data.Emsg, 'Error', 'error');
        }
        else {
            $('#dialogRetry').trigger('click');
        }
    });
});

$(document).on('change', '#enableProxy', function() {
    if($(this).prop('checked')) {
        $('.normalProxySettings input').removeAttr('disabled');
        $('.normalProxySettings label').removeClass('disabled');
        if($('#enableProxyAuth').prop('checked')) {
            $('#proxyAuthSettings input').removeAttr('disabled');
            $('#proxyAuthSettings label').removeClass('disabled');
        }
    }
    else {
        $('.normalProxySettings input').attr('disabled', 'disabled');
        $('.normalProxySettings label').addClass('disabled');
        $('#proxyAuthSettings input').attr('disabled', 'disabled');
        $('#proxyAuthSettings label').addClass('disabled');
    }
});

$(document).on('change', '#enableProxyAuth', function() {
    if($(this).prop('checked')) {
        $('#proxyAuthSettings input').removeAttr('disabled');
        $('#proxyAuthSettings label').removeClass('disabled');
    }
    else {
        $('#proxyAuthSettings input').attr('disabled', 'disabled');
        $('#proxyAuthSettings label').addClass('disabled');
    }
});

function saveCloudConfig() {
    $('#nextBtn').attr('disabled', 'disabled');
    $('#cloudConfigCreationError').html('<img alt="""" src=""");
            
            #line 543 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("img/spinner.gif\" width=\"16\" height=\"16\"/>\');\r\n    $.post(\'");
            
            #line 544 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("configuration/");
            
            #line 544 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            @__w.Write("/");
            
            #line 544 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
            
            #line default
            #line hidden
            @__w.Write("Actions.aspx?action=savecloudconfig&type=");
            
            #line 544 "..\..\js\FirstRun.js.aspx"
            // Writes the integer 2 as the type query value.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(2));
            
            #line default
            #line hidden
            // On error the server message replaces the spinner and Next is enabled again for a
            // retry. On success the #linkedToSite notice, with the selected site text escaped, is
            // added before the holder, and the holder and error area are removed. The later
            // #linkedToSite checks depend on this element. With advanced scanning the wizard then
            // advances; otherwise it saves.
            @__w.Write(@"',
    {servername: $('#serverName').val(), displayName: $('#displayName').val(), description: $('#description').val(), sites: $('#sites').val()},
    function (data) {
        data = JSON.parse(data);
        if (data.Error) {
            $('#cloudConfigCreationError').html(data.Emsg);
            $('#nextBtn').removeAttr('disabled');
        }
        else {
            $('#firstrunCloudLoginMessage').html('');
            $('#cloudLoginHolder').before('<div id=""linkedToSite"">Linked to ");
            
            #line 555 "..\..\js\FirstRun.js.aspx"
            @__w.Write(System.Web.HttpUtility.HtmlEncode("Cloud site"));
            
            #line default
            #line hidden
            // The Finish button marks itself disabled and calls GoToCloud. GoToCloud navigates to
            // ReturnValue only when the reply has no Error; otherwise nothing visible happens.
            // Enter (key code 13) in the admin password field clicks Next.
            @__w.Write(" <b>\' + htmlEscape($(\'#sites option:selected\').text()) + \'</b></div>\');\r\n            $(\'#" +
                    "cloudLoginHolder\').remove();\r\n            $(\'#cloudConfigCreationError\').remove(" +
                    ");\r\n            if(window.advancedScanningConfig === \'1\') {\r\n                cl" +
                    "oudFirstFirstrunNext();\r\n            }\r\n            else {\r\n                saveF" +
                    "irstrun();\r\n            }\r\n        }\r\n    });\r\n}\r\n\r\n$(document).on(\'click\', \'#go" +
                    "ToCloudBtn\', function(e) {\r\n    e.preventDefault();\r\n    $(this).attr(\'disabled" +
                    "\', \'disabled\');\r\n    GoToCloud();\r\n});\r\n\r\nfunction GoToCloud() {\r\n    $.post(\'");
            
            #line 575 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("Firstrun/FirstRunActions.aspx?action=getcloudlink\', function(data) {\r\n        dat" +
                    "a = JSON.parse(data);\r\n        if(!data.Error) {\r\n            window.location " +
                    "= data.ReturnValue;\r\n        }\r\n    });\r\n}\r\n\r\n$(document).on(\'keypress\', \'#adminAc" +
                    "countPassword\', function(e) {\r\n    var keycode = (event.keyCode ? event.keyCode " +
                    ": event.which);\r\n    if(keycode == \'13\') {\r\n        $(\'#nextBtn\').trigger(\'click" +
                    "\');\r\n    }\r\n});\r\n\r\nfunction tryLinkingUsingToken() {\n    $(\'#nextBtn\').attr(\'isok\'" +
                    ", \'0\').attr(\'disabled\', \'disabled\');\r\n    $.post(\'");
            
            #line 590 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Next is disabled while the token request runs. On success it is enabled again; with
            // advanced scanning, Previous is disabled and the wizard advances, otherwise the
            // configuration is saved. On failure #firstrunPages is reloaded with the same
            // data-pages list plus showcloudlogin=1.
            @__w.Write("Firstrun/FirstRunActions.aspx?action=linkusingtoken\', function(data) {\r\n        data" +
                    " = JSON.parse(data);\r\n        if(!data.Error) {\n            $(\'#nextBtn\').remove" +
                    "Attr(\'isok\').removeAttr(\'disabled\');\r\n            if(window.advancedScanningConfi" +
                    "g === \'1\') {\r\n\t\t\t\t$(\'#previousBtn\').attr(\'disabled\', \'disabled\');\r\n                " +
                    "firstRunNextContinue();\r\n            }\r\n            else {\r\n                saveFi" +
                    "rstrun();\r\n            }\r\n        }\r\n        else {\r\n            $(\'#firstrunPage" +
                    "s\').load(\'");
            
            #line 601 "..\..\js\FirstRun.js.aspx"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("Firstrun/FirstRunPages.aspx?pages=\' + $(\'#firstrunPages\').attr(\'data-pages\') + \'&sh" +
                    "owcloudlogin=1\', function() {\r\n                setTimeout(firstRunNextContinue, 1" +
                    "00);\r\n            });\r\n        }\r\n    });\r\n}\r\n\r\n/* helper functions */\r\n\r\nfunction do" +
                    "t2num(dot) {\r\n    var d = dot.split(\'.\');\r\n    return ((((((+d[0]) * 256) + (+d[1])" +
                    ") * 256) + (+d[2])) * 256) + (+d[3]);\r\n}\r\n\r\nfunction isValidIpv4(ipaddr) {\r\n    ret" +
                    "urn /^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)" +
                    "\\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$/" +
                    "i.test(ipaddr);;\r\n}\r\n\r\nfunction htmlEscape(str) {\r\n    return String(str)\r\n    .rep" +
                    "lace(/&/g, \'&amp;\')\r\n    .replace(/\"/g, \'&quot;\')\r\n    .replace(/\'/g, \'&#39;\')\r\n  " +
                    "  .replace(/</g, \'&lt;\')\r\n    .replace(/>/g, \'&gt;\');\r\n}\r\n\r\nfunction popupFix(add)" +
                    " {\r\n    if(add) {\r\n        $(\'head\').prepend(\'<style type=\"text/css\" id=\"popupsty" +
                    "le\">#load.leftTopArrow {margin-left: -90px;}</style>\');\r\n    }\r\n    else {\r\n      " +
                    "  $(\'#popupstyle\').remove();\r\n    }\r\n}\r\n\r\nfunction ShowLoading() {\r\n    $(\"#load" +
                    "ingDialog\").show();\r\n    $(\"#loadingDialog2\").show();\r\n}\r\nfunction HideLoading() {" +
                    "\r\n    $(\"#loadingDialog\").hide();\r\n    $(\"#loadingDialog2\").hide();\r\n}\r\n");
        }
        
        /// <summary>
        /// Builds the control tree first so the content type and render delegate are set. Then it
        /// attaches the file dependencies gathered in the constructor, and finally calls
        /// ValidateInput so request values are checked when they are read.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.js_firstrun_js_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// Returns the same fixed integer for every instance of this page type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return -2038760778;
        }
        
        /// <summary>
        /// Passes the request unchanged to the base Page handler, which runs the lifecycle that
        /// ends in the render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(global::System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}

#pragma warning restore 1591
