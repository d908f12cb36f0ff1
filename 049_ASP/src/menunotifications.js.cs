/*
 * Serves a JavaScript resource as text/javascript in UTF-8. The script wires jQuery click handlers
 * for the header menus: notifications, scan-server notifications, unassigned tickets, event
 * reminders and license warnings. The constructor stores the page's file dependency once in static
 * fields, and FrameworkInitialize attaches it to each request. __Render__control1 writes the
 * script text. It splices in LS.General.PathPrefix() before each helpdesk action URL and chooses
 * pixel offsets from the UI modernization flag.
 */
namespace ASP {
    using System;
    using System.Diagnostics;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    
    /// <summary>
    /// Implementing IReadOnlySessionState gives the request read access to session state without
    /// taking the session write lock.
    /// </summary>
    public class js_menunotifications_js_aspx : System.Web.UI.Page, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// Set to true after the first instance computes the dependency list. Later constructions
        /// skip that work and reuse __fileDependencies.
        /// </summary>
        private static bool __initialized;
        
        /// <summary>
        /// The wrapped dependency object is shared by every instance and passed to
        /// AddWrappedFileDependencies in FrameworkInitialize.
        /// </summary>
        private static object __fileDependencies;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public js_menunotifications_js_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/js/MenuNotifications.js.aspx";
            // Only the first construction builds the one-element dependency array for the page's
            // own virtual path.
            if ((ASP.js_menunotifications_js_aspx.__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/js/MenuNotifications.js.aspx";
                ASP.js_menunotifications_js_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                ASP.js_menunotifications_js_aspx.__initialized = true;
            }
        }
        
        /// <summary>
        /// The cast throws InvalidCastException if the context's profile is not a DefaultProfile.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        /// Returning false stops the page from wiring handlers such as Page_Load by method name.
        /// </summary>
        protected override bool SupportAutoEvents {
            get {
                return false;
            }
        }
        
