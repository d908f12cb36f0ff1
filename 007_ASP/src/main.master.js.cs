/*
 * Serves a page whose whole response is a JavaScript program for the site's main layout: menus,
 * notification panels, searches, update checks and cookie helpers. The constructor sets the page
 * path and, on first construction only, stores a static dependency on that path.
 * FrameworkInitialize then runs __BuildControlTree, attaches that dependency and turns on request
 * validation. __BuildControlTree sets the script content type and encoding and registers
 * __Render__control1 as the render delegate. At render time that method writes one long script,
 * splicing in server values (path prefix, cached license fields, request flags, user formats) and
 * picking script blocks by the UI-modernization and notification toggles.
 */
#pragma warning disable 1591

namespace ASP
{
    
    
    /// <summary>
    /// js_main_master_js_aspx class.
    /// </summary>
    /// <remarks>
    /// Auto generated class.
    /// </remarks>
    public class js_main_master_js_aspx : global::System.Web.UI.Page, global::System.Web.SessionState.IReadOnlySessionState, global::System.Web.SessionState.IRequiresSessionState, global::System.Web.IHttpHandler
    {
        
        /// <summary>
        /// Static, so one flag is shared by every instance in the application domain: it starts
        /// false and becomes true once the first constructor run has filled __fileDependencies,
        /// after which later constructions skip that work.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Holds the object returned by GetWrappedFileDependencies for the page's own virtual path;
        /// the constructor writes it once and FrameworkInitialize reads it on every request,
        /// passing it to AddWrappedFileDependencies.
        /// </summary>
        private static object @__fileDependencies;
        
