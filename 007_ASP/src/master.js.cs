/*
 * Serves JavaScript instead of HTML. Setup sets a script content type, turns off view state and
 * event validation, and replaces normal control rendering with one method that writes the script
 * text in pieces. While writing, server-side checks pick which script blocks go out: IsAgent for
 * the current user, and the UI modernization setting together with the notifications feature
 * toggle. One URL can therefore yield a different script for each user. The emitted script runs a
 * heartbeat that refreshes notifications, unassigned tickets, filter-tab counts and event
 * reminders from JSON, and wires click handlers that post user actions back to server pages.
 */
using System;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.UI.WebControls.WebParts;


namespace ASP
{
    using System;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.UI.WebControls.WebParts;

    
    /// <summary>
    /// Handles each request as a page whose only output is the script text. The read-only session
    /// interface lets it read session data without taking the exclusive per-session lock that
    /// requests with writable session state use.
    /// </summary>
    public class js_client_master_js_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        /// <summary>
        /// Set by the first constructor call. It is static, so every instance of this page type in
        /// the application domain shares it, and later instances skip rebuilding the dependency
        /// list.
        /// </summary>
        private static bool @__initialized;
        /// <summary>
        /// Holds the wrapped dependency list built in the constructor. FrameworkInitialize attaches
        /// it to each instance, tying that instance to the listed file.
        /// </summary>
        private static object @__fileDependencies;
        /// <summary>
        /// Sets the app-relative virtual path on every new instance. The one-entry dependency array
        /// naming that same path is wrapped and cached only on the first call, while the static
        /// flag is still false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public js_client_master_js_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/js/Client.master.js.aspx";
            if ((ASP.js_client_master_js_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/js/Client.master.js.aspx";
                ASP.js_client_master_js_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.js_client_master_js_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Exposes the request's profile typed as DefaultProfile. The cast throws
        /// InvalidCastException if the context holds a profile of any other type.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false stops the page framework from wiring handlers such as Page_Load by name.
        /// Only the settings applied in the control-tree builder and the render delegate take
        /// effect.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        /// <summary>
        /// Returns the running application object cast to ASP.global_asax. Like Profile, this
        /// throws InvalidCastException if the application object is of another type.
        /// </summary>
        protected ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        #pragma warning disable 1998
        /// <summary>
        /// Configures the response before anything is written. The content type and UTF-8 encoding
        /// make browsers treat the body as script. View state and event validation are off because
        /// the output is plain script with no server form. InitializeCulture runs here so that any
        /// culture-dependent text written later reflects it. Last, the writer method is registered
        /// as the render delegate, so rendering emits only that method's text and no child control
        /// output.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        private void @__BuildControlTree(ASP.js_client_master_js_aspx @__ctrl) {
            #line 1 "/js_client/page/master.js.cs"
            @__ctrl.ContentType = "text/javascript";
            
            #line default
            #line hidden
            
            #line 1 "/js_client/page/master.js.cs"
            @__ctrl.ResponseEncoding = "utf-8";
            
            #line default
            #line hidden
            
            #line 1 "/js_client/page/master.js.cs"
            @__ctrl.EnableViewState = false;
            
            #line default
            #line hidden
            
            #line 1 "/js_client/page/master.js.cs"
            @__ctrl.EnableEventValidation = false;
            
            #line default
            #line hidden
            
            #line 9 "/js_client/page/master.js.cs"
            
            InitializeCulture();
            
            
            #line default
            #line hidden
            @__ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.@__Render__control1));
        }
        
        /// <summary>
        /// Writes the whole script body in one pass. Literal chunks alternate with values computed
        /// for this request. The C# if/else blocks between chunks decide which JavaScript is
        /// emitted at all, so the browser never receives the branches not taken. A change to a
        /// toggle or to a user's agent status therefore reaches the browser only on the next fetch
        /// of this script.
        /// </summary>
        private void @__Render__control1(System.Web.UI.HtmlTextWriter @__w, System.Web.UI.Control parameterContainer) {
            
            #line 10 "/js_client/page/master.js.cs"
            // The user id, date formats and agent branch written below are those of the user at the
            // time of fetch, so the browser must not reuse this script from its cache.
            Response.Expires = 10080;
            Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            
            
            #line default
            #line hidden
            // The script opens with globals that later handlers share. window.isActive gates
            // heartbeat work, and eventsOpen stops the heartbeat from rebuilding an open reminder
            // panel. The first click handler loads the settings page into #userdetailsdiv when
            // that div is hidden and hides it otherwise.
            @__w.Write("\r\n\r\nvar shorcutignore = false;\r\nwindow.isActive = true;\r\nvar eventsOpen = false;\r\n\r" +
                    "\n$(document).on(\"click\", \"a#userdetails\", function (event) {\r\n    event.preventDefault(" +
                    ");\r\n\r\n    if ($(\"#userdetailsdiv\").css(\"display\") == \"none\") {\r\n        $(\"" +
                    "#userdetailsdiv\").load(\"");
            
            #line 25 "/js_client/page/master.js.cs"
            // The text returned by LS.General.PathPrefix() is written directly in front of a
            // relative page name, here usersettings.aspx. Every later server call in this script
            // is built the same way, so all of them resolve against that same text.
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // The document-wide mouseup handler hides #userdetailsdiv whenever the pressed element
            // lies outside it; container.has(target) is empty for outside targets. The ready
            // handler that starts here then performs its setup steps in order.
            @__w.Write("usersettings.aspx\", function (data) {\r\n            $(\"#userdetailsdiv\").css(\'ri" +
                    "ght\', \'5px\');\r\n            $(\"#userdetailsdiv\").show();\r\n        });\r\n   " +
                    " } else {\r\n        $(\"#userdetailsdiv\").hide();\r\n    }\r\n});\r\n        \r\n//h" +
                    "ide userdetailspopup\r\n    $(document).mouseup(function (e) {\r\n        var contai" +
                    "ner = $(\"#userdetailsdiv\");\r\n\r\n        if (container.has(e.target).length === 0)" +
                    " {\r\n            container.hide();\r\n        }\r\n    });\r\n\r\n$(document).ready(f" +
                    "unction() {\r\n\r\n    $.get(\'");
            
            #line 53 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Any reply other than exactly the string 0 sends the browser to login.aspx, and that
            // includes an empty body. A failed request runs no success callback, so the page stays
            // where it is.
            @__w.Write("CachedPageCheck.aspx\', function(cacheResult) {\r\n        if(cacheResult != \'0\') wind" +
                    "ow.location = \'");
            
            #line 54 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Offsets the three drop-down panels from the right edge by the width of the element
            // before #userdetails; a width of 100 puts them at 170px, 210px and 250px. Returning
            // to a visible tab calls heartbeat at once. The 80000 ms interval (80 seconds) calls
            // it regardless, and heartbeat itself only sends a session ping while the tab is
            // hidden.
            @__w.Write("login.aspx\';\r\n    });\r\n\r\n    $(\'.grtop\').css(\'z-index\', \'60\');\r\n    var userw" +
                    "idth = $(\'#userdetails\').prev().width();\r\n    setPositionRightMenuItemArrow();\r" +
                    "\n\r\n    $(\'#eventremindersdiv\').css({\'right\': userwidth + 70 + \'px\'});\r\n    $(" +
                    "\'#notificationsdiv\').css({\'right\': userwidth + 110 + \'px\'});\r\n    $(\'#unassignedt" +
                    "icketsdiv\').css({\'right\' : userwidth + 150 + \'px\'});\r\n\r\n    Visibility.change" +
                    "(function (e, state) {\r\n        window.isActive = \'visible\' == Visibility.state" +
                    "();\r\n        if(window.isActive) {\r\n            heartbeat();\r\n        }\r\n    });" +
                    "\r\n            \r\n    setInterval(function () {\r\n        heartbeat();\r\n    }, 800" +
                    "00);\r\n\r\n    notificationsInit();\r\n\r\n    //datepicker translated\r\n    $.datepic" +
                    "ker.setDefaults($.datepicker.regional[\"");
            
            #line 76 "/js_client/page/master.js.cs"
            // The literal written here becomes the key looked up in $.datepicker.regional. The
            // settings under that key are then made the defaults for every datepicker on the page.
            @__w.Write("variable");
            
            #line default
            #line hidden
            @__w.Write("\"]);\r\n    ");
            
            #line 77 "/js_client/page/master.js.cs"
            // Evaluated once per request on the server. The ready handler gets the block that
            // moves the three panels under #minwidth only when both the modernization setting and
            // the notifications toggle are on. The same pair of checks appears again below, where
            // it chooses the heartbeat body and whether the click handlers are written.
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled) {
            
            #line default
            #line hidden
            // A length check guards each move, so a panel missing from the page is skipped.
            // appendTo on a single existing element moves it rather than copying it.
            @__w.Write("\r\n        notificationsListDisplay();\r\n        if($(\'#unassignedticketsdiv\').leng" +
                    "th > 0) {\r\n            $(\'#unassignedticketsdiv\').appendTo(\'#minwidth\');\r\n        " +
                    "}\r\n        if($(\'#eventremindersdiv\').length > 0) {\r\n            $(\'#eventrem" +
                    "indersdiv\').appendTo(\'#minwidth\');\r\n        }\r\n        if($(\'#notificationsdiv\'" +
                    ").length > 0) {\r\n            $(\'#notificationsdiv\').appendTo(\'#minwidth\');\r\n      " +
                    "  }\r\n    ");
            
            #line 88 "/js_client/page/master.js.cs"
            }
            
            #line default
            #line hidden
            // heartbeat is global, so the interval, the visibility callback and the clear-all
            // handler can all call it. Its body depends on the server-side checks that follow.
            @__w.Write("\r\n}); \r\n\r\n        \r\n\r\nfunction heartbeat() {\r\n        if(window.isActive) {" +
                    "\r\n            ");
            
            #line 95 "/js_client/page/master.js.cs"
            // Agent users get a body that refreshes counts and panels. Every other user gets the
            // branch further down, which only sends a GET to SessionHeartbeat.ashx.
            if (LS.User.Current().IsAgent()) {
            
            #line default
            #line hidden
            
            #line 96 "/js_client/page/master.js.cs"
                // Agents with both switches on get the lighter refresh. Panel markup comes from
                // MenuNotifications.aspx, and the JSON call only updates the filter-tab counts and
                // the building-index marker.
                if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled) {
            
            #line default
            #line hidden
            // #BarTool is not reloaded while any of the three panels is visible, so an open panel
            // is not replaced while it is in use. The counts request below runs on every heartbeat
            // regardless.
            @__w.Write("\r\n                    if(!$(\'#unassignedticketsdiv\').is(\":visible\") && !$(\'#eventre" +
                        "mindersdiv\').is(\":visible\") && !$(\'#notificationsdiv\').is(\":visible\")) {\r\n        " +
                        "                $(\'#BarTool\').load(\'");
            
            #line 99 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // After the load replaces the content of #BarTool, the freshly loaded panels are moved
            // under #minwidth again. Each older copy already inside #minwidth is removed first, so
            // #minwidth keeps a single copy of each panel.
            @__w.Write("MainMaster/MenuNotifications.aspx\', function() {\r\n                            n" +
                        "otificationsListDisplay();\r\n                            if($(\'#unassignedtic" +
                        "ketsdiv\').length > 0) {\r\n                                $(\'#minwidth > #unassi" +
                        "gnedticketsdiv\').remove();\r\n                                $(\'#unassignedt" +
                        "icketsdiv\').appendTo(\'#minwidth\');\r\n                            }\r\n           " +
                        "                 if($(\'#eventremindersdiv\').length > 0) {\r\n                      " +
                        "          $(\'#minwidth > #eventremindersdiv\').remove();\r\n                       " +
                        "         $(\'#eventremindersdiv\').appendTo(\'#minwidth\');\r\n                       " +
                        "     }\r\n                            if($(\'#notificationsdiv\').length > 0) {\r\n" +
                        "                                $(\'#minwidth > #notificationsdiv\').remove();" +
                        "\r\n                                $(\'#notificationsdiv\').appendTo(\'#minwidth" +
                        "\');\r\n                            }\r\n                        });\r\n               " +
                        "     }\r\n                    \r\n                    $.getJSON(\'");
            
            #line 120 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // TabTicketCount arrives as an object mapping tab id to count, and a string round trip
            // flattens it. {"5":3,"7":12} becomes 5:3,7:12 once the quotes and the first { and }
            // are stripped, and splitting gives [["5","3"],["7","12"]]. Only the first brace pair
            // is removed, so the object must be flat. For #filtertab5, a new (3) span is appended
            // unless the tab's parent has class selectedtab; if a span already exists, its text is
            // rewritten instead.
            @__w.Write("helpdesk/RefreshCache.aspx\', function(data) {\r\n                        /* filte" +
                        "rtabs */\r\n                        data.TabTicketCount = JSON.stringify(dat" +
                        "a.TabTicketCount).replace(/\\\"/g,\'\').replace(\'{\',\'\').replace(\'}\',\'\').split(\',\');" +
                        "\r\n                        for(var i = 0; i < data.TabTicketCount.length; i+" +
                        "+) {\r\n                            data.TabTicketCount[i] = data.TabTicketCoun" +
                        "t[i].split(\':\');\r\n                            if($(\'#filtertab\' + data.TabT" +
                        "icketCount[i][0]).length > 0) {\r\n                                if ($(\'#fi" +
                        "ltertab\' + data.TabTicketCount[i][0] + \' .otherfilteramount\').length == 0) {" +
                        "\r\n                                    if (!$(\'#filtertab\' + data.TabTicketCo" +
                        "unt[i][0]).parent().hasClass(\'selectedtab\')) $(\'#filtertab\' + data.TabTicketCo" +
                        "unt[i][0]).append(\'<span class=\"otherfilteramount\"> (\' + data.TabTicketCount" +
                        "[i][1] + \')</span>\');\r\n                                }\r\n                     " +
                        "           else {\r\n                                    $(\'#filtertab\' + data" +
                        ".TabTicketCount[i][0] + \' .otherfilteramount\').html(\'(\' + data.TabTicketCount" +
                        "[i][1] + \')\');\r\n                                }\r\n                           " +
                        " }\r\n                        }\r\n\r\n                        if (data.BuildingInd" +
                        "ex) \r\n                        {\r\n                            $(\'.buildingi" +
                        "ndex\').show();\r\n                        }\r\n                        else \r\n" +
                        "                        {\r\n                            $(\'.buildingindex\')." +
                        "hide();\r\n                        }\r\n                    });\r\n                " +
                        "");
            
            #line 147 "/js_client/page/master.js.cs"
                } else {
            
            #line default
            #line hidden
            // Agents without both switches build every panel in the browser from one RefreshCache
            // reply. The reply fills notifications, unassigned tickets, filter-tab counts and,
            // unless the panel is open, event reminders, and then sets the building-index marker.
            @__w.Write("\r\n\r\n                $.getJSON(\'");
            
            #line 149 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // All existing notification rows are removed before the rebuild, so each heartbeat
            // replaces the list rather than adding to it.
            @__w.Write("helpdesk/RefreshCache.aspx\', function(data) {\r\n                \r\n               " +
                        "     /* notifications */\r\n                    $(\'#notificationsdiv table" +
                        " tbody tr\').remove();\r\n                    var lastdate = \'\';\r\n              " +
                        "      var text;\r\n                    var curu = \'");
            
            #line 153 "/js_client/page/master.js.cs"
            // The current user's id is HTML-encoded on the server and embedded as curu. The loop
            // below compares each notification's UserID against it.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.User.Current().UserId));
            
            #line default
            #line hidden
            // Notifications are sorted newest first and walked once. The newest entry on a ticket
            // raised by curu adds that ticket to ignore, so that entry and every older one on the
            // ticket are skipped, while newer entries by others still show. Example for one
            // ticket, newest first: B at 10:05, curu at 10:00, C at 9:50 yields only B's row.
            // count starts at 1 and grows only per appended row, so at most 200 rows are added,
            // and skipped entries do not use up that limit.
            @__w.Write("\';\r\n                    var ignore = new Array();\r\n                    var notif" +
                        "icationCount;\r\n                    \r\n                    var sortedNotifiati" +
                        "ons = new Array();\r\n                    $.each(data.Notifications, functio" +
                        "n () {       \r\n                        sortedNotifiations.push(this);\r\n  " +
                        "                  });\r\n                    sortedNotifiations.sort(func" +
                        "tion(a, b) {return Date.parse(new Date(b.Date)) - Date.parse(new Date(a.Date))});" +
                        "\r\n                    \r\n                    var count = 1;\r\n              " +
                        "      $.each(sortedNotifiations, function() {\r\n                        if(c" +
                        "ount > 200) return true;\r\n                        if ($.inArray(this.Ticket" +
                        "ID, ignore) != -1) {\r\n                            return true;\r\n                 " +
                        "       }\r\n                        if (this.UserID == curu) {\r\n                  " +
                        "          ignore.push(this.TicketID);\r\n                            return tr" +
                        "ue;\r\n                        }\r\n\r\n                        var tr = $(\'<tr class=\"" +
                        "popup\" rel=\"hdi||\' + this.TicketID + \'\" data-tid=\"\' + this.TicketID + \'\"><td valign" +
                        "=\"top\"><img alt=\"\" src=\"");
            
            #line 174 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("images/notification.png\" align=\"top\" style=\"margin: 1px 7px 7px; visibility: h" +
                        "idden;\"\\/><br\\/><img title=\"");
            
            #line 174 "/js_client/page/master.js.cs"
            @__w.Write("clear");
            
            #line default
            #line hidden
            @__w.Write("\" alt=\"\" src=\"");
            
            #line 174 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Each row gets a hidden bell image and a tick button. The tick has class
            // notificationcheck; its click handler, written in the block further down, removes the
            // row and posts the row's history ids.
            @__w.Write("images/tick.png\" class=\"notificationcheck btn\" align=\"top\" style=\"margin: 1px 7px " +
                        "7px;\"\\/><\\/td><\\/tr>\');\r\n\r\n                        text = \'<td width=\"100%\"><" +
                        "a class=\"stoppropagation\" style=\"display: block;\" href=\"");
            
            #line 176 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // The title links to the ticket and shows the subject with apostrophes stripped, then
            // HTML-encoded. The history id goes into a .notificationhistoryid div, which the tick
            // and clear-all handlers read back as text. Rows whose TypeID equals
            // historyType.DispatcherRuleApplied leave out the part naming who made the change.
            @__w.Write("helpdesk/Ticket.aspx?tid=\' + this.TicketID + \'\"><div><b class=\"notificationtitl" +
                        "e\" style=\"margin-bottom: 4px;\">#\' + this.TicketID + \': \' + htmlEncode(this.Subject.replace" +
                        "( /\'/g , \'\')) + \'<\\/b><\\/div><div>\';\r\n                        text += makeTick" +
                        "etHistoryItem(this.TypeID, this.Action, this.ActionName, this.Type, this.Icon" +
                        "Color, \'\', \'\', this.RuleName);\r\n                        text += \'<\\/div><div c" +
                        "lass=\"notificationhistoryid\">\' + this.HistoryID + \'<\\/div>\';\r\n              " +
                        "          tr.append(text + \'<div>\' + ((this.TypeID == historyType.DispatcherRuleApplied ? \'\' : \' \' + htmlEncode" +
                        "(\'");
            
            #line 179 "/js_client/page/master.js.cs"
            // The result of LS.Tr.Do is written inside a single-quoted JavaScript string and
            // passed through htmlEncode in the browser before it reaches the row.
            @__w.Write(LS.Tr.Do("by", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            @__w.Write("\') + \' <b>\' + htmlEncode(this.Name) + \'<\\/b>\') + \'<\\/div><div style=\"font-size: 11px;\">@" +
                        "\' + (lastdate == \'\' ? $.dateFormat.date(this.Date, \"");
            
            #line 179 "/js_client/page/master.js.cs"
            // The DateTimeFormat from LS.User.Current() is written inside double quotes as the
            // format argument to $.dateFormat.date. Every row's time therefore uses the format in
            // effect when the script was fetched.
            @__w.Write(LS.User.Current().DateTimeFormat);
            
            #line default
            #line hidden
            // The badge shows the total number of keys in data.Notifications, not the number of
            // rows built. Entries skipped by the ignore rule or the 200 cap still count. The badge
            // is shown only when at least one row was built; otherwise a No notifications row is
            // added.
            @__w.Write("\") : lastdate) + \'<\\/div><\\/a><\\/td>\') + \'<\\/div>\');\r\n       " +
                        "                 $(\'#notificationsdiv table tbody\').append(tr);\r\n            " +
                        "            count++;\r\n                    });\r\n\r\n                    notif" +
                        "icationCount = Object.keys(data.Notifications).length;\r\n                    " +
                        "$(\'#notifications span\').html(notificationCount > 0 ? notificationCount : \'\');" +
                        "\r\n                    if($(\'#notificationsdiv table tbody tr\').length > 0) $" +
                        "(\'#notifications span\').show();\r\n                    else {\r\n                  " +
                        "      $(\'#notifications span\').hide();\r\n                        $(\'#notificat" +
                        "ionsdiv table tbody\').append(\'<tr><td style=\"padding-left:5px\">\' + htmlEncode(\'");
            
            #line 186 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("No notifications", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            @__w.Write("\') + \'.<\\/td><\\/tr>\');\r\n                    }\r\n\r\n                    $(\'#not" +
                        "ifications a img\').attr(\'src\', \'");
            
            #line 189 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Unassigned tickets are rebuilt as one HTML string. Each ticket gets a star icon, a
            // link with its encoded subject, the type name escaped through a detached div's
            // text/html round trip, the date in the user's format, and a 5px strip coloured by
            // Priority.Color.
            @__w.Write("images/notification.png\');\r\n\r\n                    /* unassigned */\r\n          " +
                        "          var table = \'<div><table cellpadding=\"1\" style=\"width: 100%;\"><tbody>" +
                        "\';\r\n                    $.each(data.Unassigned, function(key, value) {\r\n         " +
                        "               table += \'<tr class=\"popup\" rel=\"hdi||\' + this.TicketID + \'\" d" +
                        "ata-tid=\"\' + this.TicketID + \'\"><td valign=\"top\"><img style=\"style=\"margin: 1px" +
                        " 7px 7px;\" src=\"");
            
            #line 193 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("images/full-star.png\" alt=\"New\" width=\"16\" height=\"16\"\\/><\\/td>\';\r\n              " +
                        "          table += \'<td width=\"100%\"><a class=\"stoppropagation\" style=\"displa" +
                        "y: block;\" href=\"");
            
            #line 194 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("helpdesk/Ticket.aspx?tid=\' + this.TicketID + \'\"><b style=\"width: 100%;\">#\' + this" +
                        ".TicketID + \': \' + htmlEncode(this.Subject) + \'<\\/b>\';\r\n                        table += \'" +
                        "<div style=\"margin-top: 5px; color:\' + this.TypeColor + \';\"><img align=\"absbot" +
                        "tom\" alt=\"\" src=\"");
            
            #line 195 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("helpdesk/icons/\' + this.Icon + \'\" width=\"16\" height=\"16\"\\/>&nbsp;\' + $(\'<div/>\')" +
                        ".text(this.TypeName).html() + \'<\\/div>\';\r\n                        table += \'<" +
                        "div style=\"font-size: 11px; margin-top: 5px;\">@\' + $.dateFormat.date(this.Dat" +
                        "e, \"");
            
            #line 195 "/js_client/page/master.js.cs"
            @__w.Write(LS.User.Current().DateTimeFormat);
            
            #line default
            #line hidden
            // The previous table is removed and the new one appended. The badge shows the key
            // count of data.Unassigned and is hidden at zero, when a No new tickets row is added
            // instead.
            @__w.Write("\") + \'<\\/div><\\/td>\';\r\n                        table += \'<td height=\"100%\"><div s" +
                        "tyle=\"min-height: 56px; height: 100%; width: 5px; height: 100%; background-colo" +
                        "r: \' + this.Priority.Color + \'; color: \' + this.Priority.Color + \'; margin: 0px;" +
                        "\">.<\\/div><\\/a><\\/td><\\/tr>\';\r\n                    });\r\n                    \r\n" +
                        "                    $(\'#unassignedticketsdiv div\').remove();\r\n                    $(" +
                        "\'#unassignedtickets span\').html(Object.keys(data.Unassigned).length > 0 ? Object.ke" +
                        "ys(data.Unassigned).length : \'\');\r\n                    if (Object.keys(data.Un" +
                        "assigned).length > 0) {\r\n                        $(\'#unassignedtickets span\')" +
                        ".show();\r\n                    } else {\r\n                        $(\'#unassigned" +
                        "tickets span\').hide();\r\n                        table += \'<tr><td>\' + htmlEnco" +
                        "de(\'");
            
            #line 201 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("No new tickets", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            // While eventsOpen is true, the reminder list is left untouched, so an open panel
            // keeps its rows and any snooze choices made in them. Otherwise all rows are removed
            // and rebuilt. An empty EventReminders array sets eventsOpen to false, and any entries
            // make #eventreminders visible.
            @__w.Write("\') + \'.<\\/td><\\/tr>\';\r\n                    }\r\n                    $(\'#unassignedticke" +
                        "tsdiv\').append(table + \'<\\/tbody><\\/table><\\/div>\');\r\n\r\n                    /*" +
                        " filtertabs */\r\n                    data.TabTicketCount = JSON.stringify(da" +
                        "ta.TabTicketCount).replace(/\\\"/g,\'\').replace(\'{\',\'\').replace(\'}\',\'\').split(\',\');" +
                        "\r\n                    for(var i = 0; i < data.TabTicketCount.length; i++) {\r\n " +
                        "                       data.TabTicketCount[i] = data.TabTicketCount[i].split" +
                        "(\':\');\r\n                        if($(\'#filtertab\' + data.TabTicketCount[i][0]" +
                        ").length > 0) {\r\n                            if ($(\'#filtertab\' + data.TabTick" +
                        "etCount[i][0] + \' .otherfilteramount\').length == 0) {\r\n                        " +
                        "        if (!$(\'#filtertab\' + data.TabTicketCount[i][0]).parent().hasClass(\'sel" +
                        "ectedtab\')) $(\'#filtertab\' + data.TabTicketCount[i][0]).append(\'<span class=\"ot" +
                        "herfilteramount\"> (\' + data.TabTicketCount[i][1] + \')</span>\');\r\n              " +
                        "              }\r\n                            else {\r\n                        " +
                        "        $(\'#filtertab\' + data.TabTicketCount[i][0] + \' .otherfilteramount" +
                        "\').html(\'(\' + data.TabTicketCount[i][1] + \')\');\r\n                         " +
                        "   }\r\n                        }\r\n                    }\r\n             " +
                        "   \r\n                    /* events */\r\n                    if(!events" +
                        "Open) {\r\n                        $(\'#eventremindersdiv table tr\').remove();" +
                        "\r\n                        if (data.EventReminders.length == 0) {\r\n        " +
                        "                    eventsOpen = false;\r\n                        } else $(\'" +
                        "#eventreminders\').css(\'visibility\', \'\');\r\n\r\n                        var nextDat" +
                        "eFormat;\r\n                        for (var j = 0; j < data.EventReminders.l" +
                        "ength; j++) {\r\n                            if(data.EventReminders[j].Event.IsA" +
                        "llDay) {\r\n                                nextDateFormat = \'");
            
            #line 228 "/js_client/page/master.js.cs"
            // All-day events use the long date format and all others the long date-time format.
            // The format text from GetJMoment is written into a single-quoted string and later
            // passed to moment's format.
            @__w.Write(LS.User.Current().GetJMoment(LS.Enums.DateTimeFormats.LongDateFormat, false, true, false));
            
            #line default
            #line hidden
            @__w.Write("\';\r\n                            }else {\r\n                                nextD" +
                        "ateFormat = \'");
            
            #line 230 "/js_client/page/master.js.cs"
            @__w.Write(LS.User.Current().GetJMoment(LS.Enums.DateTimeFormats.LongDateTimeFormat, false, true, false));
            
            #line default
            #line hidden
            // ReminderTypes decides how each row looks. Containing 0 gives class reminder;
            // otherwise the class is eventInfo. Unless the array holds 4 or 5, the row is a
            // clickable popup whose data-id and rel (cal|| plus the event id) carry the event id.
            // With 4 or 5, it gets class removedevent, a default cursor, a white background and no
            // link. Example: [0] gives a clickable reminder row, and [5] gives a removedevent
            // eventInfo row.
            @__w.Write("\';\r\n" +
                        "                            }\r\n" +
                        "                            var reminderOrInfo = $.inArray(0, data.EventReminders[j].ReminderTypes) != -1 ? \'reminder\' : \'eventInfo\';\r\n" +
                        "                            var event = \'<tr title=\"\' + htmlEncode(data.EventReminders[j].Event.Title).replace(/\"/g, \'&quot;\') + \'\" \';\r\n" +
                        "                            if($.inArray(5, data.EventReminders[j].ReminderTypes) == -1 && $.inArray(4, data.EventReminders[j].ReminderTypes) == -1) event += \'class=\"popup eventRow \'+reminderOrInfo+\'\" data-id=\"\' + data.EventReminders[j].Event.EventID + \'\" rel=\"cal||\' + data.EventReminders[j].Event.EventID + \'\"\';\r\n" +
                        "                            else event += \'class=\"removedevent eventRow \'+reminderOrInfo+\'\" style=\"cursor: default; background-color: #ffffff;\"\';\r\n" +
                        "                            event += \'><td valign=\"top\"><img src=\"");
            
            #line 238 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // The icon file name is images/date plus a suffix. Without 0 in ReminderTypes, the
            // suffix is _delete if 5 is present and _edit otherwise. With 0, it is _repeat for
            // repeating events and nothing otherwise. Example: [5] gives date_delete.png, and [0]
            // on a repeating event gives date_repeat.png.
            @__w.Write("images/date\';\r\n" +
                        "                            event += $.inArray(0, data.EventReminders[j].ReminderTypes) == -1 ? ($.inArray(5, data.EventReminders[j].ReminderTypes) != -1 ? \"_delete\" : \"_edit\") : (data.EventReminders[j].Event.IsRepeating ? \"_repeat\" : \"\");\r\n" +
                        "                            event += \'.png\" align=\"absbottom\" width=\"16\" height=\"16\" style=\"padding-top: 1px;\"/></td><td style=\"padding-right: 7px;white-space: nowrap;\">\';\r\n" +
                        "                            if ($.inArray(5, data.EventReminders[j].ReminderTypes) == -1 && $.inArray(4, data.EventReminders[j].ReminderTypes) == -1) event += \'<a class=\"stoppropagation\" style=\"display: inline-block; vertical-align: middle; width: 310px;\" href=\"");
            
            #line 240 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Rows without 0 in ReminderTypes show the title, start time, summary, who changed the
            // event and when. They also get a checkevent tick carrying the event id and the
            // ReminderID. The anchor opened above is closed only under the same 4/5 test, which
            // keeps the markup balanced.
            @__w.Write("Calendar/Default.aspx?reid=\' + data.EventReminders[j].Event.EventID + \'&edit=1\">\';\r\n" +
                        "                            if($.inArray(0, data.EventReminders[j].ReminderTypes) == -1) {\r\n" +
                        "                                event += \'<div style=\"display: inline-block; max-width: 307px;width: 307px;vertical-align: middle\">\';\r\n" +
                        "\r\n" +
                        "                                event += \'<div><b style=\"white-space: nowrap;text-overflow: ellipsis;max-width: 310px;overflow: hidden;display: inline-block;\">\' + htmlEncode(data.EventReminders[j].Event.Title) + \'</b></div>\';\r\n" +
                        "                                event += \'<div style=\"max-width: 307px;\">\' + (new moment(data.EventReminders[j].Event.Start).format(nextDateFormat) + (data.EventReminders[j].Event.IsAllDay ? \' (\' + htmlEncode(\'");
            
            #line 245 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("all day", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            // The summary is appended after a comma only when it is neither empty nor null.
            // All-day events add the all day text in parentheses after the formatted start.
            @__w.Write("\') + \')\' : \'\')) + (data.EventReminders[j].Event.Summary != \'\' && data.EventReminders[j].Event.Summary != null ? (\', \' + htmlEncode(data.EventReminders[j].Event.Summary)) : \'\') + \'</div>\';\r\n" +
                        "                                event += \'<div style=\"max-width: 307px;white-space: normal\"><b style=\"color: #334499; font-weight: normal;\">\';\r\n" +
                        "                                event += htmlEncode(data.EventReminders[j].ReminderTypeString) + \' \' + htmlEncode(\'");
            
            #line 249 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("by", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            @__w.Write("\') + \' \' + htmlEncode(data.EventReminders[j].User.Name) + \'.</b>&nbsp;\';\r\n" +
                        "                                event += \'<b style=\"color: #334499; font-weight: normal; font-size: 11px;\">@\' + new moment(data.EventReminders[j].ChangeDate).format(\"");
            
            #line 250 "/js_client/page/master.js.cs"
            @__w.Write(LS.User.Current().GetJMoment(LS.Enums.DateTimeFormats.LongDateTimeFormat, false, true, false));
            
            #line default
            #line hidden
            @__w.Write("\") + \'</b>\';\r\n" +
                        "                                event += \'</div>\';\r\n" +
                        "                                event += \'</div>\';\r\n" +
                        "                                if ($.inArray(5, data.EventReminders[j].ReminderTypes) == -1 && $.inArray(4, data.EventReminders[j].ReminderTypes) == -1) event += \'</a>\';\r\n" +
                        "                                event += \'<div style=\"text-align: right; width: 70px; vertical-align: middle; display: inline-block\">\';\r\n" +
                        "                                event += \'<b class=\"btn checkevent\" style=\"display:inline-block; margin-left: 10px;\" data-id=\"\' + data.EventReminders[j].Event.EventID + \'\" data-info=\"\' + data.EventReminders[j].ReminderID + \'\" title=\"");
            
            #line 264 "/js_client/page/master.js.cs"
            @__w.Write("clear");
            
            #line default
            #line hidden
            @__w.Write("\"><img alt=\"\" src=\"");
            
            #line 264 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("images/tick.png\"/></b>\';\r\n" +
                        "                                event += \'</div>\';\r\n" +
                        "\t\t                    } else\r\n" +
                        "\t\t                    {\r\n" +
                        "                                event += \'<b style=\"white-space: nowrap;text-overflow: ellipsis;max-width: 300px;overflow: hidden;display: inline-block;\">\' + htmlEncode(data.EventReminders[j].Event.Title) + \'</b>\';\r\n" +
                        "                                event += \'<div style=\"max-width: 300px;\">\' + (new moment(data.EventReminders[j].Date).format(nextDateFormat) + (data.EventReminders[j].Event.IsAllDay ? \' (\' + htmlEncode(\'");
            
            #line 270 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("all day", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            // Rows with 0 in ReminderTypes show the reminder date, and the due text turns red once
            // the event start is before now. They also get a snooze select cloned from
            // #snoozeselect plus snooze and dismiss buttons, whose rel holds the event id.
            @__w.Write("\') + \')\' : \'\')) + (data.EventReminders[j].Event.Summary != \'\' && data.EventReminders[j].Event.Summary != null ? (\', \' + htmlEncode(data.EventReminders[j].Event.Summary)) : \'\') + \'</div>\';\r\n" +
                        "                                event += \'<div style=\"max-width: 300px;\' + (new moment(data.EventReminders[j].Event.Start) < new Date() ? \'color: red;\' : \'\') + \'\">\' + data.EventReminders[j].DueString + \'</div>\';\r\n" +
                        "                                if ($.inArray(5, data.EventReminders[j].ReminderTypes) == -1 && $.inArray(4, data.EventReminders[j].ReminderTypes) == -1) event += \'</a>\';\r\n" +
                        "                                event += \'<div style=\"width: 380px;\">\';\r\n" +
                        "                                event += \'<select class=\"snoozeselect stylish\" style=\"width: 175px; float: left;\">\' + $(\'#snoozeselect\').clone().html() + \'</select>\';\r\n" +
                        "                                event += \'<div style=\"margin-left: 5px;float: left;\" href=\"#\" rel=\"\' + data.EventReminders[j].Event.EventID + \'\" class=\"snoozeevent btn\"><b style=\"font-weight: normal;\">\' + $(\'<div/>\').text(\'");
            
            #line 276 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("Snooze", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            @__w.Write("\').html() + \'</b></div>\';\r\n" +
                        "                                event += \'<div style=\"text-align: right; float: right;\">\';\r\n" +
                        "                                event += \'<div href=\"#\" rel=\"\' + data.EventReminders[j].Event.EventID + \'\" class=\"dismissevent btn\"><b style=\"font-weight: normal;\">\' + $(\'<div/>\').text(\'");
            
            #line 278 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("Dismiss", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            // When a reminder's Date is already past, the .removableoptgroup in the last appended
            // row is removed and the label of the optgroup after it is cleared. With no reminders,
            // the badge is hidden, the arrow repositioned and eventsOpen reset. A truthy
            // data.BuildingIndex shows the .buildingindex elements, and a falsy one hides them.
            @__w.Write("\').html() + \'</b></div>\';\r\n" +
                        "                                event += \'</div>\';\r\n" +
                        "                                event += \'</div>\';\r\n" +
                        "                            }\r\n" +
                        "                            \r\n" +
                        "                            event += \'</td><td><div style=\"width: 10px;\">&nbsp;</div></td></tr>\';\r\n" +
                        "                            \r\n" +
                        "\t\r\n" +
                        "\t                        $(\'#eventremindersdiv > div > table > tbody\').append(event);\r\n" +
                        "\t                        if (new moment(data.EventReminders[j].Date) < new moment()) {\r\n" +
                        "\t\t                        $(\'#eventremindersdiv table tbody tr:last-child .removableoptgroup\').next().attr(\'label\', \'\');\r\n" +
                        "\t\t                        $(\'#eventremindersdiv table tbody tr:last-child .removableoptgroup\').remove();\r\n" +
                        "\t                        }\r\n" +
                        "                        }\r\n" +
                        "                        $(\'#eventreminders span\').html(data.EventReminders.length > 0 ? data.EventReminders.length : \'\');\r\n" +
                        "\r\n" +
                        "                        if (data.EventReminders.length > 0) {\r\n" +
                        "\t                        $(\'#eventreminders\').css(\'visibility\', \'\');\r\n" +
                        "                        }\r\n" +
                        "                        else {\r\n" +
                        "                            $(\'#eventreminders span\').css(\'display\', \'none\');\r\n" +
                        "                            setPositionRightMenuItemArrow();\r\n" +
                        "                            eventsOpen = false;\r\n" +
                        "                        }\r\n" +
                        "                    }\r\n" +
                        "                    \r\n" +
                        "                    if (data.BuildingIndex) $(\'.buildingindex\').show();\r\n" +
                        "                    else $(\'.buildingindex\').hide();\r\n" +
                        "                });\r\n" +
                        "            ");
            
            #line 325 "/js_client/page/master.js.cs"
                }
            
            #line default
            #line hidden
            
            #line 326 "/js_client/page/master.js.cs"
            } else {
            
            #line default
            #line hidden
            // Non-agent users never get the panel refresh. Their heartbeat only pings
            // SessionHeartbeat.ashx and ignores the reply.
            @__w.Write("\r\n                $.get(\'");
            
            #line 327 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("helpdesk/SessionHeartbeat.ashx\'); \r\n            ");
            
            #line 328 "/js_client/page/master.js.cs"
            }
            
            #line default
            #line hidden
            // While the tab is hidden, every user's heartbeat only sends the session ping. No
            // panel is rebuilt until window.isActive is true again.
            @__w.Write("\r\n        }\r\n        else $.get(\'");
            
            #line 330 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("helpdesk/SessionHeartbeat.ashx\'); \r\n    }\r\n\r\n");
            
            #line 333 "/js_client/page/master.js.cs"
            // The interactive handlers below are written only when the modernization setting or
            // the notifications toggle is off. That is the same case in which the agent heartbeat
            // builds the panels in the browser.
            if (!LS.Utility.ApplicationProperties.IsUiModernizationEnabled() || !Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled) {
            
            #line default
            #line hidden
            // The clicked link's parent id plus div names the panel, so #notifications gives
            // #notificationsdiv. The panel's max height is the window height capped at 500, minus
            // 10; its inner div's is capped at 470, minus 40. A 400px window gives 390px and
            // 360px, and a 900px window gives 490px and 430px. Opening sets eventsOpen and clears
            // the badge span; for notifications it also posts notificationschecked.
            @__w.Write(@"
    $(document).on('click', '#scanservernotifications > a, #notifications > a, #unassignedtickets > a, #eventreminders a', function(e) {
        e.preventDefault();
        var id = '#' + $(this).parent().attr('id') + 'div';
        if($(id).css('display') == 'none') {
            eventsOpen = true;
            $(id).show();
            $(id + ' span').html('');
            $(id).css('max-height', ($(window).height() > 500 ? 500 : $(window).height()) - 10 + 'px');
            $(id).css('*height', ($(window).height() > 500 ? 500 : $(window).height()) - 10 + 'px');
            $(id + ' > div').css('max-height', ($(window).height() > 470 ? 470 : $(window).height()) - 40 + 'px');
            $(id + ' > div').css('*height', ($(window).height() > 470 ? 470 : $(window).height()) - 40 + 'px');
            if ($.browser.msie && ($.browser.version < 8)) {
                $('#notificationsdiv').css('overflow', 'hidden');
            }
            if(id == '#notificationsdiv') $.post('");
            
            #line 363 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // A click anywhere else hides each panel unless the target, its parent or its
            // grandparent belongs to that panel's menu item, or the target's parent has class
            // stoppropagation. The reminder panel also stays open for clicks on the snooze and
            // dismiss controls. Closing it resets eventsOpen, so the next heartbeat rebuilds it.
            @__w.Write(@"helpdesk/helpdeskactions.aspx?action=notificationschecked');
        }
        else {
            eventsOpen = false;
            $(this).parent().find(id).hide();
        }
    });
    $(document).on('click', function(e) {
        if ($(e.target).parent().attr('id') != 'notifications' && $(e.target).parent().parent().attr('id') != 'notifications' && !$(e.target).parent().hasClass('stoppropagation')) $('#notificationsdiv').hide();
        if ($(e.target).parent().attr('id') != 'unassignedtickets' && $(e.target).parent().parent().attr('id') != 'unassignedtickets' && !$(e.target).parent().hasClass('stoppropagation')) $('#unassignedticketsdiv').hide();
        if ($(e.target).parent().attr('id') != 'eventreminders' && $(e.target).parent().parent().attr('id') != 'eventreminders' && !$(e.target).hasClass('snoozeevent') && !$(e.target).hasClass('dismissevent') && !$(e.target).hasClass('snoozeselect') && !$(e.target).parent().hasClass('snoozeselect') && !$(e.target).parent().parent().hasClass('snoozeselect') && !$(e.target).parent().hasClass('snoozeevent') && !$(e.target).parent().hasClass('dismissevent')) {
            $('#eventremindersdiv').hide(); 
            eventsOpen = false;
        } 
    });
    
    $(document).on('mouseover', '.notificationcheck', function(e) {
        $(this).css({ '-ms-transform': 'scale(1.1,1.1)', '-webkit-transform': 'scale(1.1,1.1)', 'transform': 'scale(1.1,1.1)' });
    });
    $(document).on('mouseout', '.notificationcheck', function(e) {
        $(this).css({ '-ms-transform': 'scale(1,1)', '-webkit-transform': 'scale(1,1)', 'transform': 'scale(1,1)' });
    });

    $(document).on('click', '#notificationsdiv table tr td:nth-child(1)', function(e) {
            e.stopPropagation();
    });

    $(document).on('click', '.notificationcheck', function(e) {
        e.stopPropagation();
        e.preventDefault();
        var element = $(this);
        var id = '';
        element.parent().parent().find('.notificationhistoryid').each(function() {
            if (id != '') id += ',';
            id += $(this).html();
        });
        element.parent().parent().remove();
        $('#hvr').remove();
        $('#load').hide();              //remove hover info
        
        $.post('");
            
            #line 442 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // The tick's grandparent is the row, so its .notificationhistoryid texts are joined
            // with commas; ids 41 and 57 give 41,57. The row is removed before the post is sent.
            // The reply is parsed as JSON, and AddedRows[0] supplies the new count. A count of
            // zero or less hides the badge and the panel. If the reply has Error set, nothing is
            // updated, but the row stays removed.
            @__w.Write(@"helpdesk/HelpdeskActions2.aspx?action=checknotification', { id: id }, function(data) {
            data = JSON.parse(data);
            if (!data.Error) {
                var notificationCount  = data.AddedRows[0];
                $('#notifications span').html(notificationCount > 0 ? notificationCount : '');
                if(notificationCount <= 0) {
                    $('#notifications span').hide();
                    $('#notificationsdiv').hide();
                }

                $('#notifications > a img').attr('src', '");
            
            #line 454 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Snooze reads the minutes from the select just before the button and the event id
            // from rel. Every row holding that id is removed at once, and the post goes out
            // without waiting for a reply. setEventsAmount then recounts the remaining rows.
            @__w.Write("images/notification.png\');\r\n                $(\'#notificationsdiv\').prev().find(" +
                        "\'span\').html(notificationCount);\r\n            }\r\n        });\r\n    });\r\n   " +
                        " \r\n    $(document).on(\'click\', \'.snoozeevent\', function(e) {\r\n        e.preven" +
                        "tDefault();\r\n        e.stopPropagation();\r\n        var id = $(this).attr(\'re" +
                        "l\');\r\n        var min = $(this).prev().val();\r\n        $(\'.snoozeevent[rel=\"" +
                        "\' + id + \'\"]\').closest(\'tr\').remove();\r\n        $(\'#load\').hide();              " +
                        "//remove hover info\r\n        $.post(\'");
            
            #line 475 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Dismiss works like snooze without the minutes and posts to HelpdeskActions.aspx. The
            // row is removed whatever the post's outcome.
            @__w.Write("helpdesk/HelpdeskActions2.aspx?action=snoozeevent\', {eid:id, min:min});\r\n        se" +
                        "tEventsAmount();\r\n        return false;\r\n    });\r\n    $(document).on(\'click" +
                        "\', \'.dismissevent\', function(e) {\r\n        e.preventDefault();\r\n        e.stopP" +
                        "ropagation();\r\n        var id = $(this).attr(\'rel\');\r\n        $(\'.dismisseven" +
                        "t[rel=\"\' + id + \'\"]\').closest(\'tr\').remove();\r\n        $(\'#load\').hide();           " +
                        "   //remove hover info\r\n        $.post(\'");
            
            #line 485 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // setEventsAmount derives the badge from the rows left in the panel; at zero it hides
            // the badge and the panel and realigns the arrow. setPositionRightMenuItemArrow places
            // each panel's arrow at userwidth plus a fixed amount, minus a number chosen on the
            // server from the modernization setting.
            @__w.Write("helpdesk/HelpdeskActions.aspx?action=dismissevent\', {eid:id});\r\n        setEvent" +
                        "sAmount();\r\n        return false;\r\n    });\r\n    $(document).on(\'click\', \'#" +
                        "eventremindersdiv select\', function(e) {\r\n        e.preventDefault();\r\n      " +
                        "  e.stopPropagation();\r\n    });\r\n\r\n    function setEventsAmount() {\r\n        " +
                        "$(\'#eventreminders span\').html($(\'#eventremindersdiv table tr\').length > 0 ? $(\'" +
                        "#eventremindersdiv table tr\').length : \'\');\r\n        if($(\'#eventremindersdiv" +
                        " table tr\').length > 0) $(\'#eventreminders\').css(\'visibility\', \'\');\r\n        els" +
                        "e {\r\n            $(\'#eventreminders span\').css(\'display\', \'none\');\r\n          " +
                        "  setPositionRightMenuItemArrow();\r\n            $(\'#eventremindersdiv\').hide(" +
                        ");\r\n        }\r\n    }\r\n\r\n    function setPositionRightMenuItemArrow() {\r\n       " +
                        " var userwidth = $(\'#userdetails\').prev().width();\r\n        $(\'#eventremindersd" +
                        "iv .rightmenuitemarrow\').css({\'right\': userwidth + 104 - parseInt(\'");
            
            #line 500 "/js_client/page/master.js.cs"
            // With modernization on, the reminder arrow sits at userwidth + 104 - 5, so a
            // userwidth of 100 gives 199px; with it off, the same width gives 204px. The number is
            // written as text, and parseInt reads it back in the browser.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 5 : 0));
            
            #line default
            #line hidden
            @__w.Write("\') + \'px\'});\r\n        $(\'#notificationsdiv .rightmenuitemarrow\').css({\'right\': u" +
                        "serwidth + 163 - parseInt(\'");
            
            #line 501 "/js_client/page/master.js.cs"
            // Same pattern for the other panels: 163 minus 20 or 0 for notifications, and 234
            // minus 25 or 0 for unassigned tickets.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 20 : 0));
            
            #line default
            #line hidden
            @__w.Write("\') + \'px\'});\r\n        $(\'#unassignedticketsdiv .rightmenuitemarrow\').css({\'r" +
                        "ight\' : userwidth + 234 - parseInt(\'");
            
            #line 502 "/js_client/page/master.js.cs"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 25 : 0));
            
            #line default
            #line hidden
            // Clear all collects history ids from every notification row except
            // #noNotificationsRow. A row without a history div contributes an empty string to the
            // list.
            @__w.Write("\') + \'px\'});\r\n    }\r\n\r\n    $(document).on(\'click\', \'#clearallnotifications\'" +
                        ", function(e) {\r\n        e.preventDefault();\r\n        var ids = new Array()" +
                        ";       \r\n        $(\"#notificationsdiv table tr:not(#noNotificationsRow)\").e" +
                        "ach(function(){ids.push($(this).find(\".notificationhistoryid\").text());});\r\n   " +
                        "     $.post(\'");
            
            #line 508 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // After the post succeeds, the rows are removed and the badge is lowered by the number
            // of ids. A badge of 5 with 3 ids shows 2, while 5 with 5 calls disableNotifications.
            // heartbeat then runs to refresh the panels from the server.
            @__w.Write("helpdesk/HelpdeskActions2.aspx?action=clearallnotifications\', {ids: ids.join()}" +
                        ", function(){\r\n            $(\'#notificationsdiv tr:not(#noNotificationsRow)\'" +
                        ").remove();\r\n            var count = parseInt($(\'#notifications span\').text(" +
                        "));\r\n            if(count - ids.length <= 0){\r\n                disableNotific" +
                        "ations();\r\n            }else{\r\n                $(\'#notifications span\').tex" +
                        "t(count - ids.length);\r\n            }\r\n            heartbeat();\r\n        });" +
                        "\r\n    });\r\n\r\n    function disableNotifications() {\r\n        $(\'#notification" +
                        "s span\').hide();\r\n        ");
            
            #line 521 "/js_client/page/master.js.cs"
            if (LS.Utility.ApplicationProperties.IsUiModernizationEnabled() && Ralvorix.FeatureToggles.FeatureTogglesProvider.IsUiNotificationsEnabled) {
            
            #line default
            #line hidden
            @__w.Write("\r\n            $(\'#noNotificationsRow\').show();\r\n        ");
            
            #line 523 "/js_client/page/master.js.cs"
            } else {
            
            #line default
            #line hidden
            // Adds a placeholder row holding the LS.Tr.Do text inside a div.
            // notificationsListDisplay then realigns the arrows.
            @__w.Write("\r\n            $(\'#notificationsdiv table tbody\').append(\'<tr><td style=\"paddi" +
                        "ng-left:5px\"><div>");
            
            #line 524 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("No notifications", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            @__w.Write(".</div><\\/td><\\/tr>\');\r\n        ");
            
            #line 525 "/js_client/page/master.js.cs"
            }
            
            #line default
            #line hidden
            // notificationsListDisplay aligns each menu panel's arrow under its item: right equals
            // the window width minus the panel's left offset, minus 17 (or 22 with modernization
            // off). A 1200px window and an offset of 1000 give 183px. The inner panel is pinned at
            // right 60px or 130px.
            @__w.Write("\r\n        notificationsListDisplay();\r\n    }\r\n\r\n    function notificationsList" +
                        "Display() {\r\n        $(\'#menunotifications > div\').each(function() {\r\n       " +
                        "     $(this).find(\'.rightmenuitemarrow\').css({\'right\' : (parseInt($(window).wid" +
                        "th()) - parseInt($(this).offset().left)) - parseInt(\'");
            
            #line 530 "/js_client/page/master.js.cs"
            // The number is written with a trailing space inside the quotes; parseInt stops at the
            // space and reads just the number.
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 17 : 22));
            
            #line default
            #line hidden
            @__w.Write(" \') + \'px\'});\r\n            $(this).find(\'> div\').css({\'right\' : \'");
            
            #line 531 "/js_client/page/master.js.cs"
            @__w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 60 : 130));
            
            #line default
            #line hidden
            // Checking an event posts the event id together with the reminder id from data-info.
            // Without waiting for the reply, it removes every eventRow holding that event's tick
            // and recounts the badge.
            @__w.Write("px\'});\r\n        });\r\n    }\r\n    \r\n    $(document).on(\'click\', \'.checkevent\'," +
                        " function(e) {\r\n        e.preventDefault();\r\n        e.stopPropagation();\r\n        " +
                        "var id = $(this).attr(\'data-id\');\r\n        var info = $(this).attr(\'data-inf" +
                        "o\'); \r\n        $.post(\'");
            
            #line 538 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("helpdesk/HelpdeskActions2.aspx?action=checkevent\', {eid:id, iid:info});\r\n        " +
                        "$(\'.checkevent[data-id=\"\' + id + \'\"]\').parents(\".eventRow\").remove();\r\n       " +
                        " $(\'#hvr\').remove();\r\n        $(\'#load\').hide();              //remove hover" +
                        " info\r\n        setEventsAmount();\r\n    });\r\n");
            
            #line 543 "/js_client/page/master.js.cs"
            }
            
            #line default
            #line hidden
            // Cancelling dragstart stops buttons, next/prev buttons and images without the
            // draggable classes from being dragged. #gototicket opens StandardDialog against
            // jumptoticket. The reply's Emsg is a ticket id on success, used to navigate, and an
            // error message otherwise.
            @__w.Write("\r\n\r\n$(document).on(\'dragstart\', \'.btn, img:not(.ui-draggable):not(.draggable), ." +
                    "nextbtn, .prevbtn\', function() {\r\n        return false;\r\n    });\r\n    \r\n$(docu" +
                    "ment).on(\'click\', \'#gototicket\', function(e) {\r\n    e.preventDefault();\r\n    Stand" +
                    "ardDialog(\'");
            
            #line 550 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            @__w.Write("helpdesk/HelpdeskActions.aspx?action=jumptoticket\', \'");
            
            #line 550 "/js_client/page/master.js.cs"
            @__w.Write(LS.Tr.Do("Go to ticket nr", LS.Tr.TranslationEncoding.JavaScript));
            
            #line default
            #line hidden
            @__w.Write("\', function (data) {\r\n        var dat = JSON.parse(data);\r\n        if (!dat.Erro" +
                    "r) {\r\n            window.location = \'");
            
            #line 552 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // On error, the message is appended to an existing .verror in the dialog's button
            // pane; if there is none, a new .verror is prepended there.
            @__w.Write("helpdesk/ticket.aspx?tid=\' + dat.Emsg;\r\n        }  \r\n        else {\r\n            $(\'.v" +
                    "error\').html(\'\');\r\n            if ($(\'#DialogLoader\').parent().find(\'.ui-dialog-but" +
                    "tonpane .verror\').length > 0) $(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpan" +
                    "e .verror\').html($(\'#DialogLoader\').parent().find(\'.ui-dialog-buttonpane .verror\').html(" +
                    ") + \'<span class=\"rred\">\' + dat.Emsg + \'</span>\');\r\n            else $(\'#DialogLo" +
                    "ader\').parent().find(\'.ui-dialog-buttonpane\').prepend(\'<div class=\"verror\" data-cy=" +
                    "\"errormessage\"  style=\"float: left;\"><span class=\"rred\">\' + dat.Emsg + \'</span><br></" +
                    "div>\');\r\n            return false;\r\n        }\r\n    });\r\n});\r\n\r\n$(document).on(" +
                    "\'click\', \'#inactiveagenterror a.btn\', function(e) {\r\n    e.preventDefault();\r\n    " +
                    "$.post(\'");
            
            #line 565 "/js_client/page/master.js.cs"
            @__w.Write(LS.General.PathPrefix());
            
            #line default
            #line hidden
            // Clicking the button in #inactiveagenterror posts once and removes the button's
            // parent immediately, without waiting for the reply.
            @__w.Write("helpdesk/HelpdeskActions2.aspx?action=inactiveagenterror\');\r\n    $(this).parent(" +
                    ").remove();\r\n});\r\n");
        }
        #pragma warning restore 1998
        
        /// <summary>
        /// Runs as the page initializes. It applies the response settings and the render delegate,
        /// attaches the cached dependency list, and calls Request.ValidateInput so that request
        /// collections are validated when code reads them.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.js_client_master_js_aspx.@__fileDependencies);
            this.Request.ValidateInput();
        }
        
        /// <summary>
        /// Returns a fixed hash that identifies this page type to the page framework.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -1720408801;
        }
        
        /// <summary>
        /// Hands the request to the base Page pipeline, which runs FrameworkInitialize and then
        /// writes the script through the render delegate.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