        protected global_asax ApplicationInstance {
            get {
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(System.Web.UI.Control __ctrl) {
            // Runs from FrameworkInitialize before rendering. View state and event validation are
            // turned off because the output is script, not a form, and the render delegate
            // replaces child-control rendering.
            this.ContentType = "text/javascript";
            this.ResponseEncoding = "utf-8";
            this.EnableViewState = false;
            this.EnableEventValidation = false;
            this.InitializeCulture();
            __ctrl.SetRenderMethodDelegate(new System.Web.UI.RenderMethod(this.__Render__control1));
        }

        private void __Render__control1(System.Web.UI.HtmlTextWriter __w, System.Web.UI.Control parameterContainer) {
            // Expires is in minutes, so 10080 lets clients cache the script for seven days.
            this.Response.Expires = 10080;
            // A menu anchor click toggles the panel whose id is the parent id plus "div". Opening
            // caps the outer panel at min(window height, 500) minus 10 and the inner div at
            // min(window height, 470) minus 40. For an 800px window that gives 490px and 430px;
            // for a 300px window it gives 290px and 260px. Opening the notifications panel also
            // posts notificationschecked.
            __w.Write("\r\n\r\n$(document).on(\'click\', \'#notifications > a, #scanservernotifications > a, #u" +
                    "nassignedtickets > a, #eventreminders > a, #licensewarnings > a\', function(e) {" +
                    "\r\n    e.preventDefault();\r\n    var id = \'#\' + $(this).parent().attr(\'id\') + \'di" +
                    "v\';\r\n    if($(id).css(\'display\') == \'none\') {\r\n        eventsOpen = true;\r\n     " +
                    "   $(id).show();\r\n        $(id).css(\'max-height\', ($(window).height() > 500 ? 5" +
                    "00 : $(window).height()) - 10 + \'px\');\r\n        $(id).css(\'*height\', ($(window)" +
                    ".height() > 500 ? 500 : $(window).height()) - 10 + \'px\');\r\n        $(id + \' > div" +
                    "\').css(\'max-height\', ($(window).height() > 470 ? 470 : $(window).height()) - 40" +
                    " + \'px\');\r\n        $(id + \' > div\').css(\'*height\', ($(window).height() > 470 ? " +
                    "470 : $(window).height()) - 40 + \'px\');\r\n        if ($.browser.msie && ($.brows" +
                    "er.version < 8)) {\r\n            $(\'#notificationsdiv\').css(\'overflow\', \'hidden\'" +
                    ");\r\n        }\r\n        if(id == \'#notificationsdiv\') $.post(\'");
            // The prefix is written unencoded, directly before the relative helpdesk path inside
            // the quoted URL.
            __w.Write(LS.General.PathPrefix());
            // A click anywhere hides each panel unless the target lies inside that panel's
            // container or inside a .stoppropagation element. In the .notificationcheck handler,
            // the ids are the concatenated HTML of every .notificationhistoryid under the row's
            // grandparent, and the row is removed before the post is sent.
            __w.Write("helpdesk/helpdeskactions.aspx?action=notificationschecked\');\r\n    }\r\n    else {\r" +
                    "\n        eventsOpen = false;\r\n        $(this).parent().find(id).hide();\r\n   " +
                    " }\r\n});\r\n    \r\n$(document).on(\'click\', function(e) {\r\n    if ($(e.target).pare" +
                    "nts(\"#notifications\").length == 0 && $(e.target).parents(\".stoppropagation\").le" +
                    "ngth == 0) $(\'#notificationsdiv\').hide();\r\n    if ($(e.target).parents(\"#unassig" +
                    "nedtickets\").length == 0 && $(e.target).parents(\".stoppropagation\").length == 0" +
                    ") $(\'#unassignedticketsdiv\').hide();\r\n    if ($(e.target).parents(\"#eventremind" +
                    "ers\").length == 0 && $(e.target).parents(\".stoppropagation\").length == 0) {\r\n  " +
                    "      eventsOpen = false;\r\n        $(\'#eventremindersdiv\').hide();\r\n    }" +
                    "\r\n    if ($(e.target).parents(\"#scanservernotifications\").length == 0 && $(e.t" +
                    "arget).parents(\".stoppropagation\").length == 0) $(\'#scanservernotificationsdiv" +
                    "\').hide();\r\n    if ($(e.target).parents(\"#licensewarnings\").length == 0 && $(e" +
                    ".target).parents(\".stoppropagation\").length == 0) $(\'#licensewarnings > div\').h" +
                    "ide();\r\n});\r\n\r\n$(document).on(\'click\', \'#notificationsdiv table tr td:nth-chi" +
                    "ld(1)\', function(e) {\r\n    e.stopPropagation();\r\n});\r\n\r\n$(document).on(\'click\'" +
                    ", \'.notificationcheck\', function(e) {\r\n    e.preventDefault();\r\n    e.stopPropa" +
                    "gation();\r\n    var element = $(this);\r\n    var id = \'\';\r\n    element.parent()." +
                    "parent().find(\'.notificationhistoryid\').each(function() {\r\n        id += $(this" +
                    ").html();\r\n    });\r\n    element.parent().parent().remove();\r\n    $(\'#hvr\').remo" +
                    "ve();\r\n    $(\'#load\').hide();          //remove hover info\r\n        \r\n    $." +
                    "post(\'");
            __w.Write(LS.General.PathPrefix());
            // The reply is parsed as JSON, and AddedRows[0] is taken as the remaining count. A
            // count of zero or less clears the badge and calls disableNotifications. The snooze
            // handler sends the selected minutes and removes every row whose link shares the same
            // rel value.
            __w.Write("helpdesk/HelpdeskActions2.aspx?action=checknotification\', { id: id }, function(da" +
                    "ta) {\r\n        data = JSON.parse(data);\r\n        if (!data.Error) {\r\n            v" +
                    "ar notificationCount  = data.AddedRows[0];\r\n            $(\'#notifications span\')." +
                    "html(notificationCount > 0 ? notificationCount : \'\');\r\n            if(notificat" +
                    "ionCount <= 0){\r\n                disableNotifications();\r\n            }\r\n        " +
                    "    $(\'#notificationsdiv\').prev().find(\'span\').html(notificationCount);\r\n        " +
                    "}\r\n\r\n    });\r\n});\r\n\r\n$(document).on(\'click\', \'.snoozeevent\', function(e) {\r\n" +
                    "    e.preventDefault();\r\n    e.stopPropagation();\r\n    var id = $(this).attr(\'rel" +
                    "\');\r\n    var min = $(this).parent().find(\'.snoozeselect\').val();\r\n    $(\'.snoozee" +
                    "vent[rel=\"\' + id + \'\"]\').closest(\'tr\').remove();\r\n    $(\'#load\').hide();\r\n    s" +
                    "etEventsAmount();\r\n    $.post(\'");
            __w.Write(LS.General.PathPrefix());
            // Dismissing removes the matching rows, posts the event id to HelpdeskActions.aspx,
            // and then recounts with setEventsAmount.
            __w.Write("helpdesk/HelpdeskActions2.aspx?action=snoozeevent\', {eid:id, min:min});\r\n    retur" +
                    "n false;\r\n});\r\n\r\n$(document).on(\'click\', \'.dismissevent\', function(e) {\r\n    e.pr" +
                    "eventDefault();\r\n    e.stopPropagation();\r\n    var id = $(this).attr(\'rel\');\r\n  " +
                    "  $(\'.dismissevent[rel=\"\' + id + \'\"]\').closest(\'tr\').remove();\r\n    $(\'#load\').hi" +
                    "de();\r\n    $.post(\'");
            __w.Write(LS.General.PathPrefix());
            // setEventsAmount shows the row count in the badge, or an empty badge when there are
            // no rows. The visibility test counts only rows other than #noEventsRow. When none
            // remain, it hides the badge and panel, shows the placeholder row and repositions the
            // menu arrows.
            __w.Write("helpdesk/HelpdeskActions.aspx?action=dismissevent\', {eid:id});\r\n    setEventsAmou" +
                    "nt();\r\n    return false;\r\n});\r\n\r\n$(document).on(\'click\', \'#eventremindersdiv s" +
                    "elect\', function(e) {\r\n    e.stopPropagation();\r\n    e.preventDefault();\r\n});\r\n\r\n" +
                    "function setEventsAmount() {\r\n    $(\'#eventreminders span\').html($(\'#eventremind" +
                    "ersdiv > div > table > tbody > tr\').length > 0 ? $(\'#eventremindersdiv > div > t" +
                    "able > tbody > tr\').length : \'\');\r\n    if($(\'#eventremindersdiv > div > table > " +
                    "tbody > tr:not(#noEventsRow)\').length > 0) $(\'#eventreminders\').css(\'visibility" +
                    "\', \'\');\r\n    else {\r\n        $(\'#eventreminders span\').css(\'display\', \'none\');" +
                    "\r\n        $(\'#noEventsRow\').show();\r\n        $(\'#eventremindersdiv\').hide();\r\n  " +
                    "      notificationsListDisplay();\r\n    }\r\n}\r\n\r\nfunction notificationsListDispl" +
                    "ay() {\r\n    $(\'#menunotifications > div\').each(function() {\r\n        $(this).fin" +
                    "d(\'.rightmenuitemarrow\').css({\'right\' : (parseInt($(window).width()) - parseInt(" +
                    "$(this).offset().left)) - parseInt(\'");
            // The value is 17 with UI modernization enabled and 22 otherwise, and HtmlEncode of an
            // integer yields plain digits. The arrow's right offset is window width minus the
            // item's left offset minus this value. For example, with a 1200px window and an item
            // at 1000px, the result is 1200 - 1000 - 17 = 183px. parseInt ignores the trailing
            // space inside the quotes.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 17 : 22));
            __w.Write(" \') + \'px\'});\r\n        $(this).find(\'> div\').css({\'right\' : \'");
            // The dropdown div is placed 60px from the right with modernization enabled, or 130px
            // otherwise.
            __w.Write(System.Web.HttpUtility.HtmlEncode(LS.Utility.ApplicationProperties.IsUiModernizationEnabled() ? 60 : 130));
            // Clear-all collects the history id of each row except #noNotificationsRow and sends
            // them as one comma-joined string. Only in the success callback does it remove the
            // rows and subtract the number sent from the badge: a badge of 5 with 3 ids becomes 2,
            // and a badge of 3 with 3 ids disables notifications. It then calls heartbeat().
            __w.Write("px\'});\r\n    });\r\n}\r\n     \r\n$(document).on(\'click\', \'#clearallnotifications\', fun" +
                    "ction(e) {\r\n    e.preventDefault();\r\n    var ids = new Array();       \r\n    $(\"#not" +
                    "ificationsdiv table tr:not(#noNotificationsRow)\").each(function(){ids.push($(thi" +
                    "s).find(\".notificationhistoryid\").text());});\r\n    $.post(\'");
            __w.Write(LS.General.PathPrefix());
            __w.Write("helpdesk/HelpdeskActions2.aspx?action=clearallnotifications\', {ids: ids.join()}," +
                    " function(){\r\n            $(\'#notificationsdiv tr:not(#noNotificationsRow)\').rem" +
                    "ove();\r\n            var count = parseInt($(\'#notifications span\').text());\r\n   " +
                    "         if(count - ids.length <= 0){\r\n                disableNotifications();\r\n" +
                    "            }else{\r\n                $(\'#notifications span\').text(count - ids.le" +
                    "ngth);\r\n            }\r\n            heartbeat();                            \r\n    " +
                    "});\r\n});\r\n\r\nfunction disableNotifications() {\r\n    $(\'#notifications span\').hid" +
                    "e();\r\n    $(\'#noNotificationsRow\').show();\r\n    notificationsListDisplay();\r\n    $(" +
                    "\'#notificationsdiv\').hide();\r\n    $(\'#clearallnotifications\').hide();\r\n}\r\n     \r" +
                    "\n$(document).on(\'click\', \'.checkevent\', function(e) {\r\n    e.preventDefault();\r\n  " +
                    "  e.stopPropagation();\r\n    var id = $(this).attr(\'data-id\');\r\n    var info = $(th" +
                    "is).attr(\'data-info\'); \r\n    $.post(\'");
            // Sends the row's data-id and data-info values, removes the enclosing .eventRow, and
            // recounts the reminders.
            __w.Write(LS.General.PathPrefix());
            __w.Write("helpdesk/HelpdeskActions2.aspx?action=checkevent\', {eid:id, iid:info});\r\n    $(\'.c" +
                    "heckevent[data-id=\"\' + id + \'\"]\').parents(\".eventRow\").remove();\r\n    $(\'#hvr\').re" +
                    "move();\r\n    $(\'#load\').hide();\r\n    setEventsAmount();\r\n});\r\n");
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            // The base class must initialize first. The control tree then sets response settings
            // and the render delegate, and the stored file dependencies are added afterwards.
            // ValidateInput marks the request collections for validation when they are read.
            base.FrameworkInitialize();
            this.__BuildControlTree(this);
            this.AddWrappedFileDependencies(ASP.js_menunotifications_js_aspx.__fileDependencies);
            this.Request.ValidateInput();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            // Returns a fixed value identifying this page type.
            return -991234705;
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            // Request handling is left entirely to Page, which runs the lifecycle and calls the
            // render delegate.
            base.ProcessRequest(context);
        }
    }
}