        /// <summary>
        /// Initialize file dependency tracking
        /// </summary>
        /// <remarks>
        /// Auto-generated method.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public js_main_master_js_aspx() {
            // Set on every instance before the dependency check; the same path string is the
            // single dependency listed below.
            this.AppRelativeVirtualPath = "~/js/main.master.js.aspx";
            // Only a construction that still finds the flag false builds the dependency object;
            // later instances find it true and reuse the stored object.
            if ((global::ASP.js_main_master_js_aspx.@__initialized == false)) {
                // A one-element array: the only dependency recorded is the page's own path.
                string[] dependencies = new string[1];
                dependencies[0] = "~/js/main.master.js.aspx";
                // GetWrappedFileDependencies turns the path list into the object that
                // FrameworkInitialize later hands to AddWrappedFileDependencies.
                global::ASP.js_main_master_js_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                // Set last, after __fileDependencies has been assigned.
                global::ASP.js_main_master_js_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Profile property.
        /// </summary>
        /// <remarks>
        /// Auto-generated property.
        /// </remarks>
        protected global::System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                // Casts the context's profile to DefaultProfile; an explicit cast like this throws
                // InvalidCastException when the configured profile is of another type.
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// ApplicationInstance property.
        /// </summary>
        /// <remarks>
        /// Auto-generated property.
        /// </remarks>
        protected global::ASP.global_asax ApplicationInstance
        {
            get
            {
                // Casts the running application object to global_asax; with a different
                // application class the cast throws InvalidCastException.
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// BuildControlTree method.
        /// </summary>
        /// <remarks>
        /// Auto-generated method.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void __BuildControlTree(global::ASP.js_main_master_js_aspx __ctrl) {
            // The body is script, so the content type tells browsers and jQuery to treat the
            // response as JavaScript rather than HTML.
            __ctrl.ContentType = "text/javascript";
            __ctrl.ResponseEncoding = "utf-8";
            // The output holds no form and nothing is posted back to this page, so view state and
            // event validation have nothing to track and are switched off.
            __ctrl.EnableViewState = false;
            __ctrl.EnableEventValidation = false;
            // Called before the render delegate is attached, so the culture is set before any text
            // is written during render.
            this.InitializeCulture();
            // The page gets no child controls; every byte of the response comes from
            // __Render__control1 when the page renders.
            __ctrl.SetRenderMethodDelegate(new global::System.Web.UI.RenderMethod(this.__Render__control1));
        }
        
        /// <summary>
        /// __Render__control1 method.
        /// </summary>
        /// <remarks>
        /// Auto-generated method.
        /// </remarks>
        private void __Render__control1(global::System.Web.UI.HtmlTextWriter __w, global::System.Web.UI.Control parameterContainer) {
            
            // Expires is given in minutes, so 10080 asks for a seven-day expiry; the next line
            // then sets no-cache cacheability on the same response, and both settings end up in
            // the headers.
            Response.Expires = 10080;
            Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            // The license is read from the application's cache by its enum key and cast. A missing
            // entry gives null, and the first member read below (Status in the update-check query)
            // then throws NullReferenceException; an entry of another type makes the cast throw
            // InvalidCastException.
            LS.License license = (LS.License)LS.Controllers.CacheController.GetFromCache(LS.Enums.CacheItem.License);
            // Opens the script with page-wide variables shared by later handlers: div holds the
            // menu box currently shown, the three *calculated flags make legacy menu sizing run
            // once until a resize clears them, menuscroll (-1, 0 or 1) drives movemenu, and
            // eventsOpen stops the heartbeat rebuilding events while that panel is open. The ready
            // handler turns off jQuery ajax caching, and for browsers flagged unsupported opens
            // the error dialog and, 2500 ms later, strips its buttons, dragging, Escape close and
            // close icon.
            __w.Write("\r\n\r\nvar div;\r\nvar menucalculated = false;\r\nvar menucalculated2 = false;\r\nvar dashmenucalculat" +
                    "ed = false;\r\nvar menuscroll = 0;\r\nvar shorcutignore = false;\r\nvar eventsOpen = false;\r\nv" +
                    "ar first = true;\r\nwindow.isActive = true;\r\n\r\nvar CloudConfigurationErrorStatuses = [5" +
                    ", 8, 9];\r\n\r\nvar kbsearchpr2 = new Object();\r\nvar kbsearchclose2 = new Object();\r\nvar kbsearchb" +
                    "usy2 = false;\r\n\r\n$(document).ready(function () {\r\n    $.ajaxSetup({ cache: false });\r\n\r\n    if" +
                    "(window.ShowDeprecatedBrowerWarning){\r\n        showDeprecatedBrowserWarning();\r\n    }\r\n\r\n    if(w" +
                    "indow.ShowDeprecatedBrowserError){\r\n        showDeprecatedBrowserError();\r\n        setTimeout(func" +
                    "tion(){ \r\n            $(\"#DialogLoader\").dialog(\"option\", \"buttons\", []);\r\n            $(\"#Dial" +
                    "ogLoader\").dialog(\"option\", \"draggable\", false);\r\n            $(\"#DialogLoader\").dialog(\"option" +
                    "\", \"closeOnEscape\", false);\r\n            $(\"#DialogLoader\").parent().find(\".ui-dialog-titlebar" +
                    "-close\").hide();\r\n            $(\"#minwidth\").html(\"\");\r\n        }, 2500); // need the timeou" +
                    "t to make sure the dialog is initialized first before changing the options\r\n\r\n    }\r\n\r\n    $.g" +
                    "et(\'");
            // PathPrefix() output is placed verbatim inside a single-quoted JavaScript string; the
            // same pattern roots every server URL the script calls.
            __w.Write(LS.General.PathPrefix());
            // Any reply other than '0' from CachedPageCheck.aspx sends the browser to the login
            // page.
            __w.Write("CachedPageCheck.aspx\', function(cacheResult) {\r\n        if(cacheResult != \'0\') window.locat" +
                    "ion = \'");
            __w.Write(LS.General.PathPrefix());
            // The update check runs only when updatecheck or sendData is set on window. It is a
            // JSONP request to an external update service, with license and environment values in
            // the query string and callback=? letting jQuery name the callback function.
            __w.Write("login.aspx\';\r\n    });\r\n\r\n    if (window.updatecheck || window.sendData){\r\n        //Upgrade as" +
                    "setwise\r\n        $.ajax({\r\n            url: \'https://update.assetwise.example/updatejson.aspx?sta" +
                    "te="); 
            // Each license value is URL-encoded and then HTML-encoded before landing in the
            // JavaScript string. URL encoding already turns <, >, quotes and & into percent
            // escapes and spaces into +, so the HTML encoding that follows has nothing left to
            // change in such output: a value "A&B C" is written as A%26B+C.
            __w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(((object)(license.Status)).ToString())));
            __w.Write("&type=");
            // Edition goes through the same ToString, URL-encode and HTML-encode chain as Status.
            __w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(((object)(license.Edition)).ToString())));
            __w.Write("&orderedby=");
            // Orderedby and OrderReference are already strings; a null passes through both
            // encoders as null and writes nothing, so that query parameter is sent empty.
            __w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(license.Orderedby)));
            __w.Write("&orderref=");
            __w.Write(System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlEncode(license.OrderReference)));
            // assetstate, sqlv, wserver, OS and DotNetVersion are not server values: the
            // JavaScript string closes and reopens so the browser concatenates the matching window
            // globals at run time.
            __w.Write("&assetstate=\' + window.assetstate + \'&ver=");
            // The raw webversion request value is URL-encoded and then escaped for a JavaScript
            // string; when the parameter is absent the indexer returns null,
            // JavaScriptStringEncode gives an empty string, and ver= is sent empty.
            __w.Write(System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(Request["webversion"])));
            // The JSONP success handler compares the website and service versions in the reply
            // with this install's versions.
            __w.Write("&sqlv=\' + window.sqlv + \'&wserver=\' + window.wserver + \'&OS=\' + window.OS + \'&dnet=\' + windo" +
                    "w.DotNetVersion + \'&trversion=2&callback=?\',\r\n            dataType: \"jsonp\",\r\n            jsonpCal" +
                    "lback: \'callback\',\r\n            success: function(data) {\r\n        \r\n                var website" +
                    " = data.website;\r\n                var service = data.service;\r\n                var thisw = \"");
            // Unlike the query value above, this copy is only escaped for a JavaScript string, not
            // URL-encoded, because it is compared as a version string rather than sent in a URL.
            __w.Write(System.Web.HttpUtility.JavaScriptStringEncode(Request["webversion"]));
            __w.Write("\";\r\n                var thiss = window.serviceversions;\r\n                var serviceOutDate" +
                    "d = false;\r\n                    \r\n                ");
            // The upgrade prompt is emitted only when the script was requested with
            // canconfigure=1; for other users the success handler only records the check below.
            if ((Request["canconfigure"] == "1")) {
                // serviceOutDated becomes true when version_compare(service, entry.Version)
                // returns 1 for any entry in window.serviceversions. The website counts as
                // outdated only when IsAutoUpdateEnabled is not '1'; either condition opens the
                // upgrade popup with this install's versions (w, and s as JSON) and the reported
                // ones (nw, ns).
                __w.Write("\r\n                    if(window.updatecheck) {\r\n                        $.each(thiss, func" +
                        "tion () {\r\n                            if(version_compare(service, this.Version) == 1) serv" +
                        "iceOutDated = true;\r\n                        });\r\n                 \r\n                      " +
                        "  if((window.IsAutoUpdateEnabled !== \'1\' && version_compare(website, thisw) == 1) || serv" +
                        "iceOutDated) {\r\n                            Standardpopup(\"");
                __w.Write(LS.General.PathPrefix());
                __w.Write("Upgrade.aspx?action=upgrade&w=");
                // Same double encoding as the ver parameter, since this value also goes into a
                // query string, here for Upgrade.aspx.
                __w.Write(System.Web.HttpUtility.JavaScriptStringEncode(System.Web.HttpUtility.UrlEncode(Request["webversion"])));
                __w.Write("&s=\"+encodeURIComponent(JSON.stringify(thiss))+\"&nw=\"+website + \"&ns=\"+service, \"Assetwi" +
                        "se update detected\", undefined, 600);\r\n                        }\r\n                    }" +
                        "\r\n                ");
            }
            // Emitted for all users, so every successful update reply is followed by a
            // lastupdatecheck request whether or not a prompt was shown.
            __w.Write(" \r\n                //update last check\r\n                $.get(\"");
            __w.Write(LS.General.PathPrefix());
            // These checks form an else-if chain, so at most one runs per load: update check, then
            // browser check, then web-role changes, then cloud introduction. The browser check
            // opens the popup for IE versions below 8 unless the browsercheck cookie is "0";
            // ticking #chkbrowserupgrade when the popup closes stores that cookie for 365 days.
            __w.Write("Upgrade.aspx?action=lastupdatecheck\");\r\n            }\r\n        });\r\n    }\r\n    else if (wind" +
                    "ow.browsercheck){      \r\n        if($.browser.msie && ($.browser.version < 8)) {\r\n           " +
                    " if (getCookie(\"browsercheck\") != \"0\") {\r\n                Standardpopup(\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("BrowserUpgrade.aspx\", \"Internet Explorer 7 not supported\", function() {\r\n                    " +
                    "//if checkbox notify -> add cookie\r\n                    if ($(\"#chkbrowserupgrade\").prop(\"che" +
                    "cked\")) {\r\n                        setCookie(\"browsercheck\", \"0\", 365);\r\n                    " +
                    "}\r\n                });\r\n            }\r\n        }\r\n    } \r\n    else if(window.showrolechan" +
                    "ges) \r\n    {\r\n        Standardpopup(\"");
            __w.Write(LS.General.PathPrefix());
            // The cloud introduction waits 500 ms and is skipped while #emailCaptureOverlay exists
            // and is visible, so the two overlays are not shown together.
            __w.Write("WebrolesChanges.aspx\", \"Web Role Changes\");\r\n    }\r\n    else if(window.ShowCloudIntroductio" +
                    "n === \'1\') {\r\n        setTimeout(function() {\r\n            if($(\'#emailCaptureOverlay\').lengt" +
                    "h === 0 || $(\'#emailCaptureOverlay\').css(\'display\') === \'none\') {\r\n                StandardDial" +
                    "og(\'");
            __w.Write(LS.General.PathPrefix());
            // Clicking the user-details link while the panel is hidden reloads usersettings.aspx
            // into it each time; clicking while it is shown just hides it.
            __w.Write("MainMaster/CloudIntroduction.aspx\');\r\n            }\r\n        }, 500);\r\n    }\r\n\r\n    /* Star" +
                    "t main menu */\r\n\r\n    $(\"a#userdetails\").on(\"click\", function (event) {\r\n        event.preve" +
                    "ntDefault();\r\n\r\n\r\n        if ($(\"#userdetailsdiv\").css(\"display\") == \"none\") {\r\n            " +
                    "$(\"#userdetailsdiv\").load(\"");
            // The load callback sets the offset and shows the panel only after the content has
            // arrived, so a slow response delays its appearance rather than showing an empty
            // panel.
            __w.Write(LS.General.PathPrefix());
            __w.Write("usersettings.aspx\", function (data) {\r\n                $(\"#userdetailsdiv\").css(\'right\', \'");
            // The right offset is 10 px with UI modernization on and 5 px otherwise; HtmlEncode of
            // an int only yields its digits.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 10 : 5));
            // A mouseup anywhere outside #userdetailsdiv hides it. On horizontal scroll the left
            // navigation and the header are shifted by the scroll amount, using the header's left
            // value read once at ready time: header left 200 and scrollLeft 50 give 150. Then
            // begins the hover-in handler for each .maindropdown, which closes the previous box
            // before opening this one.
            __w.Write("px\');\r\n                $(\"#userdetailsdiv\").show();\r\n            });\r\n        } else {\r\n  " +
                    "          $(\"#userdetailsdiv\").hide();\r\n        }\r\n             \r\n    });\r\n\r\n    //hide user" +
                    "detailspopup\r\n    $(document).mouseup(function (e) {\r\n        var container = $(\"#userdetails" +
                    "div\");\r\n\r\n        if (container.has(e.target).length === 0) {\r\n            container.hide()" +
                    ";\r\n        }\r\n    });\r\n    var headerleft = parseInt($(\'#MenuTOP\').css(\'left\'));\r\n    $(window)." +
                    "scroll(function () {\r\n        $(\'#navLeft\').css({ \'left\': 0 - $(this).scrollLeft() });\r\n     " +
                    "   $(\'#MenuTOP\').css({ \'left\': headerleft - $(this).scrollLeft() });\r\n\r\n    });\r\n\r\n    $(\".mai" +
                    "ndropdown\").hover(function (parameters) {\r\n\r\n        //$(\'#kbsearchpreviewinmenu\').hide();" +
                    "\r\n\r\n        ");
            // With modernization on, a hover over a dropdown whose top sits more than 20 px below
            // its offset parent's top is ignored.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                __w.Write("\r\n            if($(this).position().top > 20) return;\r\n        ");
            }
            // The previously open box (global div) has its label styling reset and is hidden
            // before div is pointed at this dropdown's .menubox. The box is left-aligned under the
            // item unless item left plus table width passes the window edge, then anchored right:
            // left 900, table 300, window 1100 gives 1200 > 1100, so right: 0 is kept.
            __w.Write("\r\n\r\n        if (div != undefined) {\r\n            $(\".wspan\", div.parent()).first().css(\"b" +
                    "ackground-color\", \"\");\r\n            $(\".wspan\", div.parent()).first().css(\"display\", \"" +
                    "\");\r\n            $(\".wspan\", div.parent()).first().css(\"position\", \"\");\r\n            $(\"" +
                    ".wspan\", div.parent()).first().css(\"z-index\", \"9999\");\r\n            div.hide();\r\n        }\r" +
                    "\n        div = $(this).find(\".menubox\");\r\n        var menuboxleft = $(this).offset().left -" +
                    " $(document).scrollLeft();\r\n        div.css({\'right\':\'0px\', \'left\':\'\'});\r\n        div.css(" +
                    "\"top\", $(this).position().top + parseInt(\'");
            // GetMenuHeight() is HTML-encoded and read client-side with parseInt; a non-numeric
            // value would make the computed top NaN, which jQuery's css() does not apply.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetMenuHeight()));
            __w.Write("\') - parseInt(\'");
            // The subtracted amount is 1 px with modernization and 9 px without: with a menu
            // height of 40 and an item top of 0, the box top is 39 or 31.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 1 : 9));
            __w.Write("\'));\r\n        div.show();\r\n        if(menuboxleft + div.find(\'> table\').width() > $(wi" +
                    "ndow).width()) div.css({\'right\':\'0px\', \'left\':\'\'});\r\n        else div.css({\'left\':menubo" +
                    "xleft, \'right\':\'\'});\r\n\r\n        $(\".wspan\", div.parent()).first().css(\"background-color\", " +
                    "\'");
            // The label is highlighted with a CSS variable when modernized or a fixed dark color
            // otherwise, and given relative position and a high z-index so it sits above the
            // opened box.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? "var(--global-neutral-30)" : "#333333"));
            __w.Write("\');\r\n        $(\".wspan\", div.parent()).first().css(\"display\", \"block\");\r\n        $(\"." +
                    "wspan\", div.parent()).first().css(\"position\", \"relative\");\r\n        $(\".wspan\", div.paren" +
                    "t()).first().css(\"z-index\", \"9999\");\r\n\r\n        ");
            // The legacy layout sizes menus in the browser; each menu type (dashboard, reports,
            // assets) is sized on its first hover only, until a window resize clears its flag.
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false)) {
                // Dashboard lists are capped at window height minus 105, 20 px wider when they
                // scroll; reports at height minus 245. The two asset lists share (height - 145 -
                // 100) / 2 - 5 each, and one over its share may take the other's unused room:
                // window 845 gives 295; domains 400 with types 200 gives domains 2×295 - 200 =
                // 390, scrolling. Four more blocks get a quarter of height - 279, counting 26 px
                // of title; small blocks return their room, and oversized ones split the rest
                // equally.
                __w.Write("\r\n\r\n        if(!dashmenucalculated && $(this).data(\'type\') == \'dashboard\') {\r\n            das" +
                        "hmenucalculated = true;\r\n            $(this).find(\'.menubox table tr td div\').css({\'max-he" +
                        "ight\': $(window).height() - 105 + \'px\', \'width\': $(this).find(\'.menubox table tr td div" +
                        " table\').width() + ($(this).find(\'.menubox table tr td div table\').height() > ($(window)." +
                        "height() - 105) ? 20 : 0) + \'px\'});\r\n                 \r\n        }\r\n             \r\n     " +
                        "   if(!menucalculated2 && $(this).data(\'type\') == \'reports\') {\r\n            menucalculat" +
                        "ed2 = true;\r\n            $(\'#reportsonmenu\').css(\'height\', $(window).height() - 245 + \'p" +
                        "x\');\r\n        }\r\n\r\n        if(!menucalculated && $(this).data(\'type\') == \'assets\') {\r\n    " +
                        "    menucalculated = true;\r\n        // set height asset menus hwen the menu first is used" +
                        "\r\n        $(\'.assetMenuItem\').css({ \'height\': \'auto\', \'overflow-y\': \'visible\'});\r\n      " +
                        "  var windowheight = parseInt($(window).height()) - 145;\r\n                 \r\n        var " +
                        "firstcolheights = (windowheight - 100) / 2 - 5;\r\n        var domains = $(\'#domainsMenu\')" +
                        ".height();\r\n        var assettypes = $(\'#assetTypesMenu\').height();\r\n                 \r\n" +
                        "        if(domains > firstcolheights) {\r\n            var subtract = assettypes > firstcolhe" +
                        "ights ? firstcolheights : assettypes;\r\n            subtract = 2 * firstcolheights - subtra" +
                        "ct;\r\n            if(subtract <= domains) $(\'#domainsMenu\').css({ \'height\': subtract + \'px\', " +
                        "\'overflow-y\': \'scroll\' });\r\n        }\r\n        if(assettypes > firstcolheights) {\r\n     " +
                        "       var subtract = domains > firstcolheights ? firstcolheights : domains;\r\n            s" +
                        "ubtract = 2 * firstcolheights - subtract;\r\n            if(subtract <= assettypes) $(\'#as" +
                        "setTypesMenu\').css({ \'height\': subtract + \'px\', \'overflow-y\': \'scroll\' });\r\n        }\r\n     " +
                        "            \r\n        var total = $(window).height() - 71 - 8- 200;  // 71 = topbar, 8= pad" +
                        "ding menu, 200= extra ruimte\r\n        var maxBlockHeight = (total) / 4;\r\n        var as" +
                        "setgroupsHeight = $(\'#assetGroupsMenu\').height();\r\n        var iplocationsHeight = $(\'#ipL" +
                        "ocationsMenu\').height();\r\n        var assetstatesHeight = $(\'#assetStatesMenu\').height()" +
                        ";\r\n        var dyngroupsmenuHeight = $(\'#dynGroupsMenu\').height();\r\n\r\n        var tooBigCount" +
                        " = 0;\r\n        if (assetgroupsHeight + 26 > maxBlockHeight) tooBigCount++; // 26 = padding bl" +
                        "ock + hoogte titel balkje\r\n        if (iplocationsHeight + 26 > maxBlockHeight) tooBigCoun" +
                        "t++;\r\n        if (assetstatesHeight + 26 > maxBlockHeight) tooBigCount++;\r\n        if (dyngro" +
                        "upsmenuHeight + 26 > maxBlockHeight) tooBigCount++;\r\n\r\n        var rest = total;\r\n\r\n\r\n        i" +
                        "f (assetgroupsHeight + 26 < maxBlockHeight) { \r\n            rest -= assetgroupsHeight + 2" +
                        "6;\r\n        }\r\n        if (iplocationsHeight + 26 < maxBlockHeight) {\r\n            rest -=" +
                        " iplocationsHeight + 26;\r\n        }\r\n        if (assetstatesHeight + 26 < maxBlockHeight) {" +
                        "\r\n            rest -= assetstatesHeight + 26;\r\n        }\r\n        if (dyngroupsmenuHeigh" +
                        "t + 26 < maxBlockHeight) {\r\n            rest -= dyngroupsmenuHeight + 26;\r\n        }\r\n\r\n   " +
                        "     var computedHeight = (rest / tooBigCount) - 26;\r\n        if (assetgroupsHeight + 26" +
                        " > maxBlockHeight) {\r\n            if (computedHeight < assetgroupsHeight) {\r\n            " +
                        "    $(\'#assetGroupsMenu\').css({ \'height\': computedHeight + \'px\', \'overflow-y\': \'scroll\' });" +
                        "\r\n            } else {\r\n                $(\'#assetGroupsMenu\').css({ \'height\': assetgroup" +
                        "sHeight + \'px\' });\r\n            }\r\n        }\r\n        if (iplocationsHeight + 26 > maxBlock" +
                        "Height) {\r\n            if (computedHeight < iplocationsHeight) {\r\n                $(\'#ipL" +
                        "ocationsMenu\').css({ \'height\': computedHeight + \'px\', \'overflow-y\': \'scroll\' });\r\n            }el" +
                        "se {\r\n                $(\'#ipLocationsMenu\').css({ \'height\': iplocationsHeight + \'px\' });" +
                        "\r\n            }\r\n        }\r\n        if (assetstatesHeight + 26 > maxBlockHeight) {\r\n     " +
                        "       if (computedHeight < assetstatesHeight) {\r\n                $(\'#assetStatesMenu\').c" +
                        "ss({ \'height\': computedHeight + \'px\', \'overflow-y\': \'scroll\' });\r\n            }else {\r\n       " +
                        "         $(\'#assetStatesMenu\').css({ \'height\': assetstatesHeight + \'px\' });\r\n            }" +
                        "\r\n        }\r\n        if (dyngroupsmenuHeight + 26 > maxBlockHeight) {\r\n            if(comput" +
                        "edHeight < dyngroupsmenuHeight) {\r\n                $(\'#dynGroupsMenu\').css({ \'height\': compu" +
                        "tedHeight  + \'px\', \'overflow-y\': \'scroll\' });\r\n            }else {\r\n                $(\'#dynG" +
                        "roupsMenu\').css({ \'height\': dyngroupsmenuHeight + \'px\'});\r\n            }\r\n        } " +
                        "\r\n    }\r\n    ");
            }
            else {
                // The modernized layout caps the frames holder at window height minus menu height
                // minus 30, clears and focuses the search box and drops stored searches on each
                // opening. The #Maincontent and #Header mouseenter handlers are removed before
                // being added again, since this runs on every hover and would otherwise stack one
                // handler per hover.
                __w.Write("\r\n        var maxMenuHeight = parseInt($(window).height()) - parseInt(\'");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.General.GetMenuHeight()));
                // A 900 px window with a menu height of 60 gives maxMenuHeight 810; a box whose
                // data-minheight is 900 then gets min-height 810.
                __w.Write("\') - 30;\r\n        $(\'.navbar-frames-holder\').css(\'max-height\', maxMenuHeight + \'px\')" +
                        ";\r\n        var minMenuHeight = div.attr(\'data-minheight\');\r\n        if(minMenuHeight !" +
                        "== undefined && parseInt(minMenuHeight) > maxMenuHeight) {\r\n            div.css(\'min-heigh" +
                        "t\', maxMenuHeight);\r\n        }\r\n        var menuSearchInput = div.find(\'.left-navbar-column" +
                        " .navbar-search\');\r\n        if(menuSearchInput !== undefined) {\r\n            menuSearchI" +
                        "nput.val(\'\');\r\n            menuSearchInput.trigger(\'focus\');\r\n        }\r\n\r\n        $(\'.navi" +
                        "gation-popup-list\').attr(\'data-search\', \'\');\r\n\r\n        $(document).off(\'mouseenter\', \'#" +
                        "Maincontent\');\r\n        $(document).on(\'mouseenter\', \'#Maincontent\', function() {      \r" +
                        "\n            resetMainMenuPopups(div);\r\n        });\r\n\r\n        $(document).off(\'mouseente" +
                        "r\', \'#Header\');\r\n        $(document).on(\'mouseenter\', \'#Header\', function() {      \r\n   " +
                        "         resetMainMenuPopups(div);\r\n        });\r\n    ");
            }
            // While a box is open, vertical scroll is pinned to its value at opening. Hover
            // handlers on the box, body, .hidem and .menuitemstext are unbound and rebound so each
            // holds one copy. The empty second function means leaving the item does not close the
            // box; leaving the box, body or .menuitemstext, or entering .hidem, does.
            // resetMainMenuPopups returns on undefined, clears the label beside the global div,
            // removes the #Maincontent and #Header handlers and the scroll lock, then hides its
            // argument.
            __w.Write(" \r\n             \r\n    var scrolltop = $(window).scrollTop();\r\n    $(document).on(\'scroll" +
                    "\', window, function(e) {\r\n        $(window).scrollTop(scrolltop);\r\n    });\r\n             \r\n" +
                    "        $(div).unbind(\'mouseenter mouseleave\');\r\n        div.hover(function (parameters) { " +
                    "}, function (parameters) {\r\n            resetMainMenuPopups(div);\r\n        });\r\n    }, functio" +
                    "n () { }); // out\r\n    $(\"body\").unbind(\'mouseenter mouseleave\');\r\n    $(\"body\").hover(functio" +
                    "n (parameters) { }, function (parameters) { // hover out of page\r\n        resetMainMenuPopup" +
                    "s(div);\r\n    });\r\n    $(\".hidem\").unbind(\'mouseenter mouseleave\');\r\n    $(\".hidem\").hover(functi" +
                    "on (parameters) {\r\n        resetMainMenuPopups(div);\r\n    }, function (parameters) {\r\n    });" +
                    "\r\n         \r\n    $(\".menuitemstext\").unbind(\'mouseenter mouseleave\');\r\n    $(\".menuitemstext\")." +
                    "hover(function (parameters) {\r\n            \r\n    }, function (parameters) {\r\n        resetMain" +
                    "MenuPopups(div);\r\n    });\r\n\r\n    function resetMainMenuPopups(element) {\r\n        if (element " +
                    "== undefined) return;\r\n        $(\".wspan\", div.parent()).first().css(\"background-color\", \"" +
                    "\");\r\n        $(\".wspan\", div.parent()).first().css(\"display\", \"\");\r\n        $(\".wspan\", div" +
                    ".parent()).first().css(\"position\", \"\");\r\n        $(\".wspan\", div.parent()).first().css(\"z-" +
                    "index\", \"9999\");\r\n\r\n        $(document).off(\'mouseenter\', \'#Maincontent\');\r\n        $(docume" +
                    "nt).off(\'mouseenter\', \'#Header\');\r\n\r\n        element.hide();\r\n        $(document).off(\'scroll" +
                    "\');\r\n    }\r\n\r\n    ");
            // Emitted only with modernization on; the handlers are delegated from document, so
            // they cover boxes shown later. Leaving a frame or the right column starts a 50 ms
            // hide held in window.rightColumnTimeout, and entering the column clears it, so moving
            // between them keeps it open. Typing in .navbar-search (arrow keys excluded) refilters
            // 500 ms after the last key with the case-insensitive :Contains selector; Enter opens
            // the selected or first visible link, and Up/Down skip hidden rows unless the pointer
            // is over the list.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                // Hovering a frame cancels any pending hide, while a frame without data-flyoutId
                // schedules one. A new target hides other lists, stores data-target, sizes the
                // list to box height minus 80 and sets widths from data-flyoutWidth or 220 px: 300
                // gives column 300, search 280, links 270. When box left plus 550 passes the
                // window edge, the column is fixed at box left minus its width minus 16. A saved
                // data-search is restored and reapplied, and the default or first link is selected
                // and scrolled into view.
                __w.Write("\r\n        $(document).on(\'mouseover\', \'.navbar-frame\', function() {\r\n            clearT" +
                        "imeout(window.rightColumnTimeout);\r\n            var frameLink = $(this).find(\'> a\');\r\n  " +
                        "          var menubox = $(this).closest(\'.menubox\');\r\n            var leftColumn = me" +
                        "nubox.find(\'.left-navbar-column\');\r\n            var rightColumn = menubox.find(\'.right-n" +
                        "avbar-column\');\r\n            var flyoutId = frameLink.attr(\'data-flyoutId\');\r\n           " +
                        " var flyoutWidth = frameLink.attr(\'data-flyoutWidth\');\r\n            if(flyoutId === undef" +
                        "ined) {\r\n                var menubox = $(this).closest(\'.menubox\');\r\n                var ri" +
                        "ghtColumn = menubox.find(\'.right-navbar-column\');\r\n                slowHideRightColumn(rig" +
                        "htColumn);\r\n            }\r\n            else if(rightColumn.attr(\'data-target\') !== flyoutId" +
                        ") {\r\n                $(\'.navbar-frame > a\').removeClass(\'active\');\r\n                rightCo" +
                        "lumn.find(\'> div\').hide();\r\n                var rightList = rightColumn.find(\'#\' + flyout" +
                        "Id);\r\n                rightColumn.attr(\'data-target\', flyoutId);\r\n                rightLis" +
                        "t.css(\'height\', \'0px\');\r\n                var listHeight = menubox.height() - 80;\r\n       " +
                        "         rightList.css({\'height\': listHeight + \'px\', \'max-height\': listHeight + \'px" +
                        "\'});\r\n                var rightColumnSearchBox = menubox.find(\'.navbar-search\');\r\n\r\n     " +
                        "           rightColumn.show();\r\n                rightList.show();\r\n                righ" +
                        "tList.find(\'> div\').show();\r\n                if(flyoutWidth !== undefined) {\r\n             " +
                        "       rightColumn.css(\'width\', flyoutWidth + \'px\');\r\n                    rightColumnSea" +
                        "rchBox.css(\'width\', (parseInt(flyoutWidth) - 20) + \'px\');\r\n                    rightColumn" +
                        ".find(\'.navbar-link > a\').css(\'width\', (parseInt(flyoutWidth) - 30) + \'px\');\r\n            " +
                        "    }\r\n                else {\r\n                    rightColumn.css(\'width\', \'220px\');" +
                        "\r\n                    rightColumnSearchBox.css(\'width\', \'200px\');\r\n                    r" +
                        "ightColumn.find(\'.navbar-link > a\').css(\'width\', \'190px\');\r\n                }\r\n            " +
                        "    rightColumn.css(\'width\', rightColumn.width() + \'px\');\r\n                \r\n              " +
                        "  if(leftColumn.next().attr(\'class\') === \'right-navbar-column\' && (parseInt(menubox.posit" +
                        "ion().left) + 550) > parseInt($(window).width())) {\r\n                    rightColumn.css(" +
                        "{\r\n                        \'position\': \'fixed\',\r\n                        \'top\': menubox.css(" +
                        "\'top\')+\'px\',\r\n                        \'left\': (parseInt(menubox.position().left) - parseInt" +
                        "(rightColumn.width()) - 16) + \'px\',\r\n                        \'border\': \'1px solid var(-" +
                        "-global-neutral-30)\',\r\n                        \'border-right\': \'1px solid var(--global-neu" +
                        "tral-60)\',\r\n                        \'box-shadow\': \'-15px 4px 25px rgba(176, 178, 181, 0.25)\'\r\n   " +
                        "                 });\r\n                    /* quickfix: setting left twice in case menubox" +
                        " is set to the right */\r\n                    rightColumn.css({\r\n                        \'le" +
                        "ft\': (parseInt(menubox.position().left) - parseInt(rightColumn.width()) - 16) + \'px\'\r\n        " +
                        "            });\r\n                }\r\n\r\n                frameLink.addClass(\'active\');\r\n     " +
                        "           var rightSearch = rightList.attr(\'data-search\');\r\n                if(rightSea" +
                        "rch !== undefined && rightSearch !== \'\') {\r\n                    rightColumnSearchBox.val(ri" +
                        "ghtSearch);\r\n                    rightColumnSearch(rightColumnSearchBox);\r\n                }\r\n  " +
                        "              else {\r\n                    rightColumnSearchBox.val(\'\');\r\n                }" +
                        "\r\n                rightColumnSearchBox.trigger(\'focus\');\r\n                rightColumnSearchBo" +
                        "x.get(0).focus();\r\n\r\n                $(\'.navigation-popup-list .navbar-link a\').removeClass" +
                        "(\'selected\');\r\n                var defaultSelected = rightList.find(\'a[data-defaultselecte" +
                        "d=\"1\"]\');\r\n                rightList.scrollTop(0);\r\n                if(defaultSelected !== un" +
                        "defined && defaultSelected.length > 0) {\r\n                    defaultSelected.addClass(\'s" +
                        "elected\');\r\n                    rightList.scrollTop(defaultSelected.parent().position().top" +
                        ");\r\n                }\r\n                else {\r\n                    rightList.find(\'.navbar-l" +
                        "ink:first-child a\').addClass(\'selected\');\r\n                }\r\n            }\r\n        });\r\n" +
                        "\r\n        $(document).on(\'mouseout\', \'.navbar-frame\', function() {\r\n            var menubox" +
                        " = $(this).closest(\'.menubox\');\r\n            var rightColumn = menubox.find(\'.right-navba" +
                        "r-column\');\r\n            slowHideRightColumn(rightColumn);\r\n        });\r\n\r\n        $(doc" +
                        "ument).on(\'mouseover\', \'.right-navbar-column\', function() {\r\n            clearTimeout(win" +
                        "dow.rightColumnTimeout);\r\n        });\r\n\r\n        $(document).on(\'mouseout\', \'.right-navba" +
                        "r-column\', function() {\r\n            slowHideRightColumn($(this));\r\n        });\r\n\r\n        fu" +
                        "nction slowHideRightColumn(element) {\r\n            window.rightColumnTimeout = setTimeout(" +
                        "\r\n                function() {\r\n                    $(\'.navbar-frame > a\').removeClass" +
                        "(\'active\');\r\n                    element.removeAttr(\'data-target\');\r\n                    e" +
                        "lement.hide();\r\n\r\n                    var menubox = element.closest(\'.menubox\');\r\n           " +
                        "         var possibleMainInput = menubox.find(\'.navbar-search\');\r\n                    if(p" +
                        "ossibleMainInput !== undefined) {\r\n                        possibleMainInput.trigger(\'fo" +
                        "cus\');\r\n                    }\r\n\r\n                    var rightColumn = menubox.find(\'.right" +
                        "-navbar-column\');\r\n                    rightColumn.css({\r\n                        \'position\': " +
                        "\'\',\r\n                        \'top\': \'\',\r\n                        \'left\': \'\',\r\n                   " +
                        "     \'border\': \'\',\r\n                        \'box-shadow\': \'none\'\r\n                    });\r" +
                        "\n                }, 50);\r\n        }\r\n\r\n        $(document).on(\'mouseover\', \'.navigation" +
                        "-popup-list .navbar-link a\', function() {\r\n            $(\'.navigation-popup-list .navbar-l" +
                        "ink a\').removeClass(\'selected\');\r\n            $(this).addClass(\'selected\');\r\n        });\r\n" +
                        "\r\n        $(document).on(\'keyup input\', \'.navbar-search\', function (e) {\r\n            if(e" +
                        ".keyCode !== 40 && e.keyCode !== 39 && e.keyCode !== 38 && e.keyCode !== 37 && e.keyCode !=" +
                        "= 40) {\r\n                var element = $(this);\r\n                clearTimeout(window.rightColu" +
                        "mnSearch);\r\n                window.rightColumnSearch = setTimeout(function () { rightColumn" +
                        "Search(element); }, 500);\r\n            }\r\n        });\r\n\r\n        function rightColumnSearc" +
                        "h(element) {\r\n            var search = element.val();\r\n            var flyoutId = element." +
                        "parent().attr(\'data-target\')\r\n            var rightColumnList = element.parent().find(\'#\' + " +
                        "flyoutId);\r\n            rightColumnList.attr(\'data-search\', search);\r\n\r\n            $(\'.navig" +
                        "ation-popup-list .navbar-link a\').removeClass(\'selected\');\r\n            if (search === \'\')" +
                        " {\r\n                rightColumnList.find(\'> div\').show();\r\n                rightColumnList.f" +
                        "ind(\'> div:first a\').addClass(\'selected\');\r\n            }\r\n            else {\r\n                ri" +
                        "ghtColumnList.find(\'> div\').hide();\r\n                rightColumnList.find(\'> div:Contains(" +
                        "\"\' + search + \'\")\').show();\r\n                rightColumnList.find(\'> div:Contains(\"\' + searc" +
                        "h + \'\"):first a\').addClass(\'selected\');\r\n            }\r\n            rightColumnList.scrol" +
                        "lTop(0);\r\n        }\r\n\r\n        $(document).on(\'mouseenter\', \'.right-navbar-column > div\',"+
                        " function() {\r\n            window.onRightNavBarDiv = true;\r\n        });\r\n        $(document)" +
                        ".on(\'mouseleave\', \'.right-navbar-column > div\', function() {\r\n            window.onRightNav" +
                        "BarDiv = false;\r\n        });\r\n\r\n        $(document).on(\'input keydown\', \'.navbar-search\', f" +
                        "unction (e) {\r\n            var flyoutId = $(this).parent().attr(\'data-target\')\r\n            va" +
                        "r rightColumnList = $(this).parent().find(\'#\' + flyoutId);\r\n            var navbarSearchLi" +
                        "nks = rightColumnList.find(\'> div:visible\');\r\n            if(navbarSearchLinks.length > 0" +
                        ") {\r\n                if(e.which === 13) {\r\n                    var selectedLink = navbarSear" +
                        "chLinks.find(\'.selected\');\r\n                    if(selectedLink !== undefined && selectedLi" +
                        "nk.length > 0) {\r\n                        window.location = selectedLink.attr(\'href\');\r\n        " +
                        "            }\r\n                    else {\r\n                        window.location = navbar" +
                        "SearchLinks.first().find(\'a\').attr(\'href\');\r\n                    }\r\n                }\r\n         " +
                        "       else if(e.keyCode === 40 && !window.onRightNavBarDiv) {\r\n                    var sele" +
                        "ctedItem = navbarSearchLinks.find(\'.selected\');\r\n                    if(selectedItem !== un" +
                        "defined && selectedItem.length > 0) {\r\n                        var selectedItemDiv = selecte" +
                        "dItem.closest(\'div\');\r\n                        var nextItemDiv = selectedItemDiv.next();\r\n   " +
                        "                     while(nextItemDiv !== undefined && nextItemDiv.length > 0 && nextItemD" +
                        "iv.css(\'display\') === \'none\') {\r\n                            nextItemDiv = nextItemDiv.next(" +
                        ");\r\n                        }\r\n                        if(nextItemDiv !== undefined && nextItemD" +
                        "iv.length > 0) {\r\n                            selectedItem.removeClass(\'selected\');\r\n                " +
                        "            nextItemDiv.find(\'a\').addClass(\'selected\');\r\n                            rightCo" +
                        "lumnList.scrollTop(rightColumnList.scrollTop() + nextItemDiv.position().top - 70);\r\n          " +
                        "              }\r\n                    }\r\n                }\r\n                else if(e.keyCode === 38 " +
                        "&& !window.onRightNavBarDiv) {\r\n                    var selectedItem = navbarSearchLinks." +
                        "find(\'.selected\');\r\n                    if(selectedItem !== undefined && selectedItem.length " +
                        "> 0) {\r\n                        var selectedItemDiv = selectedItem.closest(\'div\');\r\n           " +
                        "             var previousItemDiv = selectedItemDiv.prev();\r\n                        while(pre" +
                        "viousItemDiv !== undefined && previousItemDiv.length > 0 && previousItemDiv.css(\'display\')" +
                        " === \'none\') {\r\n                            previousItemDiv = previousItemDiv.prev();\r\n     " +
                        "                   }\r\n                        if(previousItemDiv !== undefined && previousItemD" +
                        "iv.length > 0) {\r\n                            selectedItem.removeClass(\'selected\');\r\n                " +
                        "            previousItemDiv.find(\'a\').addClass(\'selected\');\r\n                            right" +
                        "ColumnList.scrollTop(rightColumnList.scrollTop() + previousItemDiv.position().top - 70);\r\n   " +
                        "                     }\r\n                    }\r\n                }\r\n            }\r\n        });" +
                        "\r\n\r\n        $(document).on(\'mousedown\', \'.navbar-frame\', function(e) {\r\n            if((e.w" +
                        "hich === 1 || e.which === 2) && $(this).find(\'> span\').length === 0) {\r\n                var m" +
                        "enubox = $(this).closest(\'.menubox\');\r\n                var rightColumn = menubox.find(\'.rig" +
                        "ht-navbar-column\');\r\n                var flyoutId = rightColumn.attr(\'data-target\')\r\n        " +
                        "        var rightColumnList = rightColumn.find(\'#\' + flyoutId);\r\n                var navbar" +
                        "SearchLinks = rightColumnList.find(\'> div:visible\');\r\n                if(navbarSearchLinks.l" +
                        "ength > 0) {\r\n                    var selectedLink = navbarSearchLinks.find(\'.selected\');\r" +
                        "\n                    if(selectedLink !== undefined && selectedLink.length > 0) {\r\n         " +
                        "               selectedLink = selectedLink.attr(\'href\');\r\n                    }\r\n          " +
                        "          else {\r\n                        selectedLink = navbarSearchLinks.first().find(\'a\'" +
                        ").attr(\'href\');\r\n                    }\r\n\r\n                    if(e.which === 2) {\r\n             " +
                        "           window.open(selectedLink);\r\n                    }\r\n                    else {\r\n      " +
                        "                  window.location = selectedLink;\r\n                    }\r\n                }\r" +
                        "\n            }\r\n        });\r\n\r\n        $(document).on(\'mouseenter\', \'#TrialMessage img\', func" +
                        "tion() {\r\n            $(\'.menubox\').hide();\r\n            window.licensePopupHover = true;\r" +
                        "\n            $(\'#LicensePopup\').show();\r\n        });\r\n\r\n        $(document).on(\'mouseenter\'," +
                        " \'#LicensePopup\', function() {\r\n            window.licensePopupHover = true;\r\n        });\r\n\r" +
                        "\n        $(document).on(\'mouseleave\', \'#LicensePopup\', function(e) {\r\n            $(\'#Licen" +
                        "sePopup\').hide();\r\n            window.licensePopupHover = false;\r\n        });\r\n\r\n        $(do" +
                        "cument).on(\'mouseleave\', \'#TrialMessage img\', function() {\r\n            window.licensePop" +
                        "upHover = false;\r\n            setTimeout(function() {\r\n                if(!window.licensePo" +
                        "pupHover) {\r\n                    $(\'#LicensePopup\').hide();\r\n                }\r\n            }," +
                        " 1000);\r\n        });\r\n\r\n        $(document).on(\'mousemove\', \'.maindropdown *\', function(e) " +
                        "{\r\n            var menubox = $(this).closest(\'.maindropdown\').find(\'.menubox\');\r\n          " +
                        "  if(parseInt(menubox.css(\'top\')) !== 0) menubox.show();\r\n        });\r\n    ");
            }
            // Runs only when window.bannershown is set: the banner text is fetched from
            // customdata/ plus window.banner and shown in a confirm dialog; accepting posts
            // bannershown, declining logs the user out through login.aspx?lo=1.
            __w.Write("\r\n\r\n    /* End main menu */\r\n\r\n    if(window.bannershown)\r\n    {\r\n        $.get(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("customdata/\' + window.banner, function(data) {\r\n            CustomConfirmdialog(data, function(" +
                    "conf) {\r\n                if (conf) {\r\n                    $.post(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("AssetActions.aspx?action=bannershown\');\r\n                } else window.location = \'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("login.aspx?lo=1\';\r\n            }, \'");
            // The third argument to CustomConfirmdialog is "3" when the current user's CustomAuth
            // is true and "2" otherwise.
            __w.Write((LS.User.Current().CustomAuth ? "3" : "2"));
            // Fallback indexOf and Object.keys are defined only where the browser lacks them;
            // indexOf turns a negative start into an offset from the end, so
            // ['a','b','c'].indexOf('c', -1) starts at -1 + 3 = 2 and returns 2. Becoming visible
            // triggers an immediate heartbeat and a 60-second interval calls it too; heartbeat
            // itself checks isActive. setCookie writes an expiry exdays from now with the value
            // passed through escape().
            __w.Write("\');\r\n        });\r\n    }\r\n\r\n         \r\n    //Add indexOf function to Array object in IE7 & " +
                    "IE8\r\n    if (!Array.prototype.indexOf)\r\n    {\r\n        Array.prototype.indexOf = function(ele" +
                    "t /*, from*/)\r\n        {\r\n        var len = this.length >>> 0;\r\n\r\n        var from = Number(arg" +
                    "uments[1]) || 0;\r\n        from = (from < 0)\r\n                ? Math.ceil(from)\r\n               " +
                    " : Math.floor(from);\r\n        if (from < 0)\r\n            from += len;\r\n\r\n        for (; from <" +
                    " len; from++)\r\n        {\r\n            if (from in this &&\r\n                this[from] === elt)" +
                    "\r\n            return from;\r\n        }\r\n        return -1;\r\n        };\r\n    }\r\n         \r\n  " +
                    "  //Add keys function to object in IE7 & IE8\r\n    if (!Object.keys) {\r\n        Object.keys =" +
                    " function(obj) {\r\n        var keys = [];\r\n\r\n        for (var i in obj) {\r\n            if (obj" +
                    ".hasOwnProperty(i)) {\r\n            keys.push(i);\r\n            }\r\n        }\r\n\r\n        return key" +
                    "s;\r\n        };\r\n}\r\n\r\nVisibility.change(function (e, state) {\r\n    window.isActive = \'visib" +
                    "le\' == Visibility.state();\r\n    if(window.isActive) {\r\n        heartbeat();\r\n    }\r\n});\r\n    " +
                    "        \r\n    setInterval(function () {\r\n    heartbeat();\r\n    }, 60000);\r\n\r\n\r\n    notificat" +
                    "ionsListDisplay();\r\n    notificationsInit();\r\n\r\n    //datepicker translated\r\n    $.datepicker.s" +
                    "etDefaults($.datepicker.regional[\"variable\"]);\r\n});\r\n// END DOC READY\r\n\r\nfunction showDepreca" +
                    "tedBrowserWarning() {\r\n    Standardpopup(window.pathPrefix + \'globalActions.aspx?action=brows" +
                    "erdeprecation\', \'Browser Not Supported\', function() {\r\n        $.post(window.pathPrefix + \'g" +
                    "lobalActions.aspx?action=browserdeprecationshown\')\r\n    }, 1000);\r\n}\r\n\r\nfunction showDeprecate" +
                    "dBrowserError() {\r\n    Standardpopup(window.pathPrefix + \'globalActions.aspx?action=browsernot" +
                    "supported\', \'Browser Not Supported\', function() {}, 1000);\r\n}\r\n\r\nfunction setCookie(c_name,va" +
                    "lue,exdays)\r\n{\r\n    var exdate=new Date();\r\n    exdate.setDate(exdate.getDate() + exdays);\r\n  " +
                    "  var c_value=escape(value) + ((exdays==null) ? \"\" : \"; expires=\"+exdate.toUTCString());\r\n    do" +
                    "cument.cookie=c_name + \"=\" + c_value + \"");
            // The secure attribute is fixed when the script is rendered: if the script itself was
            // fetched over HTTPS, every cookie setCookie writes carries "; secure".
            __w.Write((Request.IsSecureConnection ? "; secure" : ""));
            // getCookie splits document.cookie on ';', trims each name and returns the unescaped
            // value of the first match, or undefined when none matches: with "a=1;
            // browsercheck=0", getCookie("browsercheck") gives "0". The reports filter waits 500
            // ms after the last key and shows rows whose second cell matches :Contains, defined
            // here as a case-insensitive substring test on the element text. A resize clears the
            // three sizing flags and hides user details, and one resize is triggered at load.
            __w.Write("\";\r\n}\r\nfunction getCookie(c_name)\r\n{\r\n    var i,x,y,ARRcookies=document.cookie.split(\";\"" +
                    ");\r\n    for (i=0;i<ARRcookies.length;i++)\r\n    {\r\n        x=ARRcookies[i].substr(0,ARRcookies" +
                    "[i].indexOf(\"=\"));\r\n        y=ARRcookies[i].substr(ARRcookies[i].indexOf(\"=\")+1);\r\n        x=x.rep" +
                    "lace(/^\\s+|\\s+$/g,\"\");\r\n        if (x==c_name)\r\n        {\r\n            return unescape(y);\r\n      " +
                    "  }\r\n    }\r\n                 \r\n}\r\n     \r\n// reports filter\r\n$(document).on(\'keyup\', \'#mainre" +
                    "portssearch\', function () {\r\n    clearTimeout(window.timeout);\r\n    window.timeout = setTimeo" +
                    "ut(function () { getReportsMain(); }, 500);\r\n});\r\n    \r\nfunction getReportsMain() {\r\n    var" +
                    " search = $(\'#mainreportssearch\').val();\r\n    if(search == \'\') $(\"#mainreports tbody tr\").show()" +
                    ";\r\n    else {\r\n        $(\"#mainreports tbody tr\").hide();\r\n        $(\"#mainreports tbody tr td" +
                    ":nth-child(2):Contains(\'\" + search + \"\')\").parent().show();\r\n    }\r\n}\r\n    \r\njQuery.expr[\':\'" +
                    "].Contains = function (a, i, m) {\r\n    return (a.textContent || a.innerText || \"\").toUpperCase" +
                    "().indexOf(m[3].toUpperCase()) >= 0;\r\n};\r\n    \r\nif(/chrome/.test(navigator.userAgent.toLowerC" +
                    "ase())) $(\'#mainreportssearch a\').css(\'display\', \'inline-block\');\r\n     \r\n// menu reset\r\n$(windo" +
                    "w).resize(function() {\r\n    menucalculated = false;\r\n    menucalculated2 = false;\r\n    dashme" +
                    "nucalculated = false;\r\n    $(\"#userdetailsdiv\").hide();\r\n});\r\n$(window).resize();\r\n\r\n        " +
                    "\r\n        function heartbeat() {\r\n        if (window.isActive) {\r\n            ");
            // Only requests with agent=1 or canconfigure=1 get the data refresh; for everyone else
            // an active heartbeat is just a SessionHeartbeat.ashx request.
            if (((Request["agent"] == "1") 
                        || (Request["canconfigure"] == "1"))) {
                // The new notification bar is used only when both UI modernization and the toggle
                // provider's IsUiNotificationsEnabled are on; otherwise the legacy panels are
                // rebuilt in the browser from the same RefreshCache.aspx reply.
                if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    // #BarTool is reloaded from MenuNotifications.aspx only while none of the five
                    // panels is visible, so a panel the user has open is not replaced under them.
                    __w.Write("\r\n                    if(!$(\'#licensewarningsdiv\').is(\":visible\") && !$(\'#scanserv" +
                            "ernotificationsdiv\').is(\":visible\") && !$(\'#unassignedticketsdiv\').is(\":visible\") && " +
                            "!$(\'#eventremindersdiv\').is(\":visible\") && !$(\'#notificationsdiv\').is(\":visible\")) {" +
                            "\r\n                        $(\'#BarTool\').load(\'");
                    __w.Write(LS.General.PathPrefix());
                    // notificationsListDisplay runs in the load callback, after the new markup is
                    // in place, so the positions apply to the new elements.
                    __w.Write("MainMaster/MenuNotifications.aspx\', function() {\r\n                            notifica" +
                            "tionsListDisplay();\r\n                        });\r\n                    }\r\n           " +
                            "         \r\n                    $.getJSON(\'");
                    __w.Write(LS.General.PathPrefix());
                    // In this layout only the tab counts and the BuildingIndex flag are taken from
                    // the RefreshCache.aspx reply.
                    __w.Write("helpdesk/RefreshCache.aspx\', function(data) {\r\n                        ");
                    if ((Request["agent"] == "1")) {
                        // TabTicketCount is flattened by stringifying it, dropping quotes and
                        // braces, then splitting on ',' and ':': {"12":3,"15":0} becomes
                        // [["12","3"],["15","0"]]. A count span is appended to #filtertab12 when
                        // it has none and its parent is not the selected tab; an existing span is
                        // updated in place. Keys and counts must contain no commas or colons for
                        // the split to line up.
                        __w.Write("\r\n                            /* filtertabs */\r\n                            data" +
                                ".TabTicketCount = JSON.stringify(data.TabTicketCount).replace( /\\\"/g , \'\').repla" +
                                "ce(\'{\', \'\').replace(\'}\', \'\').split(\',\');\r\n                            for (v" +
                                "ar i = 0; i < data.TabTicketCount.length; i++) {\r\n                                " +
                                "data.TabTicketCount[i] = data.TabTicketCount[i].split(\':\');\r\n                    " +
                                "            if ($(\'#filtertab\' + data.TabTicketCount[i][0]).length > 0) {\r\n                " +
                                "                    if ($(\'#filtertab\' + data.TabTicketCount[i][0] + \' .otherfil" +
                                "teramount\').length == 0) {\r\n                                        if (!$(\'#fil" +
                                "tertab\' + data.TabTicketCount[i][0]).parent().hasClass(\'selectedtab\')) $(\'#filte" +
                                "rtab\' + data.TabTicketCount[i][0]).append(\'<span class=\"otherfilteramount\"> (" +
                                "\' + data.TabTicketCount[i][1] + \')</span>\');\r\n                                    }" +
                                "\r\n                                    else {\r\n                                        $(\'" +
                                "#filtertab\' + data.TabTicketCount[i][0] + \' .otherfilteramount\').html(\'(\' + data" +
                                ".TabTicketCount[i][1] + \')\');\r\n                                    }\r\n           " +
                                "                     }\r\n                            }\r\n                        ");
                    }
                    // .buildingindex is shown whenever the reply flags BuildingIndex and hidden
                    // otherwise.
                    __w.Write("\r\n\r\n                        if (data.BuildingIndex) \r\n                        {\r\n" +
                            "                            $(\'.buildingindex\').show();\r\n                        }\r" +
                            "\n                        else \r\n                        {\r\n                            $" +
                            "(\'.buildingindex\').hide();\r\n                        }\r\n                    });\r\n     " +
                            "           ");
                }
                else {
                    // Legacy path: each heartbeat rebuilds the notification, unassigned-ticket,
                    // tab and event panels from one RefreshCache.aspx reply.
                    __w.Write("\r\n                $.getJSON(\'");
                    __w.Write(LS.General.PathPrefix());
                    __w.Write("helpdesk/RefreshCache.aspx\', function(data) {\r\n                    ");
                    // The notification list, unassigned tickets, tab counts and events are built
                    // for agents only; configurers go on to the scan-server notices.
                    if ((Request["agent"] == "1")) {
                        // The list's scroll offset is saved before its rows are removed and
                        // restored after the rebuild, so a refresh does not jump the list back to
                        // the top.
                        __w.Write("\r\n\r\n                    /* notifications */\r\n                    var notifi" +
                                "cationScrollPosition = $(\'#notificationsdiv\').scrollTop();\r\n                    $" +
                                "(\'#notificationsdiv table tbody tr\').remove();\r\n                    var lastdate =" +
                                " \'\';\r\n                    var text;\r\n                    var curu = \'");
                        // The current user's id, HTML-encoded into a JavaScript string, is
                        // compared with each notification's UserID below.
                        __w.Write(System.Web.HttpUtility.HtmlEncode(LS.User.Current().UserId));
                        // Notifications are sorted newest first and at most 200 rows are added;
                        // returning true inside $.each skips to the next item. Once a notification
                        // by the current user is met, its ticket goes on the ignore list, so it
                        // and all older ones for that ticket are dropped: ticket 7 with 10:00 by
                        // another agent, 09:00 by the user and 08:00 by another shows only the
                        // 10:00 row.
                        __w.Write("\';\r\n                    var ignore = new Array();\r\n                    var notification" +
                                "Count;\r\n                    \r\n                    var sortedNotifiations = new " +
                                "Array();\r\n                    $.each(data.Notifications, function () {       \r\n " +
                                "                       sortedNotifiations.push(this);\r\n                    });\r\n" +
                                "                    sortedNotifiations.sort(function(a, b) {return Date.parse(ne" +
                                "w Date(b.Date)) - Date.parse(new Date(a.Date))});\r\n                    \r\n       " +
                                "             var count = 1;\r\n                    $.each(sortedNotifiations, func" +
                                "tion() {\r\n                        if(count > 200) return true;\r\n                " +
                                "        if ($.inArray(this.TicketID, ignore) != -1) {\r\n                            ret" +
                                "urn true;\r\n                        }\r\n                        if (this.UserID == cur" +
                                "u) {\r\n                            ignore.push(this.TicketID);\r\n                   " +
                                "         return true;\r\n                        }\r\n                        var tr;\r\n   " +
                                "                     tr = $(\'<tr class=\"popup\" rel=\"hdi||\' + this.TicketID + \'\" data-tid=" +
                                "\"\' + this.TicketID + \'\"><td valign=\"top\"><img alt=\"\" src=\"");
                        // Icon paths are fixed when the script is rendered; the first icon is
                        // hidden and the tick carries notificationcheck, the class the clear
                        // handler is bound to.
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("images/notification.png\" align=\"top\" style=\"margin: 1px 7px 7px; visibility: hidde" +
                                "n;\"\\/><br\\/><img title=\"clear\" alt=\"\" src=\"");
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("images/tick.png\" class=\"notificationcheck btn\" align=\"top\" style=\"margin: 1px 7px" +
                                " 7px;\"\\/><\\/td><\\/tr>\');\r\n                        text = \'<td width=\"100%\"><a cla" +
                                "ss=\"stoppropagation\" style=\"display: block;\" href=\"");
                        __w.Write(LS.General.PathPrefix());
                        // Apostrophes are stripped from the subject before htmlEncode. The
                        // notificationhistoryid div carries the id that the clear handler collects
                        // and posts back.
                        __w.Write("helpdesk/Ticket.aspx?tid=\' + this.TicketID + \'\"><div><b class=\"notificationtitle\" sty" +
                                "le=\"margin-bottom: 4px;\";>#\' + this.TicketID + \': \' + htmlEncode(this.Subject.replace( /\'/" +
                                "g , \'\')) + \'<\\/b><\\/div><div>\';\r\n                        text += makeTicketHis" +
                                "toryItem(this.TypeID, this.Action, this.ActionName, this.Type, this.IconColor, \'" +
                                "\', \'\', this.RuleName);\r\n                        text += \'<\\/div><div class=\"noti" +
                                "ficationhistoryid\">\' + this.HistoryID + \'<\\/div>\';\r\n\r\n                        tr.a" +
                                "ppend(text + \'<div>\' + ((this.TypeID == historyType.DispatcherRuleApplied ? \'\' :" +
                                " \' \' + htmlEncode(\'");
                        // The "by <name>" suffix is left out for rows whose TypeID is
                        // DispatcherRuleApplied.
                        __w.Write(LS.Tr.Do("by", LS.Tr.TranslationEncoding.HtmlEncode));
                        __w.Write("\') + \' <b>\' + this.Name + \'<\\/b>\') + \'<\\/div><div style=\"font-size: 11px;\">@\' + (l" +
                                "astdate == \'\' ? $.dateFormat.date(this.Date, \"");
                        __w.Write(LS.User.Current().DateTimeFormat);
                        // The badge counts every key in data.Notifications, including ones skipped
                        // above as the user's own or past 200, so it can exceed the rows shown: 3
                        // received with 1 skipped gives a badge of 3 and 2 rows. A count of 0
                        // hides the badge and adds an empty-state row.
                        __w.Write("\") : lastdate) + \'<\\/div><\\/a><\\/td>\') + \'<\\/div>\');\r\n                        $(\'#" +
                                "notificationsdiv table tbody\').append(tr);\r\n                        count++;\r\n" +
                                "                    });\r\n\r\n                    $(\'#notificationsdiv\').scrollTop(n" +
                                "otificationScrollPosition);\r\n                    notificationCount = Object.keys" +
                                "(data.Notifications).length;\r\n                    $(\'#notifications span\').html(" +
                                "notificationCount > 0 ? notificationCount : \'\');\r\n                    if (notificat" +
                                "ionCount > 0) $(\'#notifications span\').show();\r\n                    else {\r\n    " +
                                "                    $(\'#notifications span\').hide();\r\n                        $(\'#" +
                                "notificationsdiv table tbody\').append(\'<tr><td style=\"padding-left:5px\">\' + htmlE" +
                                "ncode(\'");
                        __w.Write(LS.Tr.Do("No notifications", LS.Tr.TranslationEncoding.HtmlEncode));
                        __w.Write("\') + \'.<\\/td><\\/tr>\');\r\n                    }\r\n                    \r\n         " +
                                "           \r\n                    $(\'#notifications > a img\').attr(\'src\', \'");
                        __w.Write(LS.General.PathPrefix());
                        // Unassigned tickets are built into one HTML string and swapped in whole;
                        // the inner div's scroll offset is saved first and restored after the
                        // swap.
                        __w.Write("images/notification.png\');\r\n\r\n                    /* unassigned */\r\n        " +
                                "            var table = \'<div><table cellpadding=\"1\" style=\"width: 100%;\"><tbody" +
                                ">\';\r\n                    $.each(data.Unassigned, function(key, value) {\r\n       " +
                                "                 table += \'<tr class=\"popup\" rel=\"hdi||\' + this.TicketID + \'\" da" +
                                "ta-tid=\"\' + this.TicketID + \'\"><td valign=\"top\"><img style=\"margin: 1px 7px 7px;" +
                                "\" src=\"");
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("images/full-star.png\" alt=\"New\"\\/><\\/td>\';\r\n                        table += \'" +
                                "<td width=\"100%\"><a class=\"stoppropagation\" style=\"display: block;\" href=\"");
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("helpdesk/Ticket.aspx?tid=\' + this.TicketID + \'\"><b style=\"width: 100%;\">#\' + this." +
                                "TicketID + \': \' + htmlEncode(this.Subject) + \'<\\/b>\';\r\n                        table += \'<div s" +
                                "tyle=\"margin-top: 5px; color:\' + this.TypeColor + \';\"><img align=\"absbottom\" al" +
                                "t=\"\" src=\"");
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("helpdesk/icons/\' + this.Icon + \'\"\\/>&nbsp;\' + $(\'<div/>\').text(this.TypeName)." +
                                "html() + \'<\\/div>\';\r\n                        table += \'<div style=\"font-size: " +
                                "11px; margin-top: 5px;\">@\' + $.dateFormat.date(this.Date, \"");
                        __w.Write(LS.User.Current().DateTimeFormat);
                        // A narrow cell colored with the ticket's priority color marks each
                        // unassigned row.
                        __w.Write("\") + \'<\\/div><\\/a><\\/td>\';\r\n                        table += \'<td height=\"100%\">" +
                                "<div style=\"min-height: 56px; height: 100%; width: 5px; height: 100%; background-" +
                                "color: \' + this.Priority.Color + \'; color: \' + this.Priority.Color + \'; margin: 0" +
                                "px;\">.<\\/div><\\/td><\\/tr>\';\r\n                    });\r\n\r\n                    var u" +
                                "nassignedScrollPosition = $(\'#unassignedticketsdiv div\').scrollTop();\r\n          " +
                                "          $(\'#unassignedticketsdiv div\').remove();\r\n                    $(\'#un" +
                                "assignedtickets span\').html(Object.keys(data.Unassigned).length > 0 ? Object.keys" +
                                "(data.Unassigned).length : \'\');\r\n                    if (Object.keys(data.Unassign" +
                                "ed).length > 0) {\r\n                        $(\'#unassignedtickets span\').show()" +
                                ";\r\n                    } else {\r\n                        $(\'#unassignedtickets " +
                                "span\').hide();\r\n                        table += \'<tr><td>\' + htmlEncode(\'");
                        __w.Write(LS.Tr.Do("No new tickets", LS.Tr.TranslationEncoding.HtmlEncode));
                        __w.Write("\') + \'.<\\/td><\\/tr>\';\r\n                    }\r\n                    $(\'#unassigne" +
                                "dticketsdiv\').append(table + \'<\\/tbody><\\/table><\\/div>\');\r\n                    " +
                                "$(\'#unassignedticketsdiv div\').scrollTop(unassignedScrollPosition);\r\n            " +
                                "        $(\'#unassignedtickets > a img\').attr(\'src\', \'");
                        __w.Write(LS.General.PathPrefix());
                        // Same tab-count parsing as the agent block above. The event list is
                        // rebuilt only while eventsOpen is false, so an event panel the user has
                        // open keeps its rows and any snooze choice being made.
                        __w.Write("images/full-star.png\');\r\n\r\n\r\n                    /* filtertabs */\r\n                 " +
                                "   data.TabTicketCount = JSON.stringify(data.TabTicketCount).replace( /\\\"/g , \'\').re" +
                                "place(\'{\', \'\').replace(\'}\', \'\').split(\',\');\r\n                    for (var i = 0; " +
                                "i < data.TabTicketCount.length; i++) {\r\n                        data.TabTicketCoun" +
                                "t[i] = data.TabTicketCount[i].split(\':\');\r\n                        if ($(\'#filtert" +
                                "ab\' + data.TabTicketCount[i][0]).length > 0) {\r\n                            if ($(" +
                                "\'#filtertab\' + data.TabTicketCount[i][0] + \' .otherfilteramount\').length == 0) {\r\n " +
                                "                               if (!$(\'#filtertab\' + data.TabTicketCount[i][0]).pare" +
                                "nt().hasClass(\'selectedtab\')) $(\'#filtertab\' + data.TabTicketCount[i][0]).append(\'" +
                                "<span class=\"otherfilteramount\"> (\' + data.TabTicketCount[i][1] + \')</span>\');\r\n    " +
                                "                        }\r\n                            else {\r\n                        " +
                                "        $(\'#filtertab\' + data.TabTicketCount[i][0] + \' .otherfilteramount\').html(\'" +
                                "(\' + data.TabTicketCount[i][1] + \')\');\r\n                            }\r\n                 " +
                                "       }\r\n                    }\r\n\r\n                    if (!eventsOpen) {\r\n                     " +
                                "   /* events */\r\n                        $(\'#eventremindersdiv table tr\').remove()" +
                                ";\r\n                        if (data.EventReminders.length == 0) {\r\n                 " +
                                "           eventsOpen = false;\r\n                        } else $(\'#eventreminders\').c" +
                                "ss(\'visibility\', \'\');\r\n\r\n                        var nextDateFormat;\r\n                    " +
                                "    for (var j = 0; j < data.EventReminders.length; j++) {\r\n                      " +
                                "      \r\n                            if(data.EventReminders[j].Event.IsAllDay) {\r\n                 " +
                                "               nextDateFormat = \'");
                        // All-day events format their date with the user's short date pattern and
                        // others with the short date-time pattern, both as moment format strings
                        // from GetJMoment.
                        __w.Write(LS.User.Current().GetJMoment(LS.Enums.DateTimeFormats.DateShort, false, true, false));
                        __w.Write("\';\r\n                            }else {\r\n                                nextDateFormat = \'");
                        __w.Write(LS.User.Current().GetJMoment(LS.Enums.DateTimeFormats.DateTimeShort, false, true, false));
                        // ReminderTypes decide the row: containing 0 gives class reminder,
                        // otherwise eventInfo; containing 4 or 5 gives a non-clickable
                        // removedevent row, otherwise a popup row with rel cal|| plus EventID.
                        // Without 0 the icon suffix is _delete when 5 is present, else _edit; with
                        // 0 it is _repeat for repeating events, else none. So [5] gives eventInfo,
                        // removedevent and date_delete.png.
                        __w.Write("\';\r\n                            }\r\n                            \r\n                      " +
                                "      var reminderOrInfo = $.inArray(0, data.EventReminders[j].ReminderTypes) !=" +
                                " -1 ? \'reminder\' : \'eventInfo\';\r\n                            var event = \'<tr title=" +
                                "\"\' + data.EventReminders[j].Event.Title + \'\" \';\r\n                            if($" +
                                ".inArray(5, data.EventReminders[j].ReminderTypes) == -1 && $.inArray(4, data.EventReminde" +
                                "rs[j].ReminderTypes) == -1) event += \'class=\"popup eventRow \'+reminderOrInfo+\'\" data-" +
                                "id=\"\' + data.EventReminders[j].Event.EventID + \'\" rel=\"cal||\' + data.EventReminders[j]" +
                                ".Event.EventID + \'\"\';\r\n                            else event += \'class=\"removedeven" +
                                "t eventRow \'+reminderOrInfo+\'\" style=\"cursor: default; background-color: #ffffff;\"\';" +
                                "\r\n                            event += \'><td valign=\"top\"><img src=\"");
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("images/date\';\r\n                            event += $.inArray(0, data.EventReminder" +
                                "s[j].ReminderTypes) == -1 ? ($.inArray(5, data.EventReminders[j].ReminderTypes) != -1" +
                                " ? \"_delete\" : \"_edit\") : (data.EventReminders[j].Event.IsRepeating ? \"_repeat\" : \"" +
                                "\");\r\n                            event += \'.png\" align=\"absbottom\" width=\"16\" heigh" +
                                "t=\"16\" style=\"padding-top: 1px;\"/></td><td style=\"padding-right: 7px;white-spac" +
                                "e: nowrap;\">\';\r\n                            if ($.inArray(5, data.EventReminders[j" +
                                "].ReminderTypes) == -1 && $.inArray(4, data.EventReminders[j].ReminderTypes) ==-1) e" +
                                "vent += \'<a class=\"stoppropagation\" style=\"display: inline-block;vertical-align: mi" +
                                "ddle; width: 313px;\" href=\"");
                        __w.Write(LS.General.PathPrefix());
                        // Rows without type 0 show who changed the event and when, with a tick
                        // button that posts checkevent. Rows with type 0 show DueString, in red
                        // once the event start has passed, plus snooze and dismiss controls.
                        __w.Write("Calendar/Default.aspx?reid=\' + data.EventReminders[j].Event.EventID + \'&edit=1\">\';\r" +
                                "\n                            if($.inArray(0, data.EventReminders[j].ReminderTypes) == -" +
                                "1) {\r\n                                event += \'<div style=\"display: inline-block; ma" +
                                "x-width: 290px;width: 290px;vertical-align: middle\">\';\r\n\r\n                            " +
                                "    event += \'<div><b style=\"white-space: nowrap;text-overflow: ellipsis;max-width" +
                                ": 310px;overflow: hidden;display: inline-block;\">\' + data.EventReminders[j].Event." +
                                "Title + \'</b></div>\';\r\n                                event += \'<div style=\"max-wid" +
                                "th: 310px;\">\' + (new moment(data.EventReminders[j].Event.Start).format(nextDateFor" +
                                "mat) + (data.EventReminders[j].Event.IsAllDay ? (\' (\' + htmlEncode(\'");
                        __w.Write(LS.Tr.Do("all day", LS.Tr.TranslationEncoding.HtmlEncode));
                        // Summary is appended after a comma only when it is neither empty nor
                        // null.
                        __w.Write("\') + \')\') : \'\')) + (data.EventReminders[j].Event.Summary != \'\' && data.EventRemind" +
                                "ers[j].Event.Summary != null ? (\', \' + data.EventReminders[j].Event.Summary) : " +
                                "\'\') + \'</div>\';\r\n                                event += \'<div style=\"max-width: 3" +
                                "10px;white-space: normal\"><b style=\"color: #334499; font-weight: normal;\">\';\r\n   " +
                                "                             event += htmlEncode(data.EventReminders[j].ReminderT" +
                                "ypeString) + \' \' + htmlEncode(\'");
                        __w.Write(LS.Tr.Do("by", LS.Tr.TranslationEncoding.HtmlEncode));
                        __w.Write("\') + \' \' + data.EventReminders[j].User.Name + \'.</b>&nbsp;\';\r\n                   " +
                                "             event += \'<b style=\"color: #334499; font-weight: normal; font-size: 11p" +
                                "x;\">@\' + new moment(data.EventReminders[j].ChangeDate).format(\"");
                        __w.Write(LS.User.Current().GetJMoment(LS.Enums.DateTimeFormats.DateTimeShort, false, true, false));
                        __w.Write("\") + \'</b>\';\r\n                                event += \'</div>\';\r\n                         " +
                                "       event += \'</div>\';\r\n                                if ($.inArray(5, data.Ev" +
                                "entReminders[j].ReminderTypes) == -1 && $.inArray(4, data.EventReminders[j].ReminderTy" +
                                "pes) == -1) event += \'</a>\';\r\n                                event += \'<div style=\"te" +
                                "xt-align: right; width: 70px; vertical-align: middle; display: inline-block\">\';\r" +
                                "\n                                event += \'<b class=\"btn checkevent\" style=\"displ" +
                                "ay:inline-block; margin-left: 10px;\" data-id=\"\' + data.EventReminders[j].Event.Even" +
                                "tID + \'\" data-info=\"\' + data.EventReminders[j].ReminderID + \'\" title=\"clear\"><img a" +
                                "lt=\"\" src=\"");
                        __w.Write(LS.General.PathPrefix());
                        __w.Write("images/tick.png\"/></b>\';\r\n                                event += \'</div>\';\r\n\t\t " +
                                "                   } else\r\n\t\t                    {\r\n                                event " +
                                "+= \'<b style=\"white-space: nowrap;text-overflow: ellipsis;max-width: 300px;overflow" +
                                ": hidden;display: inline-block;\">\' + data.EventReminders[j].Event.Title + \'</b>\';\r" +
                                "\n                                event += \'<div style=\"max-width: 300px;\">\' + (new" +
                                " moment(data.EventReminders[j].Date).format(nextDateFormat) + (data.EventReminders[j]." +
                                "Event.IsAllDay ? \' (\' + htmlEncode(\'");
                        __w.Write(LS.Tr.Do("all day", LS.Tr.TranslationEncoding.HtmlEncode));
                        __w.Write("\') + \')\' : \'\')) + (data.EventReminders[j].Event.Summary != \'\' && data.EventRemind" +
                                "ers[j].Event.Summary != null ? (\', \' + data.EventReminders[j].Event.Summary) : " +
                                "\'\') + \'</div>\';\r\n                                event += \'<div style=\"max-width: 3" +
                                "00px;\' + (new moment(data.EventReminders[j].Event.Start) < new Date() ? \'color: red;" +
                                "\' : \'\') + \'\">\' + data.EventReminders[j].DueString + \'</div>\';\r\n                        " +
                                "        if ($.inArray(5, data.EventReminders[j].ReminderTypes) == -1 && $.inArray(4" +
                                ", data.EventReminders[j].ReminderTypes) == -1) event += \'</a>\';\r\n                     " +
                                "           event += \'<div ");
                        // The fixed 383 px width is written unless both modernization and the
                        // notifications toggle are on.
                        if (((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false) 
                                    || (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled == false))) {
                            __w.Write("style=\"width: 383px;\"");
                        }
                        // The snooze dropdown is a copy of the page's #snoozeselect options, so
                        // its choices come from that element.
                        __w.Write(">\';\r\n                                event += \'<select class=\"snoozeselect stylis" +
                                "h\" style=\"width: 175px; float: left;\">\' + $(\'#snoozeselect\').clone().html() + \'<" +
                                "/select>\';\r\n                                event += \'<div style=\"margin-left: 5p" +
                                "x; float: left;\" href=\"#\" rel=\"\' + data.EventReminders[j].Event.EventID + \'\" class=\"" +
                                "snoozeevent btn\"><b style=\"font-weight: normal;\">\' + $(\'<div/>\').text(\'");
                        __w.Write(LS.Tr.Do("Snooze", LS.Tr.TranslationEncoding.HtmlEncode));
                        __w.Write("\').html() + \'</b></div>\';\r\n                                event += \'<div style=\"" +
                                "text-align: right; width: 88px; float: right;\">\';\r\n                                eve" +
                                "nt += \'<div href=\"#\" rel=\"\' + data.EventReminders[j].Event.EventID + \'\" class=\"dismi" +
                                "ssevent btn\"><b style=\"font-weight: normal;\">\' + $(\'<div/>\').text(\'");
                        __w.Write(LS.Tr.Do("Dismiss", LS.Tr.TranslationEncoding.HtmlEncode));
                        // For a reminder whose Date has passed, the new row's .removableoptgroup
                        // is removed and the next optgroup's label cleared. An empty list shows a
                        // "No events" row and resets eventsOpen.
                        __w.Write("\').html() + \'</b></div>\';\r\n                                event += \'</div>\';\r\n   " +
                                "                             event += \'</div>\';\r\n                            }\r\n       " +
                                "                     \r\n                            event += \'</td></tr>\';\r\n        " +
                                "                    \r\n                            $(\'#eventremindersdiv > div > t" +
                                "able > tbody\').append(event);\r\n                            if (new moment(data.Ev" +
                                "entReminders[j].Date) < new moment()) {\r\n                                $(\'#eventre" +
                                "mindersdiv table tbody tr:last-child .removableoptgroup\').next().attr(\'label\', \'\')" +
                                ";\r\n                                $(\'#eventremindersdiv table tbody tr:last-child" +
                                " .removableoptgroup\').remove();\r\n                            }\r\n                 " +
                                "       }\r\n                        $(\'#eventreminders span\').html(data.EventReminders" +
                                ".length > 0 ? data.EventReminders.length : \'\');\r\n\r\n                        if (data.Ev" +
                                "entReminders.length > 0) {\r\n                            $(\'#eventreminders\').c" +
                                "ss(\'visibility\', \'\');\r\n                        }\r\n                        else {\r\n      " +
                                "                      $(\'#eventreminders span\').css(\'display\', \'none\');\r\n            " +
                                "                notificationsListDisplay();\r\n                            $(\'#eventrem" +
                                "inders tbody\').append(\'<tr><td style=\\\"padding-left: 5px\\\">No events</td></tr>\');\r" +
                                "\n                            eventsOpen = false;\r\n                        }\r\n                  " +
                                "  }\r\n                    ");
                    }
                    // Scan-server, asset-limit and cloud-configuration notices are built for
                    // agents and configurers.
                    if (((Request["agent"] == "1") 
                                || (Request["canconfigure"] == "1"))) {
                        // Earlier notices are removed, keeping the panel's first paragraph, before
                        // the categories are appended again.
                        __w.Write("\r\n                        /* scanserver errors */\r\n                        $(\'#s" +
                                "canservernotificationsdiv p\').not(\':first-child\').remove();\r\n                    " +
                                "    $(\'#scanservernotificationsdiv article\').remove();\r\n    \r\n                  " +
                                "      ");
                        // These locals live only in this server-side branch and feed the
                        // per-category loop that follows.
                        System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
                        byte[] postDataBytes;
                        string b64Data;
                        System.Collections.Generic.IEnumerable<LS.Enums.Notification.Category> categories;
                        System.Collections.Generic.IEnumerable<LS.Enums.Notification.Criticality> criticalities;
                        postDataBytes = utf8.GetBytes(("pid=" + license.OrderReference) 
                                        + ("&email=" + license.Orderedby) 
                                        + ("&licensetype=" + license.Edition) 
                                        + ("&assetlimit=" + license.Assets) 
                                        + ("&assetcount=" + ((System.Collections.Generic.Dictionary<string, object>)(LS.User.Current().SessionObjects))["assetcount"]));
                        // The payload's UTF-8 bytes in Base64 become the data= value on the
                        // upgrade and tracked help links below; Base64 uses only letters, digits,
                        // +, / and =, which HtmlEncode leaves unchanged.
                        b64Data = System.Convert.ToBase64String(postDataBytes);
                        // Every declared category and criticality value is enumerated, so the
                        // emitted script holds one block per category and one comparison per
                        // criticality inside each.
                        categories = System.Linq.Enumerable.Cast<LS.Enums.Notification.Category>(((System.Collections.IEnumerable)(System.Enum.GetValues(typeof(LS.Enums.Notification.Category)))));
                        criticalities = System.Linq.Enumerable.Cast<LS.Enums.Notification.Criticality>(((System.Collections.IEnumerable)(System.Enum.GetValues(typeof(LS.Enums.Notification.Criticality)))));
                        // counter is declared once and summed across all category blocks.
                        __w.Write("\r\n                            var counter = 0;\r\n                            ");
                        // Each category's numeric value is baked into its own block; concat()
                        // copies the reply's array before filter keeps the notices with that
                        // Category.
                        foreach (LS.Enums.Notification.Category cat in categories) {
                            __w.Write("\r\n                                var scanServerNotificationsToHandle = dat" +
                                    "a.ScanServerNotifications.concat().filter(function(x) {\r\n                       " +
                                    "             return x.Category === ");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            __w.Write("; \r\n                                });\r\n\r\n                                var asse" +
                                    "tCount = data.AssetCount;\r\n                                        \r\n       " +
                                    "                         if((");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            // A header paragraph for the category is pushed only when the block
                            // has something to show.
                            __w.Write(" === 3 && data.AboveAssetLimit) || scanServerNotificationsToHandle.length > 0)" +
                                    " \r\n                                {\r\n                                    var" +
                                    " scanservernotificationstodisplay = [];\r\n                                    " +
                                    "scanservernotificationstodisplay.push(\"<p style=\\\"background-color: #ffffff\\\">" +
                                    "");
                            // The header text is the category's GetDescription value,
                            // HTML-encoded.
                            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Extensions.EnumExtension.GetDescription(cat)));
                            __w.Write("</p>\");\r\n                                }\r\n        \r\n                   " +
                                "            if(");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            // Category 3 also carries the asset-limit notice when AboveAssetLimit
                            // is set; its upgrade link ends in limitexceeded when
                            // Above10PercentOfAssetLimitMargin is true and limitreached otherwise,
                            // followed by ?data= and the payload.
                            __w.Write(" === 3 && data.AboveAssetLimit)\r\n                               {\r\n          " +
                                "                          var href = \'https://assetwise.example/upgradelicense/limi" +
                                "t\'; \r\n\r\n                                    if(data.Above10PercentOfAssetLimitMargin" +
                                ")\r\n                                    { \r\n                                    href " +
                                "+= \'exceeded\';\r\n                                    } else{\r\n                         " +
                                "           href += \'reached\';\r\n                                    }\r\n              " +
                                "                      \r\n                                    href += \'?data=");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(b64Data));
                            __w.Write("\'; \r\n\r\n                                    scanservernotificationstodisplay.pus" +
                                    "h(\"<article style=\\\"overflow-y: auto; overflow-x: hidden;\\\">\",\r\n             " +
                                    "                                       \"<table style=\\\"border-collapse: coll" +
                                    "apse; width: 100%;\\\">\",\r\n                                                    " +
                                    "\"<tbody>\",\r\n                                                                  " +
                                    "  \"<table id=\\\"aboveAssetLimitTable\\\" style=\\\"background-color: #f2f2f2; width:" +
                                    " 100%; border-spacing: 5px; border-collapse: separate\\\">\",\r\n                   " +
                                    "                                 \"<tr>\",\r\n                                        " +
                                    "            \"<td class=\\\"NotificationBorderError\\\">\",\r\n                         " +
                                    "                               \"<table style=\\\"width: 100%\\\">\",\r\n              " +
                                    "                                      \"<tr id=\\\"aboveassetlimitdetails\\\">\",\r\n     " +
                                    "                                           \"<td style=\\\"padding-top: 10px;" +
                                    " padding-bottom: 10px\\\">\",\r\n                                                  " +
                                    "  \"<img alt=\\\"\\\" src=\\\"");
                            __w.Write(LS.General.PathPrefix());
                            __w.Write("images/Error.png\\\" + \'\\\" width=\\\"30\\\" height=\\\"30\\\" />\",\r\n           " +
                                    "                                         \"</td>\",\r\n                            " +
                                    "                        \"<td style=\\\"vertical-align: middle;\\\">\",\r\n          " +
                                    "                                  \"<dl>\",\r\n                                       " +
                                    "             \"<dd class=\\\"notificationTitle\\\">\",\r\n                             " +
                                    "                       \"<strong>Asset limit reached</strong>\",\r\n                 " +
                                    "                               \"</dd class=\\\"notificationDescription\\\">\",\r\n      " +
                                    "                                        \"<dd>You\\\'ve reached your asset limit" +
                                    ". To continue scanning, please upgrade your license.</dd>\",\r\n                    " +
                                    "                                   \"</dl>\",\r\n                                " +
                                    "                    \"</td> \",\r\n                                               " +
                                    "     \"<td>\",\r\n                                                                 " +
                                    "   \"</td>\",\r\n                                                                  " +
                                    "  \"</tr>\",\r\n                                                                  " +
                                    "  \"<tr id=\\\"aboveassetlimitlinks\\\">\",\r\n                                       " +
                                    "             \"<td colspan=\\\"3\\\">\",\r\n                                           " +
                                    "         \"<table>\",\r\n                                                           " +
                                    "         \"<tr>\",\r\n                                                              " +
                                    "      \"<td>\",\r\n                                                                 " +
                                    "       \"<table>\",\r\n                                                            " +
                                    "        \"<tr>\",\r\n                                                               " +
                                    "       \"<td><a href=\\\"");
                            __w.Write(LS.General.PathPrefix());
                            __w.Write("Configuration\\\" target=\\\"_blank\\\" class=\\\"btn\\\"></b>View license</b></a>" +
                                    "</td>\",\r\n                                                                   \"" +
                                    "<td><a href=\\\"\",\r\n                                                          " +
                                    "          href,\r\n                                                                " +
                                    " \"\\\" target=\\\"_blank\\\" class=\\\"btn\\\"></b>Upgrade</b></a></td>\", \r\n          " +
                                    "                                                      \"</tr>\",\r\n              " +
                                    "                                                        \"</table>\",\r\n       " +
                                    "                                                          \"</td>\",\r\n          " +
                                    "                                                  \"</tr>\",\r\n                 " +
                                    "                                           \"</table>\",\r\n                     " +
                                    "                               \"</td>\",\r\n                                        " +
                                    "            \"</tr>\",\r\n                                                         " +
                                    "   \"</table>\",\r\n                                                               " +
                                    " \"</td>\",\r\n                                                                    " +
                                    "\"</tr>\",\r\n                                                                    " +
                                    "\"</table>\",\r\n                                                                 " +
                                    "   \"</tbody>\",\r\n                                                                 " +
                                    "   \"</table>\",\r\n                                                               " +
                                    " \"</article>\");       \r\n                            }\r\n                     " +
                                    "               \r\n                            if(scanServerNotificationsToH" +
                                    "andle.length > 0)\r\n                            {\r\n                            " +
                                    "    scanservernotificationstodisplay.push(\"<article style=\\\"overflow-y: auto; o" +
                                    "verflow-x: hidden;\\\">\",\r\n                               \"<table style=\\\"b" +
                                    "order-collapse: collapse; width: 100%;\\\">\",\r\n                               \"" +
                                    "<tbody>\");\r\n        \r\n                               for (var j = " +
                                    "scanServerNotificationsToHandle.length - 1; j > -1; j--)  \r\n                   " +
                                    "            {\r\n                                    var notificationBorderC" +
                                    "lass = \"\";\r\n                                    ");
                            // Notices are listed from the last array entry back to the first. One
                            // if is emitted per criticality, each comparing a different value, so
                            // at most one sets the class to NotificationBorder plus the
                            // criticality name: a member X with value 2 emits if(2 ===
                            // ...Criticality) and class NotificationBorderX.
                            foreach (LS.Enums.Notification.Criticality criticality in criticalities) {
                                __w.Write("   \r\n                                            if(");
                                __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(criticality))));
                                __w.Write(" === scanServerNotificationsToHandle[j].Criticality)\r\n                     " +
                                        "                       {\r\n                                            notif" +
                                        "icationBorderClass = \"NotificationBorder");
                                // HtmlEncode(object) uses ToString, which for an enum gives its
                                // member name rather than its number.
                                __w.Write(System.Web.HttpUtility.HtmlEncode(criticality));
                                __w.Write("\";\r\n                                            }\r\n                   " +
                                        "         ");
                            }
                            // Icon, Title and FullDescription from the reply are joined straight
                            // into the notice markup, followed by a row of link buttons.
                            __w.Write("\r\n\r\n                                scanservernotificationstodisplay.push" +
                                    "(\"<table style=\\\"background-color: #f2f2f2; width: 100%; border-spacing: 5px; b" +
                                    "order-collapse: separate\\\">\",\r\n                                             " +
                                    "                   \"<tr>\",\r\n                                                " +
                                    "                \"<td class=\",\r\n                                               " +
                                    "                 notificationBorderClass,\r\n                                     " +
                                    "                           \">\",\r\n                                                " +
                                    "                \"<table style=\\\"width: 100%\\\">\",\r\n                             " +
                                    "                                   \"<tr id=\\\"serverErrorDetails\\\">\",\r\n         " +
                                    "                                                     \"<td style=\\\"padding-top" +
                                    ": 10px; padding-bottom: 10px\\\">\",\r\n                                          " +
                                    "                           \"<img alt=\\\"\\\" src=\\\"\",\r\n                             " +
                                    "                                               scanServerNotificationsToHan" +
                                    "dle[j].Icon,\r\n                                                               " +
                                    " \"\\\" width=\\\"30\\\" height=\\\"30\\\" />\",\r\n                                    " +
                                    "                            \"</td>\",\r\n                                            " +
                                    "                    \"<td  style=\\\"vertical-align: middle;\\\">\",\r\n            " +
                                    "                                                    \"<dl>\",\r\n               " +
                                    "                                                     \"<dd class=\\\"notificationTi" +
                                    "tle\\\">\",\r\n                                                                  " +
                                    "  \"<strong>\",\r\n                                                               " +
                                    "   scanServerNotificationsToHandle[j].Title,\r\n                                  " +
                                    "                  \"</strong>\",\r\n                                               " +
                                    "     \"</dd>\",\r\n                                                                 " +
                                    "   \"<dd class=\\\"notificationDescription\\\">\",\r\n                                " +
                                    "                    scanServerNotificationsToHandle[j].FullDescription,  \r\n       " +
                                    "                                             \"</dd>\",\r\n                       " +
                                    "                                       \"</dl>\",\r\n                             " +
                                    "                               \"</td> \",\r\n                                        " +
                                    "            \"<td>\",\r\n                                                           " +
                                    "         \"</td>\",\r\n                                                            " +
                                    "      \"</tr>\",\r\n                                                               " +
                                    "   \"<tr id=\\\"serverErrorLinks\\\">\",\r\n                                          " +
                                    "             \"<td colspan=\\\"3\\\">\",\r\n                                           " +
                                    "         \"<table>\",\r\n                                                           " +
                                    "         \"<tr>\",\r\n                                                              " +
                                    "      \"<td>\",\r\n                                                                 " +
                                    "       \"<table>\",\r\n                                                            " +
                                    "        \"<tr>\");\r\n                                    \r\n                        " +
                                    "    if (scanServerNotificationsToHandle[j].KbUrl != \"\" && scanServerNotificatio" +
                                    "nsToHandle[j].KbUrl != null)\r\n                                {\r\n             " +
                                    "                       var href = scanServerNotificationsToHandle[j].KbUrl;\r\n" +
                                    "                                    if(scanServerNotificationsToHandle[j].Tr" +
                                    "acking)\r\n                                    { \r\n                                  " +
                                    "      href += \'?data=");
                            // The payload is appended to the KbUrl only for notices whose Tracking
                            // flag is set; the View config button appears only when MenuUrl is
                            // neither empty nor null.
                            __w.Write(System.Web.HttpUtility.HtmlEncode(b64Data));
                            __w.Write("\' ; \r\n                                    }\r\n                                 " +
                                    "       scanservernotificationstodisplay.push(\"<td><a href=\\\"\", href, \"\\\" target=" +
                                    "\\\"_blank\\\" class=\\\"btn\\\"><b>More info</b></a></td>\");\r\n                  " +
                                    "                  }\r\n\r\n                                    if (scanServerNot" +
                                    "ificationsToHandle[j].MenuUrl != \"\" && scanServerNotificationsToHandle[j].MenuUr" +
                                    "l != null)\r\n                                    {\r\n                             " +
                                    "           scanservernotificationstodisplay.push(\"<td><a href=\\\"\", scanServerNot" +
                                    "ificationsToHandle[j].MenuUrl, \"\\\" target=\\\"_blank\\\" class=\\\"btn\\\"><b>View c" +
                                    "onfig</b></a></td>\");\r\n                                    } \r\n              " +
                                    "                      scanservernotificationstodisplay.push(\"</tr>\",\r\n        " +
                                    "                                                \"</table>\",\r\n               " +
                                    "                                         \"</td>\",\r\n                            " +
                                    "                    \"</tr>\",\r\n                                                 " +
                                    "   \"</table>\",\r\n                                                               " +
                                    " \"</td>\",\r\n                                                                    " +
                                    "\"</tr>\",\r\n                                                                    " +
                                    "\"</table>\");\r\n                                }\r\n                             " +
                                    "   scanservernotificationstodisplay.push(\"</tbody>\",\r\n                            " +
                                    "                   \"</table>\",\r\n                                               " +
                                    "\"</article>\");\r\n                            }\r\n                                " +
                                    "    \r\n                            if(");
                            // Category 4 gets a configuration-error block when DsCloudConfig has a
                            // non-null first entry whose Status is in
                            // CloudConfigurationErrorStatuses; its FeedbackMessage is shown with
                            // "ERROR: " removed, and a replace with a string pattern changes only
                            // the first occurrence.
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            __w.Write(" === 4 && data.DsCloudConfig != null && data.DsCloudConfig.length > 0 && data.DsC" +
                                    "loudConfig[0] != null && CloudConfigurationErrorStatuses.includes(data.DsCloudCon" +
                                    "fig[0][\"Status\"]))\r\n                               {\r\n                     " +
                                    "               var scanservernotificationstodisplay = [];\r\n                     " +
                                    "               scanservernotificationstodisplay.push(\"<p id=\\\"cloudConfigError" +
                                    "NotificationHeader\\\" style=\\\"background-color: #ffffff\\\">");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Extensions.EnumExtension.GetDescription(cat)));
                            __w.Write("</p>\",\r\n                                                                    \"" +
                                    "<article style=\\\"overflow-y: auto; overflow-x: hidden;\\\">\",\r\n                    " +
                                    "                                \"<table style=\\\"border-collapse: collapse; widt" +
                                    "h: 100%;\\\">\",\r\n                                                                 " +
                                    "   \"<tbody>\",\r\n                                                                  " +
                                    "  \"<table style=\\\"background-color: #f2f2f2; width: 100%; border-spacing: 5px" +
                                    "; border-collapse: separate\\\">\",\r\n                                            " +
                                    "                        \"<tr>\",\r\n                                                " +
                                    "                \"<td class=\\\"NotificationBorderError\\\">\",\r\n                      " +
                                    "                                  \"<table style=\\\"width: 100%\\\">\",\r\n          " +
                                    "                                           \"<tr id=\\\"cloudConfigErrorDetails\\\"" +
                                    ">\",\r\n                                                                    \"<td" +
                                    " style=\\\"padding-top: 10px; padding-bottom: 10px\\\">\",\r\n                       " +
                                    "                                            \"<img alt=\\\"\\\" src=\\\"");
                            __w.Write(LS.General.PathPrefix());
                            __w.Write("images/Error.png\\\" + \'\\\" width=\\\"30\\\" height=\\\"30\\\" />\",\r\n                " +
                                    "                                                    \"</td>\",\r\n                 " +
                                    "                                               \"<td style=\\\"vertical-align: m" +
                                    "iddle;\\\">\",\r\n                                                                  " +
                                    "  \"<dl>\",\r\n                                                                   \"" +
                                    "<dd class=\\\"notificationTitle\\\">\",\r\n                                       " +
                                    "                             \"<strong>Configuration Error</strong>\",\r\n       " +
                                    "                                              \"</dd>\",\r\n                       " +
                                    "                                        \"<dd class=\\\"notificationDescription\\\"" +
                                    ">\",\r\n                                                                    data" +
                                    ".DsCloudConfig[0][\"FeedbackMessage\"].replace(\"ERROR: \", \"\"),\r\n             " +
                                    "                                                       \"</dd>\",\r\n              " +
                                    "                                                  \"</dl>\",\r\n                   " +
                                    "                                         \"</td> \",\r\n                             " +
                                    "                       \"<td>\",\r\n                                               " +
                                    " \"</td>\",\r\n                                                                    " +
                                    "\"</tr>\",\r\n                                                                    " +
                                    "\"<tr id=\\\"cloudConfigErrorLinks\\\">\",\r\n                                    " +
                                    "                \"<td colspan=\\\"3\\\">\",\r\n                                        " +
                                    "                \"<table>\",\r\n                                                " +
                                    "                \"<tr>\",\r\n                                                   " +
                                    "             \"<td>\",\r\n                                                         " +
                                    "           \"<table>\",\r\n                                                       " +
                                    "             \"<tr>\",\r\n                                                          " +
                                    "          \"<td><a href=\\\"");
                            __w.Write(LS.General.PathPrefix());
                            __w.Write("Configuration\\\\");
                            __w.Write(System.Web.HttpUtility.HtmlEncode("LinkWithCloudSite"));
                            __w.Write("\\\" target=\\\"_blank\\\" class=\\\"btn\\\"><b>View config</b></a></td>\",\r\n         " +
                                    "                                           \"</tr>\",\r\n                           " +
                                    "                         \"</table>\",\r\n                                          " +
                                    "  \"</td>\",\r\n                                                                    " +
                                    "\"</tr>\",\r\n                                                                    " +
                                    "\"</table>\",\r\n                                                                 " +
                                    "   \"</td>\",\r\n                                                                  " +
                                    "  \"</tr>\",\r\n                                                                  " +
                                    "  \"</table>\",\r\n                                                               " +
                                    " \"</td>\",\r\n                                                                    " +
                                    "\"</tr>\",\r\n                                                                    " +
                                    "\"</table>\",\r\n                                                                 " +
                                    "   \"</tbody>\",\r\n                                                                 " +
                                    "   \"</table>\",\r\n                                                               " +
                                    " \"</article>\");    \r\n                            }\r\n\r\n                  " +
                                    "          if((");
                            // The block's markup is appended only when it has content. counter
                            // grows by one for an asset-limit or configuration-error notice and by
                            // the number of scan-server notices: category 3 above the limit with 2
                            // notices adds 3.
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            __w.Write(" === 3 && data.AboveAssetLimit) || scanServerNotificationsToHandle.length > 0" +
                                    "\r\n                                || (");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            __w.Write(" === 4 && data.DsCloudConfig != null && data.DsCloudConfig.length > 0 && data" +
                                    ".DsCloudConfig[0] != null && CloudConfigurationErrorStatuses.includes(data.DsC" +
                                    "loudConfig[0][\"Status\"]))) \r\n                            {\r\n                " +
                                    "                $(\'#scanservernotificationsdiv\').append(scanservernotificationst" +
                                    "odisplay.join(\"\"));\r\n            \r\n                                if((");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            __w.Write(" === 3 && data.AboveAssetLimit) || (");
                            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(cat))));
                            __w.Write(" === 4 && data.DsCloudConfig != null && data.DsCloudConfig.length > 0 && data" +
                                    ".DsCloudConfig[0] != null && CloudConfigurationErrorStatuses.includes(data.DsC" +
                                    "loudConfig[0][\"Status\"])))\r\n                                {\r\n            " +
                                    "                        counter++;\r\n                                }\r\n        " +
                                    "    \r\n                                if(scanServerNotificationsToHandle.len" +
                                    "gth > 0) \r\n                                {\r\n                                 " +
                                    "   counter += scanServerNotificationsToHandle.length;\r\n                         " +
                                    "       }\r\n                            }\r\n                        ");
                        }
                        // The total is written into the second child of the badge's first child
                        // when #scanservernotifications exists. The badge shows when any notices,
                        // license or cloud tables, the asset-limit flag or a cloud config entry
                        // are present; with no scan-server notices, every header except the
                        // license and cloud ones is hidden.
                        __w.Write("\r\n\r\n                        if(document.getElementById(\'scanservernotifica" +
                                "tions\') != null)\r\n                        {\r\n                            document.get" +
                                "ElementById(\'scanservernotifications\').children[0].children[1].innerHTML = counter;\r\n " +
                                "                       }\r\n\r\n                        if(data.ScanServerNotifications" +
                                ".length > 0 || $(\'table#licenseErrorNotification\').length > 0 || $(\'table#cloudConfig" +
                                "ErrorNotification\').length > 0 || data.AboveAssetLimit  || data.DsCloudConfig.length > " +
                                "0) \r\n                        {\r\n                            $(\'#scanservernotificatio" +
                                "ns\').css(\'display\', \'inline-block\');\r\n                        }\r\n                " +
                                "        else \r\n                        {\r\n                            $(\'#scanserverno" +
                                "tifications\').css(\'display\', \'none\');\r\n                        }\r\n               " +
                                "         if(data.ScanServerNotifications.length > 0) \r\n                        {\r\n     " +
                                "                       $(\'#scanservernotifications p\').show();\r\n                    " +
                                "    }\r\n                        else \r\n                        {\r\n                   " +
                                "         $(\'#scanservernotifications p:not(#licenseErrorNotificationHeader):not" +
                                "(#cloudConfigErrorNotificationHeader)\').hide();\r\n                        }\r\n            " +
                                "            var userwidth = $(\'#userdetails\').prev().width();\r\n                    ");
                    }
                    // After the rebuild, BuildingIndex toggles .buildingindex and
                    // notificationsListDisplay repositions the panels.
                    __w.Write("\r\n\r\n                    if (data.BuildingIndex) \r\n                    {\r\n           " +
                            "             $(\'.buildingindex\').show();\r\n                    }\r\n                    else" +
                            " \r\n                    {\r\n                        $(\'.buildingindex\').hide();\r\n        " +
                            "            }\r\n\r\n                    notificationsListDisplay();\r\n            });\r\n   " +
                            "         ");
                }
            }
            else {
                // Users that are neither agents nor configurers only keep their session alive.
                __w.Write("\r\n                $.get(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("helpdesk/SessionHeartbeat.ashx\');\r\n            ");
            }
            // An inactive window gets only the session heartbeat; the refresh waits until the tab
            // becomes visible again or the next minute's call.
            __w.Write("\r\n        }\r\n        else $.get(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("helpdesk/SessionHeartbeat.ashx\');\r\n}\r\n\r\n");
            // The click handlers for the legacy panels are emitted unless both modernization and
            // the notifications toggle are on.
            if (((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false) 
                        || (Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled == false))) {
                // Clicking an icon toggles the panel whose id is the icon's parent id plus 'div',
                // such as #notificationsdiv, and sets eventsOpen while a panel is open. Height
                // caps follow the window: at 600 px the panel gets 500 - 10 = 490 and its inner
                // div 470 - 40 = 430; at 400 px, 390 and 360. Opening the notifications panel
                // posts notificationschecked.
                __w.Write("                                      \r\n\t$(document).on(\'click\', \'#notifications > a, #sc" +
                        "anservernotifications > a, #unassignedtickets > a, #eventreminders > a, #licensewarnings >" +
                        " a\', function(e) {\r\n        e.preventDefault();\r\n        var id = \'#\' + $(this).parent()" +
                        ".attr(\'id\') + \'div\';\r\n        if($(this).parent().find(id).css(\'display\') == \'none\') {\r" +
                        "\n            eventsOpen = true;\r\n            $(this).parent().find(id).show();\r\n            $" +
                        "(id + \' span\').html(\'\');\r\n            $(id).css(\'max-height\', ($(window).height() > 500 ? 50" +
                        "0 : $(window).height()) - 10 + \'px\');\r\n            $(id).css(\'*height\', ($(window).height" +
                        "() > 500 ? 500 : $(window).height()) - 10 + \'px\');\r\n            $(id + \' > div\').css(\'max-" +
                        "height\', ($(window).height() > 470 ? 470 : $(window).height()) - 40 + \'px\');\r\n            " +
                        "$(id + \' > div\').css(\'*height\', ($(window).height() > 470 ? 470 : $(window).height()) - 40" +
                        " + \'px\');\r\n            if ($.browser.msie && ($.browser.version < 8)) {\r\n                $(" +
                        "\'#notificationsdiv\').css(\'overflow\', \'hidden\');\r\n            }\r\n            if(id == \'#no" +
                        "tificationsdiv\') $.post(\'");
                __w.Write(LS.General.PathPrefix());
                // A document click closes each panel unless it lands inside that panel's icon
                // group or inside .stoppropagation. Clearing one notification joins the row's
                // history ids, removes the row at once and posts checknotification.
                __w.Write("helpdesk/helpdeskactions.aspx?action=notificationschecked\');\r\n        }\r\n        else {\r" +
                        "\n            eventsOpen = false;\r\n            $(this).parent().find(id).hide();\r\n        }\r" +
                        "\n    });\r\n    \r\n    $(document).on(\'click\', function(e) {\r\n        if ($(e.target).parent" +
                        "s(\"#notifications\").length == 0 && $(e.target).parents(\".stoppropagation\").length == 0) " +
                        "$(\'#notificationsdiv\').hide();\r\n        if ($(e.target).parents(\"#unassignedtickets\").le" +
                        "ngth == 0 && $(e.target).parents(\".stoppropagation\").length == 0) $(\'#unassignedticket" +
                        "sdiv\').hide();\r\n        if ($(e.target).parents(\"#eventreminders\").length == 0 && $(e.t" +
                        "arget).parents(\".stoppropagation\").length == 0) {\r\n            eventsOpen = false;\r\n  " +
                        "          $(\'#eventremindersdiv\').hide();\r\n        }\r\n        if ($(e.target).parents(" +
                        "\"#scanservernotifications\").length == 0 && $(e.target).parents(\".stoppropagation\").lengt" +
                        "h == 0) $(\'#scanservernotifications div\').hide();\r\n        if ($(e.target).parents(\"#licen" +
                        "sewarnings\").length == 0 && $(e.target).parents(\".stoppropagation\").length == 0) $(\'#license" +
                        "warnings > div\').hide();\r\n    });\r\n\r\n    $(document).on(\'mouseover\', \'.notificationchec" +
                        "k\', function(e) {\r\n        $(this).css({ \'-ms-transform\': \'scale(1.1,1.1)\', \'-webkit-transfor" +
                        "m\': \'scale(1.1,1.1)\', \'transform\': \'scale(1.1,1.1)\' });\r\n    });\r\n    $(document).on(\'mouseo" +
                        "ut\', \'.notificationcheck\', function(e) {\r\n        $(this).css({ \'-ms-transform\': \'scale(1,1)" +
                        "\', \'-webkit-transform\': \'scale(1,1)\', \'transform\': \'scale(1,1)\' });\r\n    });\r\n\r\n    $(document" +
                        ").on(\'click\', \'#notificationsdiv table tr td:nth-child(1)\', function(e) {\r\n        e.stopProp" +
                        "agation();\r\n    });\r\n    $(document).on(\'click\', \'.notificationcheck\', function(e) {\r\n        " +
                        "e.preventDefault();\r\n        e.stopPropagation();\r\n        var element = $(this);\r\n        " +
                        "var id = \'\';\r\n        element.parent().parent().find(\'.notificationhistoryid\').each(function()" +
                        " {\r\n            id += $(this).html();\r\n        });\r\n        element.parent().parent().remov" +
                        "e();\r\n        $(\'#hvr\').remove();\r\n        $(\'#load\').hide();          //remove hover info" +
                        "\r\n        \r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                // The reply's AddedRows[0] is the new badge count; 0 or less hides the badge and
                // the panel, and a reply with Error set changes nothing on the page.
                __w.Write("helpdesk/HelpdeskActions2.aspx?action=checknotification\', { id: id }, function(data) {\r\n " +
                        "           data = JSON.parse(data);\r\n            if (!data.Error) {\r\n                var" +
                        " notificationCount  = data.AddedRows[0];\r\n                $(\'#notifications span\').html(n" +
                        "otificationCount > 0 ? notificationCount : \'\');\r\n                if(notificationCount <= 0" +
                        ") {\r\n                    $(\'#notifications span\').hide();\r\n                    $(\'#notifica" +
                        "tionsdiv\').hide();\r\n                }\r\n                $(\'#notifications > a img\').attr(\'sr" +
                        "c\', \'");
                __w.Write(LS.General.PathPrefix());
                // Snooze reads the minutes from the select just before the button, removes every
                // row for that event id, recounts, then posts eid and min.
                __w.Write("images/notification.png\');\r\n                $(\'#notificationsdiv\').prev().find(\'span\')" +
                        ".html(notificationCount);\r\n            }\r\n\r\n        });\r\n    });\r\n\r\n    $(document).on(\'cli" +
                        "ck\', \'.snoozeevent\', function(e) {\r\n        e.preventDefault();\r\n        e.stopPropagation(" +
                        ");\r\n        var id = $(this).attr(\'rel\');\r\n        var min = $(this).prev().val();\r\n        " +
                        "$(\'.snoozeevent[rel=\"\' + id + \'\"]\').closest(\'tr\').remove();\r\n        $(\'#load\').hide();  " +
                        "            //remove hover info\r\n        setEventsAmount();\r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("helpdesk/HelpdeskActions2.aspx?action=snoozeevent\', {eid:id, min:min});\r\n        return fal" +
                        "se;\r\n    });\r\n\r\n    $(document).on(\'click\', \'.dismissevent\', function(e) {\r\n        e.prevent" +
                        "Default();\r\n        e.stopPropagation();\r\n        var id = $(this).attr(\'rel\');\r\n        $(\'" +
                        ".dismissevent[rel=\"\' + id + \'\"]\').closest(\'tr\').remove();\r\n        $(\'#load\').hide();              //" +
                        "remove hover info\r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                // Dismiss removes the event's rows and posts dismissevent. setEventsAmount
                // recounts rows and keeps the icon visible if any row other than #noEventsRow is
                // left; otherwise it hides the count and shows the empty state.
                __w.Write("helpdesk/HelpdeskActions.aspx?action=dismissevent\', {eid:id});\r\n        setEventsAmount();\r" +
                        "\n        return false;\r\n    });\r\n\r\n     $(document).on(\'click\', \'#eventremindersdiv select\',"+
                        " function(e) {\r\n         e.stopPropagation();\r\n         e.preventDefault();\r\n    });\r\n\r\n  " +
                        "  function setEventsAmount() {\r\n        $(\'#eventreminders span\').html($(\'#eventremindersdiv " +
                        "> div > table > tbody > tr\').length > 0 ? $(\'#eventremindersdiv > div > table > tbody > tr\'" +
                        ").length : \'\');\r\n        if($(\'#eventremindersdiv > div > table > tbody > tr:not(#noEventsR" +
                        "ow)\').length > 0) $(\'#eventreminders\').css(\'visibility\', \'\');\r\n        else {\r\n          " +
                        "  $(\'#eventreminders span\').css(\'display\', \'none\');\r\n        \r\n            ");
                // In the new bar the empty state is the prebuilt #noEventsRow with the panel
                // hidden; in the legacy panels a "No events" row is appended instead.
                if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    __w.Write("\r\n                $(\'#noEventsRow\').show();\r\n                $(\'#eventremindersdiv\').h" +
                            "ide();\r\n            ");
                }
                else {
                    __w.Write("\r\n                $(\'#eventreminders tbody\').append(\'<tr><td style=\\\"padding-lef" +
                            "t: 5px\\\">No events</td></tr>\');\r\n            ");
                }
                // notificationsListDisplay aligns each panel's arrow with its icon: right = window
                // width - icon left - 17 (modernized) or 22, so 1280 - 1200 - 22 = 58 px. The
                // panels themselves sit 60 or 130 px from the right.
                __w.Write("\r\n            notificationsListDisplay();\r\n        }\r\n    }\r\n\r\n    function notifications" +
                        "ListDisplay() {\r\n        $(\'#menunotifications > div\').each(function() {\r\n            $(t" +
                        "his).find(\'.rightmenuitemarrow\').css({\'right\' : (parseInt($(window).width()) - parseInt($(t" +
                        "his).offset().left)) - parseInt(\'");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 17 : 22));
                __w.Write(" \') + \'px\'});\r\n            $(this).find(\'> div\').css({\'right\' : \'");
                __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 60 : 130));
                // Clear-all posts the history id of every row except #noNotificationsRow; on
                // success it removes those rows, subtracts their number from the badge and runs
                // heartbeat to resync.
                __w.Write("px\'});\r\n        });\r\n    }\r\n     \r\n    $(document).on(\'click\', \'#clearallnotificat" +
                        "ions\', function(e) {\r\n        e.preventDefault();\r\n        var ids = new Array();       \r" +
                        "\n        $(\"#notificationsdiv table tr:not(#noNotificationsRow)\").each(function(){ids.push($(t" +
                        "his).find(\".notificationhistoryid\").text());});\r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                // ids.join() uses commas, such as "41,42,43"; a badge of 5 with 3 cleared leaves
                // 2, while a badge of 3 with 3 cleared calls disableNotifications.
                __w.Write("helpdesk/HelpdeskActions2.aspx?action=clearallnotifications\', {ids: ids.join()}, function(){" +
                        "\r\n                $(\'#notificationsdiv tr:not(#noNotificationsRow)\').remove();\r\n               " +
                        " var count = parseInt($(\'#notifications span\').text());\r\n                if(count - ids.len" +
                        "gth <= 0){\r\n                    disableNotifications();\r\n                }else{\r\n                 " +
                        "   $(\'#notifications span\').text(count - ids.length);\r\n                }\r\n                hea" +
                        "rtbeat();                            \r\n        });\r\n    });\r\n\r\n    function disableNotifica" +
                        "tions() {\r\n        $(\'#notifications span\').hide();\r\n        ");
                // disableNotifications shows #noNotificationsRow in the new bar; in the legacy
                // panel it appends an empty-state row instead.
                if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                    __w.Write("\r\n            $(\'#noNotificationsRow\').show();\r\n        ");
                }
                else {
                    __w.Write("\r\n            $(\'#notificationsdiv table tbody\').append(\'<tr><td style=\"paddin" +
                            "g-left:5px\"><div>");
                    __w.Write(LS.Tr.Do("No notifications", LS.Tr.TranslationEncoding.HtmlEncode));
                    __w.Write(".</div><\\/td><\\/tr>\');\r\n        ");
                }
                // checkevent posts the event and reminder ids, then removes every .eventRow
                // holding that event's button before recounting.
                __w.Write("\r\n        notificationsListDisplay();\r\n    }\r\n     \r\n    $(document).on(\'click\', \'" +
                        ".checkevent\', function(e) {\r\n        e.preventDefault();\r\n        e.stopPropagation();\r" +
                        "\n        var id = $(this).attr(\'data-id\');\r\n        var info = $(this).attr(\'data-info\'); " +
                        "\r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("helpdesk/HelpdeskActions2.aspx?action=checkevent\', {eid:id, iid:info});\r\n        $(\'.check" +
                        "event[data-id=\"\' + id + \'\"]\').parents(\".eventRow\").remove();\r\n        $(\'#hvr\').remove();\r" +
                        "\n        $(\'#load\').hide();              //remove hover info\r\n        setEventsAmount();\r" +
                        "\n    });\r\n");
            }
            // Ticket search: "#" followed by a number jumps to that ticket, so "#123" opens
            // ticket.aspx?tid=123. Otherwise the text must still be longer than 2 characters once
            // % and * are removed: "%ab*" leaves "ab" and fails, "abc" opens Tickets.aspx.
            // Failures show Not enough characters, or Empty when nothing was typed, fading out
            // over 5 s.
            __w.Write("\r\n    \r\n$(document).on(\'click\', \'#ticketsearchbtninmenu\', function(e) {\r\n    e.preventDef" +
                    "ault();\r\n    performTicketSearch();\r\n});\r\n    \r\n$(document).on(\'keypress\', \'#ticketsearchinmen" +
                    "u\', function(e) {\r\n    if (e.which == 13) {\r\n        e.preventDefault();\r\n        performTicketS" +
                    "earch();\r\n    }\r\n});\r\n\r\nfunction performTicketSearch() {\r\n    if($(\'#ticketsearchinmenu\').va" +
                    "l()[0] == \'#\' && $.isNumeric($(\'#ticketsearchinmenu\').val().substring(1, $(\'#ticketsearchinmenu" +
                    "\').val().length))) {\r\n        var srchlnk = \'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("helpdesk/ticket.aspx?tid=\' + $(\'#ticketsearchinmenu\').val().substring(1, $(\'#ticketsearchinmenu" +
                    "\').val().length);\r\n        window.location = srchlnk;\r\n    }\r\n    else if($(\'#ticketsearchinmenu" +
                    "\').val().replace(/[%*]/g,\'\').length > 2) {\r\n        var srchlnk = \'");
            __w.Write(LS.General.PathPrefix());
            // The search text is HTML-escaped through a detached div and then URI-encoded, so
            // "a&b" is sent as a%26amp%3Bb.
            __w.Write("helpdesk/Tickets.aspx?srch=\' + encodeURIComponent($(\'<div/>\').text($(\'#ticketsearchinmenu\').v" +
                    "al()).html());\r\n        window.location = srchlnk;\r\n    }\r\n    else {\r\n        if ($(\'#ticke" +
                    "tsearchinmenu\').val().length > 0) {\r\n            $(\'#ticketsearcherrinmenu\').text(\'");
            __w.Write(LS.Tr.Do("Not enough characters", LS.Tr.TranslationEncoding.HtmlEncode));
            __w.Write("!\');\r\n        } else {\r\n            $(\'#ticketsearcherrinmenu\').text(\'");
            __w.Write(LS.Tr.Do("Empty", LS.Tr.TranslationEncoding.HtmlEncode));
            // KB search needs at least 3 characters; otherwise it shows a spinner, posts the
            // escaped and URI-encoded text to setkbsearch and on success opens the KB list with
            // srch=1, while a failed post shows the response text.
            __w.Write("!\');\r\n        }\r\n        $(\'#ticketsearcherrinmenu\').show();\r\n        $(\'#ticketsearch" +
                    "errinmenu\').fadeOut(5000, function () {$(\'#ticketsearcherrinmenu\').hide();});\r\n    }\r\n}\r\n    " +
                    "\r\n$(document).on(\'click\', \'#kbsearchinmenubtn\', function (e) {\r\n    e.preventDefault();\r\n    doK" +
                    "BSearch();\r\n});\r\n$(document).on(\'keypress\', \'#kbsearchinmenu\', function(e) {\r\n    if (e.which =" +
                    "= 13) {\r\n        e.preventDefault();\r\n        doKBSearch();\r\n    }\r\n}); \r\nfunction doKBSearch() {\r" +
                    "\n    if($(\'#kbsearchinmenu\').val().length < 3) {\r\n        $(\'#kbsearchinmenuerr\').html(\'3-lett" +
                    "er minimum\');\r\n        $(\'#kbsearchinmenuerr\').show();\r\n        $(\'#kbsearchinmenuerr\').fadeOu" +
                    "t(5000, function () {$(\'#kbsearchinmenuerr\').hide();});\r\n    }\r\n    else {\r\n        $(\'#kbsearc" +
                    "hinmenuerr\').html(\'<img alt=\"\" src=\"");
            __w.Write(LS.General.PathPrefix());
            __w.Write("img/spinnerSmall.gif\"/>\');\r\n        $(\'#kbsearchinmenuerr\').show();\r\n        $.post(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("Knowledgebase/KnowledgebasePageActions.aspx?action=setkbsearch\', \r\n        {\r\n            sea" +
                    "rch: encodeURIComponent($(\'<div/>\').text($(\'#kbsearchinmenu\').val()).html())\r\n        }).done(" +
                    " function(msg) { \r\n                window.location = \'");
            __w.Write(LS.General.PathPrefix());
            // Edge scrolling of the top menu: with no button held, a pointer within 35 px of the
            // left edge at page y 40–70 sets menuscroll to -1, within 30 px of the right edge to
            // 1. movemenu shifts margin-left by 3 px every 45 ms, about 67 px per second, while
            // menuscroll stays set and the last item overflows right or the first sits left of 0.
            // Dragging buttons and images is blocked.
            __w.Write("Knowledgebase/Default.aspx?srch=1\';\r\n        }).fail( function(xhr, textStatus, errorThrown) {" +
                    "\r\n            CustomAlert(xhr.responseText, \'Error\', \'error\');\r\n        });\r\n    }\r\n}\r\n    " +
                    "\r\nvar down = false;\r\n$(document).mousedown(function() {\r\n    down = true;\r\n}).mouseup(funct" +
                    "ion() {\r\n    down = false;  \r\n});\r\n$(document).mousemove(function(e){\r\n    if(down) menuscroll" +
                    " = 0;\r\n    else if(e.pageX < 35 && e.pageY > 40 && e.pageY < 70) menuscroll = -1;\r\n    else i" +
                    "f($(window).width() > e.pageX && ($(window).width() - e.pageX) < 30 && e.pageY > 40 && e.pageY" +
                    " < 70) menuscroll = 1;\r\n    else menuscroll = 0;\r\n    if(menuscroll == 1 || menuscroll == -1) m" +
                    "ovemenu();\r\n});\r\n$(\'#mainlsmenu\').mouseout(function() {\r\n    menuscroll = 0;\r\n});\r\n            " +
                    "\r\nfunction movemenu() {\r\n    $(\'.menubox\').hide();\r\n    if(menuscroll == 1 && $(\'#mainlsmenu li" +
                    ":last\').offset().left + $(\'#mainlsmenu li:last\').width() > $(window).width()) {\r\n        $(\'#ma" +
                    "inlsmenu\').css(\'margin-left\', parseInt($(\'#mainlsmenu\').css(\'margin-left\')) - 3 + \'px\');\r\n    }" +
                    "\r\n    else if(menuscroll == -1 && $(\'#mainlsmenu li:first-child\').offset().left < 0) {\r\n        $" +
                    "(\'#mainlsmenu\').css(\'margin-left\', parseInt($(\'#mainlsmenu\').css(\'margin-left\')) + 3 + \'px\');\r\n    " +
                    "}\r\n    if(menuscroll == 1 || menuscroll == -1) setTimeout(movemenu, 45);\r\n}\r\n\r\n$(document).on(" +
                    "\'dragstart\', \'.btn, img:not(.ui-draggable):not(.draggable), .nextbtn, .prevbtn\', function() {\r\n " +
                    "   return false;\r\n});\r\n\r\n$(document).on(\'mouseover\', \'#kbmenutbl a\', function() {\r\n    $(this)" +
                    ".parent().parent().find(\'.kbmenudot\').css({ \'width\': \'9px\', \'height\': \'9px\' });\r\n});\r\n$(document)" +
                    ".on(\'mouseout\', \'#kbmenutbl a\', function() {\r\n    $(this).parent().parent().find(\'.kbmenudot\')" +
                    ".css({ \'width\': \'7px\', \'height\': \'7px\' });\r\n});\r\n                        \r\n$(document).on(\'mou" +
                    "seenter\', \'#cloudTab\', function(e) {\r\n    $(\"#cloudTab\").css(\"background-color\", \"rgb(51, 51, " +
                    "51)\").css(\"display\", \"block\").css(\"position\", \"relative\");\r\n});\r\n$(document).on(\'mouseleave\', \'" +
                    "#cloudTab\', function(e) {\r\n    $(\"#cloudTab\").css(\"background-color\", \"inherit\").css(\"display\", " +
                    "\"inherit\").css(\"position\", \"inherit\");\r\n});\r\n\r\n");
            // The server submenus are emitted only for the legacy layout with more than one
            // server. The && skips parsing servers when modernization is on; otherwise int.Parse
            // needs an integer string, and a missing parameter throws ArgumentNullException.
            if (((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() == false) 
                        && (int.Parse(Request["servers"]) > 1))) {
                // Each item opens its table 12 px (server logs, options, email alerts) or 5 px
                // right of the item, flipping left when it would pass the window edge: item left
                // 800, width 180 gives 992; tables 300 wide in a 1200 px window give 1297 > 1200,
                // so left is 800 - 300 - 5 = 495. Leaving the item hides after a delay (200 ms for
                // logs, 100 ms otherwise) that entering the table cancels, keeping its parent menu
                // open. Email alerts open upward.
                __w.Write("\r\n        $(document).on(\'mouseenter\', \'.serverlogmenuitem\', function(e) {\r\n            cle" +
                        "arTimeout(window.serverlogtimeout);\r\n            var left = $(this).offset().left + $(thi" +
                        "s).width() + 12;\r\n            var top = $(this).offset().top - 6 - $(window).scrollTop();\r\n " +
                        "           $(\'#serverlogstbl\').css({ \'left\': left + \'px\', \'top\': top + \'px\' });\r\n        " +
                        "    $(\'#serveroptionstbl\').hide();\r\n            $(\'#serverlogstbl\').show();\r\n           " +
                        " $(\'#serverlogstbl\').removeClass();\r\n            var fullwidth = 0;\r\n            $(\'#server" +
                        "logstbl table\').each(function() {\r\n                fullwidth += parseInt($(this).width());\r" +
                        "\n            });\r\n            if (left + fullwidth + 5 > $(window).width()) {\r\n            " +
                        "    $(\'#serverlogstbl\').css({ \'left\': ($(this).offset().left - fullwidth - 5) + \'px\' });\r" +
                        "\n                $(\'#serverlogstbl\').addClass(\'serverlogstblleft\');\r\n                $(\'#" +
                        "serverlogstbl div\').hide();\r\n            } else {\r\n                $(\'#serverlogstbl\').add" +
                        "Class(\'serverlogstblright\');\r\n                $(\'#serverlogstbl div\').show();\r\n            " +
                        "}\r\n        });\r\n        $(document).on(\'mouseleave\', \'.serverlogmenuitem\', function(e) {\r" +
                        "\n            window.serverlogtimeout = setTimeout(function() {\r\n                $(\'#serverl" +
                        "ogstbl\').hide();\r\n                $(\'#serverlogstbl\').css(\'left\', \'-999px;\');\r\n            }, " +
                        "200);\r\n        });\r\n        $(document).on(\'mouseenter\', \'#serverlogstbl\', function(e) {\r" +
                        "\n            clearTimeout(window.serverlogtimeout);\r\n            $(\"#configmenubox\").show" +
                        "();\r\n            $(\"#configMenuItem\").find(\".wspan\").css(\"background-color\", \"rgb(51, 51, 51)" +
                        "\").css(\"display\", \"block\").css(\"position\", \"relative\");\r\n        });\r\n        $(document)." +
                        "on(\'mouseleave\', \'#serverlogstbl\', function(e) {\r\n                $(\'#serverlogstbl\').hide()" +
                        ";\r\n                $(\'#serverlogstbl\').css(\'left\', \'-999px;\');\r\n                $(\"#configmenub" +
                        "ox\").hide();\r\n                $(\"#configMenuItem\").find(\".wspan\").css(\"background-color\", " +
                        "\"inherit\").css(\"display\", \"inherit\").css(\"position\", \"inherit\");\r\n        });\r\n\r\n\r\n        " +
                        "$(document).on(\'mouseenter\', \'.serveroptionsmenuitem\', function(e) {\r\n            clearTime" +
                        "out(window.serveroptionstimeout);\r\n            var left = $(this).offset().left + $(this)." +
                        "width() + 12;\r\n            var top = $(this).offset().top - 6 - $(window).scrollTop();\r\n    " +
                        "        $(\'#serveroptionstbl\').css({ \'left\': left + \'px\', \'top\': top + \'px\' });\r\n         " +
                        "   $(\'#serverlogstbl\').hide();\r\n            $(\'#serveroptionstbl\').show();\r\n            $(" +
                        "\'#serveroptionstbl\').removeClass();\r\n            var fullwidth = 0;\r\n            $(\'#server" +
                        "optionstbl table\').each(function() {\r\n                fullwidth += parseInt($(this).width(" +
                        "));\r\n            });\r\n            if (left + fullwidth + 5 > $(window).width()) {\r\n         " +
                        "       $(\'#serveroptionstbl\').css({ \'left\': ($(this).offset().left - fullwidth - 5) + \'px" +
                        "\' });\r\n                $(\'#serveroptionstbl\').addClass(\'serverlogstblleft\');\r\n            " +
                        "    $(\'#serveroptionstbl div\').hide();\r\n            } else {\r\n                $(\'#serverop" +
                        "tionstbl\').addClass(\'serverlogstblright\');\r\n                $(\'#serveroptionstbl div\').show" +
                        "();\r\n            }\r\n        });\r\n        $(document).on(\'mouseleave\', \'.serveroptionsmenu" +
                        "item\', function(e) {\r\n            window.serveroptionstimeout = setTimeout(function() {\r\n  " +
                        "              $(\'#serveroptionstbl\').hide();\r\n                $(\'#serveroptionstbl\').css" +
                        "(\'left\', \'-999px;\');\r\n            }, 100);\r\n        });\r\n        $(document).on(\'mouseente" +
                        "r\', \'#serveroptionstbl\', function(e) {\r\n            clearTimeout(window.serveroptionstime" +
                        "out);\r\n            $(\"#configmenubox\").show();\r\n            $(\"#configMenuItem\").find(\"." +
                        "wspan\").css(\"background-color\", \"rgb(51, 51, 51)\").css(\"display\", \"block\").css(\"position" +
                        "\", \"relative\");\r\n        });\r\n        $(document).on(\'mouseleave\', \'#serveroptionstbl\', fu" +
                        "nction(e) {\r\n                $(\'#serveroptionstbl\').hide();\r\n                $(\'#serveroption" +
                        "stbl\').css(\'left\', \'-999px;\');\r\n                $(\"#configmenubox\").hide();\r\n              " +
                        "  $(\"#configMenuItem\").find(\".wspan\").css(\"background-color\", \"inherit\").css(\"display\", " +
                        "\"inherit\").css(\"position\", \"inherit\");\r\n        });\r\n         \r\n                      " +
                        "              \r\n\r\n        $(document).on(\'mouseenter\', \'.scanningtargetsmenuitem\', fun" +
                        "ction(e) {\r\n            clearTimeout(window.scanningtargetstimeout);\r\n            var left" +
                        " = $(this).offset().left + $(this).width() + 5;\r\n            var top = $(this).offset().to" +
                        "p - 6 - $(window).scrollTop();\r\n            $(\'#scanningtargetstbl\').css({ \'left\': left + " +
                        "\'px\', \'top\': top + \'px\' });\r\n            $(\'#scanningtargetstbl\').show();\r\n         " +
                        "   $(\'#scanningtargetstbl\').removeClass();\r\n            var fullwidth = 0;\r\n            $" +
                        "(\'#scanningtargetstbl table\').each(function() {\r\n                fullwidth += parseInt($(" +
                        "this).width());\r\n            });\r\n            if (left + fullwidth + 5 > $(window).width()) " +
                        "{\r\n                $(\'#scanningtargetstbl\').css({ \'left\': ($(this).offset().left - fullwi" +
                        "dth - 5) + \'px\' });\r\n                $(\'#scanningtargetstbl\').addClass(\'serverlogstblleft" +
                        "\');\r\n                $(\'#scanningtargetstbl div\').hide();\r\n            } else {\r\n      " +
                        "          $(\'#scanningtargetstbl\').addClass(\'serverlogstblright\');\r\n                $(\'#" +
                        "scanningtargetstbl div\').show();\r\n            }\r\n        });\r\n        $(document).on(\'mo" +
                        "useleave\', \'.scanningtargetsmenuitem\', function(e) {\r\n            window.scanningtargets" +
                        "timeout = setTimeout(function() {\r\n                $(\'#scanningtargetstbl\').hide();\r\n     " +
                        "           $(\'#scanningtargetstbl\').css(\'left\', \'-999px;\');\r\n            }, 100);\r\n      " +
                        "  });\r\n                                    \r\n         $(document).on(\'mouseenter\', \'#scann" +
                        "ingtargetstbl\', function(e) {\r\n            clearTimeout(window.scanningtargetstimeout);" +
                        "\r\n            $(\"#scanningmenubox\").show();\r\n            $(\"#scanningMenuItem\").find(\"" +
                        ".wspan\").css(\"background-color\", \"rgb(51, 51, 51)\").css(\"display\", \"block\").css(\"position" +
                        "\", \"relative\");\r\n        });\r\n        $(document).on(\'mouseleave\', \'#scanningtargetstbl\'," +
                        " function(e) {\r\n                $(\'#scanningtargetstbl\').hide();\r\n                $(\'#s" +
                        "canningtargetstbl\').css(\'left\', \'-999px;\');\r\n                $(\"#scanningmenubox\").hide();\r" +
                        "\n                $(\"#scanningMenuItem\").find(\".wspan\").css(\"background-color\", \"inherit\").c" +
                        "ss(\"display\", \"inherit\").css(\"position\", \"inherit\");\r\n        });\r\n    \r\n    \r\n    \r\n    " +
                        "\r\n        $(document).on(\'mouseenter\', \'.assetradarmenuitem\', function(e) {\r\n            c" +
                        "learTimeout(window.assetradartimeout);\r\n            var left = $(this).offset().left + $(t" +
                        "his).width() + 5;\r\n            var top = $(this).offset().top - 6 - $(window).scrollTop();\r" +
                        "\n            $(\'#assetradartbl\').css({ \'left\': left + \'px\', \'top\': top + \'px\' });\r\n       " +
                        "     $(\'#assetradartbl\').css({ \'left\': left + \'px\', \'top\': top + \'px\' });\r\n            $" +
                        "(\'#assetradartbl\').show();\r\n            $(\'#assetradartbl\').removeClass();\r\n            var " +
                        "fullwidth = 0;\r\n            $(\'#assetradartbl table\').each(function() {\r\n                full" +
                        "width += parseInt($(this).width());\r\n            });\r\n            if (left + fullwidth + 5 >" +
                        " $(window).width()) {\r\n                $(\'#assetradartbl\').css({ \'left\': ($(this).offset()." +
                        "left - fullwidth - 5) + \'px\' });\r\n                $(\'#assetradartbl\').addClass(\'serverlogst" +
                        "blleft\');\r\n                $(\'#assetradartbl div\').hide();\r\n            } else {\r\n      " +
                        "          $(\'#assetradartbl\').addClass(\'serverlogstblright\');\r\n                $(\'#asset" +
                        "radartbl div\').show();\r\n            }\r\n        });\r\n        $(document).on(\'mouseleave\', " +
                        "\'.assetradarmenuitem\', function(e) {\r\n            window.assetradartimeout = setTimeout(fu" +
                        "nction() {\r\n                $(\'#assetradartbl\').hide();\r\n                $(\'#assetradartbl" +
                        "\').css(\'left\', \'-999px;\');\r\n            }, 100);\r\n        });\r\n    \r\n        $(document).o" +
                        "n(\'mouseenter\', \'.assetradarlogmenuitem\', function(e) {\r\n            clearTimeout(window" +
                        ".assetradarlogtimeout);\r\n            var left = $(this).offset().left + $(this).width() + 5;\r" +
                        "\n            var top = $(this).offset().top - 6 - $(window).scrollTop();\r\n            $(\'#as" +
                        "setradarlogtbl\').css({ \'left\': left + \'px\', \'top\': top + \'px\' });\r\n            $(\'#assetra" +
                        "darlogtbl\').css({ \'left\': left + \'px\', \'top\': top + \'px\' });\r\n            $(\'#assetradarlog" +
                        "tbl\').show();\r\n            $(\'#assetradarlogtbl\').removeClass();\r\n            var fullw" +
                        "idth = 0;\r\n            $(\'#assetradarlogtbl table\').each(function() {\r\n                fullwid" +
                        "th += parseInt($(this).width());\r\n            });\r\n            if (left + fullwidth + 5 > $(" +
                        "window).width()) {\r\n                $(\'#assetradarlogtbl\').css({ \'left\': ($(this).offset().l" +
                        "eft - fullwidth - 5) + \'px\' });\r\n                $(\'#assetradarlogtbl\').addClass(\'serverlogstbl" +
                        "left\');\r\n                $(\'#assetradarlogtbl div\').hide();\r\n            } else {\r\n           " +
                        "     $(\'#assetradarlogtbl\').addClass(\'serverlogstblright\');\r\n                $(\'#assetradarl" +
                        "ogtbl div\').show();\r\n            }\r\n        });\r\n        $(document).on(\'mouseleave\', \'." +
                        "assetradarlogmenuitem\', function(e) {\r\n            window.assetradarlogtimeout = setTimeou" +
                        "t(function() {\r\n                $(\'#assetradarlogtbl\').hide();\r\n                $(\'#assetrada" +
                        "rlogtbl\').css(\'left\', \'-999px;\');\r\n            }, 100);\r\n        });\r\n                       " +
                        "             \r\n         $(document).on(\'mouseenter\', \'#assetradartbl\', function(e) {\r\n     " +
                        "       clearTimeout(window.assetradartimeout);\r\n            $(\"#scanningmenubox\").show();" +
                        "\r\n            $(\"#scanningMenuItem\").find(\".wspan\").css(\"background-color\", \"rgb(51, 51, 5" +
                        "1)\").css(\"display\", \"block\").css(\"position\", \"relative\");\r\n        });\r\n        $(documen" +
                        "t).on(\'mouseleave\', \'#assetradartbl\', function(e) {\r\n            $(\'#assetradartbl\').hide(" +
                        ");\r\n            $(\'#assetradartbl\').css(\'left\', \'-999px;\');\r\n            $(\"#scanningmenubo" +
                        "x\").hide();\r\n            $(\"#scanningMenuItem\").find(\".wspan\").css(\"background-color\", \"inh" +
                        "erit\").css(\"display\", \"inherit\").css(\"position\", \"inherit\");\r\n        });    \r\n              " +
                        "                      \r\n         $(document).on(\'mouseenter\', \'#assetradarlogtbl\', functio" +
                        "n(e) {\r\n            clearTimeout(window.assetradarlogtimeout);\r\n            $(\"#scanningm" +
                        "enubox\").show();\r\n            $(\"#scanningMenuItem\").find(\".wspan\").css(\"background-color\"" +
                        ", \"rgb(51, 51, 51)\").css(\"display\", \"block\").css(\"position\", \"relative\");\r\n        });\r\n   " +
                        "     $(document).on(\'mouseleave\', \'#assetradarlogtbl\', function(e) {\r\n            $(\'#ass" +
                        "etradarlogtbl\').hide();\r\n            $(\'#assetradarlogtbl\').css(\'left\', \'-999px;\');\r\n         " +
                        "   $(\"#scanningmenubox\").hide();\r\n            $(\"#scanningMenuItem\").find(\".wspan\").css(\"" +
                        "background-color\", \"inherit\").css(\"display\", \"inherit\").css(\"position\", \"inherit\");\r\n     " +
                        "   });    \r\n\r\n\r\n        \r\n        \r\n        $(document).on(\'mouseenter\', \'.Emailalerts" +
                        "menuitem\', function(e) {\r\n            clearTimeout(window.Emailalertstimeout);\r\n          " +
                        "  var left = $(this).offset().left + $(this).width() + 12;\r\n            var top = $(this)" +
                        ".offset().top - 6 - $(window).scrollTop();\r\n            $(\'#Emailalertstbl\').show();\r\n     " +
                        "       $(\'#Emailalertstbl\').css({ \'left\': left + \'px\', \'top\': (top - $(\'#Emailalertstbl\').h" +
                        "eight() + 20) + \'px\' });\r\n            $(\'#Emailalertstbl\').removeClass();\r\n            var" +
                        " fullwidth = 0;\r\n            $(\'#Emailalertstbl table\').each(function() {\r\n                full" +
                        "width += parseInt($(this).width());\r\n            });\r\n            if (left + fullwidth + 5 >" +
                        " $(window).width()) {\r\n                $(\'#Emailalertstbl\').css({ \'left\': ($(this).offset()" +
                        ".left - fullwidth - 5) + \'px\' });\r\n                $(\'#Emailalertstbl\').addClass(\'Emailalerts" +
                        "tblleft\');\r\n                $(\'#Emailalertstbl div\').hide();\r\n            } else {\r\n        " +
                        "        $(\'#Emailalertstbl\').addClass(\'Emailalertstblright\');\r\n                $(\'#Emailalert" +
                        "stbl div\').show();\r\n            }\r\n        });\r\n        $(document).on(\'mouseleave\', \'.E" +
                        "mailalertsmenuitem\', function(e) {\r\n            window.Emailalertstimeout = setTimeout(func" +
                        "tion() {\r\n                $(\'#Emailalertstbl\').hide();\r\n                $(\'#Emailalertstbl\')." +
                        "css(\'left\', \'-999px;\');\r\n            }, 100);\r\n        });\r\n        $(document).on(\'mouseen" +
                        "ter\', \'#Emailalertstbl\', function(e) {\r\n            clearTimeout(window.Emailalertstimeout)" +
                        ";\r\n            $(\"#configmenubox\").show();\r\n            $(\"#configMenuItem\").find(\".wspan" +
                        "\").css(\"background-color\", \"rgb(51, 51, 51)\").css(\"display\", \"block\").css(\"position\", \"rela" +
                        "tive\");\r\n        });\r\n        $(document).on(\'mouseleave\', \'#Emailalertstbl\', function(e) {" +
                        "\r\n            $(\'#Emailalertstbl\').hide();\r\n            $(\'#Emailalertstbl\').css(\'left\', \'-99" +
                        "9px;\');\r\n            $(\"#configmenubox\").hide();\r\n            $(\"#configMenuItem\").find(\"." +
                        "wspan\").css(\"background-color\", \"inherit\").css(\"display\", \"inherit\").css(\"position\", \"inher" +
                        "it\");\r\n        });\r\n");
            }
            // Go to ticket: a middle-button press opens the ticket in a new tab and any other
            // press in place; on an error reply the callback returns false after showing Emsg.
            __w.Write("\r\n     \r\n$(document).on(\'mousedown\', \'#gototicket\', function(e) {\r\n    e.preventDefault();\r" +
                    "\n    StandardDialog(\'");
            // StandardDialog gets the jumptoticket URL and a title written by Tr.Do.
            __w.Write(LS.General.PathPrefix());
            __w.Write("helpdesk/HelpdeskActions.aspx?action=jumptoticket\', \'");
            __w.Write(LS.Tr.Do("Go to ticket", LS.Tr.TranslationEncoding.HtmlEncode));
            __w.Write("\', function (data) {\r\n        var dat = JSON.parse(data);\r\n        if (!dat.Error) {\r\n       " +
                    "     if(e.which == 2) window.open(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("helpdesk/ticket.aspx?tid=\' + dat.Emsg, \'_blank\');\r\n            else window.location = \'");
            __w.Write(LS.General.PathPrefix());
            // Each error message is appended to a .verror already in the button pane; when there
            // is none, a new floated .verror div is prepended.
            __w.Write("helpdesk/ticket.aspx?tid=\' + dat.Emsg;\r\n        }  \r\n        else {\r\n            $(\'.verror\'" +
                    ").html(\'\');\r\n            if ($(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane .verror" +
                    "\').length > 0) $(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane .verror\').html($(\'#Dial" +
                    "ogLoader\').parent().find(\'.ui-dialog-buttonpane .verror\').html() + \'<span class=\"rred\">\' + " +
                    "dat.Emsg + \'</span>\');\r\n            else $(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpa" +
                    "ne\').prepend(\'<div class=\"verror\" data-cy=\"errormessage\" style=\"float: left;\"><span class=\"r" +
                    "red\">\' + dat.Emsg + \'</span><br></div>\');\r\n            return false;\r\n        }\r\n    });\r\n" +
                    "});\r\n\r\n$(document).on(\'click\', \'#inactiveagenterror a.btn\', function(e) {\r\n    e.preventDefau" +
                    "lt();\r\n    $.post(\'");
            __w.Write(LS.General.PathPrefix());
            // Typing more than 2 characters schedules KBSearchPreviewInMenu 700 ms after the last
            // key; shorter input hides the preview. Clicking the field shows an existing preview
            // again when its table reports a data-amount above 0.
            __w.Write("helpdesk/HelpdeskActions2.aspx?action=inactiveagenterror\');\r\n    $(this).parent().remove();\r" +
                    "\n});\r\n\r\n$(document).on(\'keyup\', \'#kbsearchinmenu\', function() {\r\n    clearTimeout(kbsearchpr2)" +
                    ";\r\n    clearTimeout(kbsearchclose2);\r\n    if($(\'#kbsearchinmenu\').val().length > 2) kbsearchpr2 " +
                    "= setTimeout(KBSearchPreviewInMenu, 700);\r\n    else $(\'#kbsearchpreviewinmenu\').hide();\r\n});\r\n\r\n" +
                    "$(document).on(\'click\', \'#kbsearchinmenu\', function() {\r\n    clearTimeout(kbsearchclose2);\r\n   " +
                    " if($(\'#kbsearchpreviewinmenu table\').attr(\'data-amount\') > 0) {\r\n        $(\'#kbsearchpreviewinm" +
                    "enu\').css(\'left\', $(\'#kbsearchinmenu\').offset().left + \'px\').show();\r\n        //kbsearchclose" +
                    "2 = setTimeout(KBSearchCloseinMenu, 5000);\r\n    }\r\n});\r\n\r\nfunction KBSearchPreviewInMenu() {\r" +
                    "\n    if(false && !kbsearchbusy2) {\r\n        kbsearchbusy2 = true;\r\n        $.post(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("Knowledgebase/KnowledgebasePageActions.aspx?action=kbsearchpreview\', {search: $(\'#kbsearchinmen" +
                    "u\').val()}, function(data) {\r\n            data = JSON.parse(data);\r\n            if(!data.Error)" +
                    " {\r\n                var slist = \'<table cellpadding=\"3\" cellspacing=\"1\" data-amount=\"\' + data.A" +
                    "ddedRows.length + \'\"><tbody>\';\r\n                for(var i = 0; i < data.AddedRows.length; i++) {\r" +
                    "\n                    slist += \'<tr data-kbid=\"\' + data.AddedRows[i][0] + \'\"><td><a href=\"");
            __w.Write(LS.General.PathPrefix());
            // KBSearchCloseinMenu hides the preview unless its z-index is '5', in which case it
            // checks again in 5 s. Any click whose target is not the KB field hides it. Closing
            // the license warning posts hidelicensewarning and removes the bar.
            __w.Write("Knowledgebase/Default.aspx?kbid=\' + data.AddedRows[i][0] + \'\" title=\"\' + $(\'<div/>\').html(dat" +
                    "a.AddedRows[i][1]).text() + \'\">\' + data.AddedRows[i][1] + \'</a></td></tr>\';\r\n                }" +
                    "\r\n                $(\'#kbsearchpreviewinmenu\').html(slist + \'</tbody></table>\').css(\'left\', $(\'#" +
                    "kbsearchinmenu\').offset().left + \'px\').show().find(\'span\').css({\'background\':\'none\', \'font-w" +
                    "eight\':\'bold\'});\r\n                kbsearchclose2 = setTimeout(KBSearchCloseinMenu, 5000);\r\n      " +
                    "      }\r\n            else $(\'#kbsearchpreviewinmenu\').hide();\r\n\r\n            kbsearchbusy2 = fa" +
                    "lse;\r\n        });\r\n    }\r\n}\r\n\r\nfunction KBSearchCloseinMenu() {\r\n    if($(\'#kbsearchpreviewi" +
                    "nmenu\').css(\'z-index\') != \'5\') $(\'#kbsearchpreviewinmenu\').hide();\r\n    else kbsearchclose2 =" +
                    " setTimeout(KBSearchCloseinMenu, 5000);\r\n}\r\n\r\n$(document).on(\'click\', function (e) {\r\n    i" +
                    "f (e.target.id != \'kbsearchinmenu\') {\r\n        $(\'#kbsearchpreviewinmenu\').hide();\r\n    }\r\n});" +
                    "\r\n                    \r\n$(document).on(\'click\', \'#closeLicenseWarning\', function() {\r\n    $.pos" +
                    "t(\'");
            __w.Write(LS.General.PathPrefix());
            // Closing feature info and local-installation notices differs by layout. In the new
            // bar the row is removed only after a successful reply, with its table and preceding
            // header once empty, and the counter recounts. Otherwise the table is removed at once
            // whatever the reply, and the counter decrements.
            __w.Write("GlobalActions.aspx?action=hidelicensewarning\');\r\n    $(\'#licenseWarningBar\').remove();\r\n});" +
                    "\r\n\r\n$(document).on(\'click\', \'.closeFeatureInfo\', function(e) {\r\n    var element = $(this);" +
                    "\r\n    var featureId = element.attr(\'data-featureid\');\r\n    ");
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                __w.Write("\r\n        var thisTable = element.closest(\'table\');\r\n\r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("GlobalActions.aspx?action=closefeatureinfo&featureid=\' + featureId, function(data) {\r" +
                        "\n            data = JSON.parse(data);\r\n            if(data.Error) {\r\n                CustomA" +
                        "lert(\'Error\', \'error\', \'An error occurred\');\r\n            }\r\n            else {\r\n      " +
                        "          element.closest(\'tr\').remove();\r\n                if(thisTable.find(\'tr\').leng" +
                        "th === 0) {\r\n                    thisTable.prev().remove();\r\n                    thisTable." +
                        "remove();\r\n                }\r\n                UpdateLicenseWarningCounter();\r\n           " +
                        " }\r\n        }); \r\n    ");
            }
            else {
                __w.Write("\r\n        var thisTable = $(\'#newfeaturetable\' + featureId);\r\n\r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("GlobalActions.aspx?action=closefeatureinfo&featureid=\' + featureId, function(data) {\r\n  " +
                        "          data = JSON.parse(data);\r\n            if(data.Error) {\r\n                CustomAl" +
                        "ert(\'Error\', \'error\', \'An error occurred\');\r\n            }\r\n        }); \r\n    \r\n       " +
                        " UpdateLicenseWarningCounter(thisTable);\r\n        thisTable.remove();\r\n    ");
            }
            __w.Write("\r\n});\r\n\r\n$(document).on(\'click\', \'.closeLocalInstallationNotification\', function() {\r\n   " +
                    " var element = $(this);\r\n    var id = element.attr(\'data-id\');\r\n    ");
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                __w.Write("\r\n        var thisTable = element.closest(\'table\');\r\n                        \r\n        $." +
                        "post(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("GlobalActions.aspx?action=closelocalinstallationnotificationinfo&localinstallationnotific" +
                        "ationId=\' + id, function(data) {\r\n            data = JSON.parse(data);\r\n            if(d" +
                        "ata.Error) {\r\n                CustomAlert(\'Error\', \'error\', \'An error occurred\');\r\n      " +
                        "      }\r\n            else {\r\n                element.closest(\'tr\').remove();\r\n          " +
                        "      if(thisTable.find(\'tr\').length === 0) {\r\n                    thisTable.prev().remove" +
                        "();\r\n                    thisTable.remove();\r\n                }\r\n                UpdateLicen" +
                        "seWarningCounter();\r\n            }\r\n        });\r\n    ");
            }
            else {
                __w.Write("\r\n        var thisTable = $(\'#localInstallationNotificationTable\' + id);\r\n               " +
                        "         \r\n        $.post(\'");
                __w.Write(LS.General.PathPrefix());
                __w.Write("GlobalActions.aspx?action=closelocalinstallationnotificationinfo&localinstallationnotific" +
                        "ationId=\' + id, function(data) {\r\n            data = JSON.parse(data);\r\n            if(d" +
                        "ata.Error) {\r\n                CustomAlert(\'Error\', \'error\', \'An error occurred\');\r\n      " +
                        "      }\r\n        });\r\n                        \r\n        UpdateLicenseWarningCounter(this" +
                        "Table);\r\n        thisTable.remove();\r\n    ");
            }
            // UpdateLicenseWarningCounter recounts rows in the new bar, ignoring its argument, and
            // shows the empty state at zero. The legacy version subtracts one from the shown
            // count, so 3 becomes 2, and at 0 removes #licensewarnings; when the closed table was
            // the last below a title table, that title is hidden.
            __w.Write("\r\n});\r\n\r\nfunction UpdateLicenseWarningCounter(thisTable)\r\n{\r\n    ");
            if ((LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled)) {
                // The count leaves out #noInstallationStatusesRow, and the first remaining
                // paragraph loses its header styling.
                __w.Write("\r\n        var licenseWarningCount = $(\'#licensewarningsdiv tr:not(#noInstallationStatu" +
                        "sesRow)\').length;\r\n        if(licenseWarningCount > 0) {\r\n            $(\'.licenseWarnin" +
                        "gCount\').text(licenseWarningCount);\r\n            var firstParagraph = $(\'#licensewarnings" +
                        "div > div p:not(#noInstallationStatusesParagraph)\').first();\r\n            if(firstParagra" +
                        "ph !== undefined) {\r\n                firstParagraph.css({\'background-color\':\'\', \'border-" +
                        "bottom\':\'\', \'padding-top\':\'\', \'padding-bottom\':\'\'});\r\n            }\r\n        }\r\n       " +
                        " else {\r\n            $(\'.licenseWarningCount\').remove();\r\n            $(\'#noInstallationSt" +
                        "atusesTable\').show();\r\n            $(\'#noInstallationStatusesParagraph\').show();\r\n       " +
                        "     $(\'#licensewarningsdiv\').hide();\r\n        }\r\n        notificationsListDisplay();\r" +
                        "\n    ");
            }
            else {
                // The legacy count is parsed from the badge text, so .licenseWarningCount is
                // expected to hold a number.
                __w.Write("\r\n        var licenseWarningCount = parseInt($(\'.licenseWarningCount\').html());\r\n     " +
                        "   licenseWarningCount -= 1;\r\n\r\n        if(licenseWarningCount > 0)\r\n        {\r\n        " +
                        "    $(\'.licenseWarningCount\').text(licenseWarningCount);\r\n\r\n            var prevTable = " +
                        "thisTable.prev(\'table\');\r\n            var nextTable = thisTable.next(\'table\');\r\n\r\n       " +
                        "     if((prevTable.attr(\'id\').includes(\'Title\') && nextTable.length === 0) || (prevTable.at" +
                        "tr(\'id\').includes(\'Title\') && nextTable.attr(\'id\').includes(\'Title\')) )\r\n            {\r\n   " +
                        "             prevTable.hide();\r\n            }\r\n        }\r\n        else\r\n        { \r\n    " +
                        "        $(\'#licensewarnings\').remove(); \r\n        }\r\n    ");
            }
            // closeinfoblock posts the block id and global flag; on success it removes the block's
            // container and, when data-func is set, resolves that name with eval and calls the
            // result.
            __w.Write("\r\n}\r\n\r\n$(document).on(\'click\', \'.closeAbove95Percent\', function() {\r\n    var thisTable =" +
                    " $(\'#above95PercentTable\');\r\n    UpdateLicenseWarningCounter();\r\n    thisTable.prev(\'table\')" +
                    ".remove();  \r\n    thisTable.remove();\r\n});\r\n\r\n$(document).on(\'click\', \'.closeinfoblock\', func" +
                    "tion(e) {\r\n    e.preventDefault();\r\n    var parent = $(this).closest(\'.infoBlock\').parent();\r\n " +
                    "   var func = parent.attr(\'data-func\');\r\n    $.post(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("GlobalActions.aspx?action=closeinfoblock\', {infoblockid: $(this).attr(\'data-infoblockid\'), gl" +
                    "obal: $(this).attr(\'data-global\')}, function(data) {\r\n        data = JSON.parse(data);\r\n    " +
                    "    if(data.Error) {\r\n            CustomAlert(\'Error\', \'error\', \'An error occurred\');\r\n     " +
                    "   }\r\n        else {\r\n            parent.remove();\r\n            if(func !== undefined && fun" +
                    "c !== \'\') {\r\n                var closeFunction = eval(func)();\r\n            }\r\n        }\r\n    });" +
                    "\r\n});\r\n\r\nfunction cloudInfoLinkClick(href, rel, text, newTab) {\r\n    if(href === \'#\') {\r\n        " +
                    "StandardDialog(\'");
            __w.Write(LS.General.PathPrefix());
            // cloudInfoLinkClick: an href of '#' opens CloudInfo.aspx with rel as the type; any
            // other link first posts addwebsiteclick with the trimmed, HTML-encoded text, then
            // navigates in place only when newTab is false.
            __w.Write("MainMaster/CloudInfo.aspx?type=\' + rel);\r\n    }\r\n    else {\r\n        $.post(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("GlobalActions.aspx?action=addwebsiteclick&section=\' + htmlEncode(text.trim()) + \'&clicktype=" +
                    "");
            // The int cast makes the click type its number, not its name.
            __w.Write(System.Web.HttpUtility.HtmlEncode(((int)(LS.Enums.WebsiteClicks.MenuCloudInfoLink))));
            __w.Write("\', function () {\r\n            if(!newTab) window.location = href;\r\n        });\r\n    }\r\n" +
                    "}\r\n\r\n$(document).on(\'mouseup\', \'div.cloudInfo a\', function (e) {\r\n    e.preventDefault();\r" +
                    "\n    var text = $(this).text();\r\n    ");
            // Modernized menus read the link label from its title attribute.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                __w.Write("\r\n        text = $(this).attr(\'title\');\r\n    ");
            }
            // Mouse buttons: left passes ctrlKey as the new-tab flag, middle always counts as a
            // new tab, right returns without recording a click.
            __w.Write("\r\n    switch (e.which)\r\n    {\r\n        case 1:\r\n            cloudInfoLinkClick($(this)" +
                    ".attr(\'href\'), $(this).parent().attr(\'rel\'), text, e.ctrlKey);\r\n            break;\r\n        " +
                    "case 2:\r\n            cloudInfoLinkClick($(this).attr(\'href\'), $(this).parent().attr(\'rel\'), te" +
                    "xt, true);\r\n            break;\r\n        case 3:\r\n            return;\r\n    }\r\n    return " +
                    "true;\r\n});\r\n\r\n$(document).on(\'mouseup\', \'a.cloudInfo\', function (e) {\r\n    e.preventDefault();" +
                    "\r\n    var text = $(this).text();\r\n    ");
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled()) {
                __w.Write("\r\n        text = $(this).find(\'span:not(.newMenuItem)\').text();\r\n    ");
            }
            // Same dispatch for a.cloudInfo, except rel comes from the link itself and modernized
            // text from its spans other than .newMenuItem.
            __w.Write("\r\n    switch (e.which)\r\n    {\r\n        case 1:\r\n            cloudInfoLinkClick($(this)" +
                    ".attr(\'href\'), $(this).attr(\'rel\'), text, e.ctrlKey);\r\n            break;\r\n        case 2:" +
                    "\r\n            cloudInfoLinkClick($(this).attr(\'href\'), $(this).attr(\'rel\'), text, true);\r\n    " +
                    "        break;\r\n        case 3:\r\n            return;\r\n    }\r\n    return true;\r\n});\r\n");
        }
        
        /// <summary>
        /// FrameworkInitialize method.
        /// </summary>
        /// <remarks>
        /// Auto-generated method.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            // Base initialization runs first, then the tree build sets response options and the
            // render delegate, then the static dependency is attached.
            base.FrameworkInitialize();
            // __BuildControlTree attaches the render delegate; a page with no controls and no
            // delegate would render nothing.
            this.__BuildControlTree(this);
            // Every instance adds the same static dependency object built by the first
            // constructor.
            this.AddWrappedFileDependencies(global::ASP.js_main_master_js_aspx.@__fileDependencies);
            // ValidateInput makes the form, query string and cookie collections be validated when
            // read, so the Request[...] reads during render can throw
            // HttpRequestValidationException for values that look like markup.
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// GetTypeHashCode method.
        /// </summary>
        /// <remarks>
        /// Auto-generated method.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Returns one fixed value for every instance of this type.
            return -916703385;
        }
        
        /// <summary>
        /// ProcessRequest method.
        /// </summary>
        /// <remarks>
        /// Auto-generated method.
        /// </remarks>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(global::System.Web.HttpContext context) {
            // Delegates to Page.ProcessRequest, which runs the page lifecycle: FrameworkInitialize
            // first, then rendering through the registered delegate.
            base.ProcessRequest(context);
        }
        
        /// <summary>
        /// SupportAutoEvents property.
        /// </summary>
        /// <remarks>
        /// Auto-generated property.
        /// </remarks>
        protected override bool SupportAutoEvents {
            get {
                // False turns off automatic wiring of Page_ event handler methods by name.
                return false;
            }
        }
    }
}
#pragma warning restore 1591
