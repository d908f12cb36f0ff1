/*
 * Serves a JavaScript file, built fresh on each request, that runs the first-run setup wizard in
 * the browser. FrameworkInitialize sets the response type and registers RenderScript as the page's
 * render delegate, so the response body is whatever RenderScript writes. RenderScript reads a
 * feature toggle, a path prefix and the wizard's page item numbers. It then writes the script in
 * consecutive chunks, splicing those values into URLs and switch case labels, with two chunks
 * chosen by the toggle. The emitted script picks a classic or a cloud-first flow from
 * window.classic and moves through the wizard by shifting the is-active class along the
 * #firstrunPages items.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Ralvorix.FeatureToggles;

namespace ASP
{
    /// <summary>
    /// Runs as a Page but emits only script; IReadOnlySessionState gives it read-only access to
    /// session state.
    /// </summary>
    public class js_firstrun_js_aspx : System.Web.UI.Page, IReadOnlySessionState, IRequiresSessionState, IHttpHandler
    {
        /// <summary>
        /// Used twice in the actions URL, as folder and as file-name stem: with prefix "/",
        /// CloudSiteActionsUrl yields
        /// "/configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx".
        /// </summary>
        private const string CloudSitePageName = "LinkWithCloudSite";
        /// <summary>
        /// HTML-encoded into the "Linked to ..." banner that saveCloudConfig inserts as
        /// #linkedToSite. The script treats the presence of that element as the sign that linking
        /// is done, and then skips reloading the cloud login and prerequisites panels.
        /// </summary>
        private const string CloudSiteLabel = "Cloud site";

        /// <summary>
        /// Casts the context's profile on every access; a profile of another type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile
        {
            get {
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }

        /// <summary>
        /// Returning false stops ASP.NET from wiring Page_Load-style handlers by name, so only the
        /// render delegate set in FrameworkInitialize produces output.
        /// </summary>
        protected override bool SupportAutoEvents
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Casts the running HttpApplication to global_asax; an application object of another type
        /// makes the cast throw.
        /// </summary>
        protected global_asax ApplicationInstance
        {
            get
            {
                return (global_asax)this.Context.ApplicationInstance;
            }
        }

        /// <summary>
        /// Runs before any rendering, so the content type, encoding and render delegate are in
        /// place when output starts.
        /// </summary>
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Served as script so the browser executes the response when it is loaded as a script
            // resource.
            ContentType = "text/javascript";
            ResponseEncoding = "utf-8";
            // The output contains no server form, so view state and event validation have nothing
            // to track.
            EnableViewState = false;
            EnableEventValidation = false;
            InitializeCulture();
            // RenderScript replaces normal child rendering and receives the writer for the
            // response body.
            SetRenderMethodDelegate(RenderScript);
            // Turns on request validation, so later reads of form, query string or cookie values
            // that look like markup throw HttpRequestValidationException.
            Request.ValidateInput();
        }

        /// <summary>
        /// HTML-encodes a value before it is spliced into the script; characters such as &lt;,
        /// &gt;, &amp; and double quotes become entities instead of appearing raw inside the
        /// surrounding JavaScript literal.
        /// </summary>
        private static string Encode(object value)
        {
            return HttpUtility.HtmlEncode(value);
        }

        /// <summary>
        /// Builds the address of the cloud-site actions page that the script loads and posts to.
        /// Prefix is concatenated unencoded and needs a trailing slash, since "configuration/" is
        /// appended directly.
        /// </summary>
        private static string CloudSiteActionsUrl(string prefix)
        {
            return prefix + "configuration/" + Encode(CloudSitePageName) + "/" + Encode(CloudSitePageName) + "Actions.aspx";
        }

        /// <summary>
        /// Writes the script as consecutive chunks: three fixed ones, plus one toggle-dependent
        /// chunk before the second and another before the third. The chunks break mid-statement, so
        /// each conditional chunk has to stay syntactically complete together with its neighbours.
        /// </summary>
        private void RenderScript(HtmlTextWriter writer, Control container)
        {
            Response.CacheControl = "no-cache";
            Response.AddHeader("Pragma", "no-cache");
            Response.Expires = -1;

            // Read once per request. When on, the script prechecks
            // #cbIsExtendedDisplayScanningEnabled on load and leaves that checkbox enabled when IP
            // scanning is switched off.
            bool displaysEnabled = FeatureTogglesProvider.IsProductivityDisplaysEnabled;
            // Prepended to every server address the script uses, including the session heartbeat,
            // scan status, save and cloud-link endpoints. It is written unencoded into both
            // single- and double-quoted JavaScript literals.
            string prefix = LS.General.PathPrefix();
            // Built once and reused three times in the script: loading the prerequisites check and
            // the cloud configuration form with firstrun=1, and posting savecloudconfig with the
            // server name, display name, description and selected sites.
            string cloudActions = CloudSiteActionsUrl(prefix);

            // Each item number is encoded once and written into quoted case labels, because the
            // script compares it with the string value of a page's data-menuitem attribute. A
            // JavaScript switch uses strict equality, so an unquoted number would never match.
            string unlock = Encode(LS.Models.FirstRunPages.Unlock.ItemNumber);
            // On the unlock and configure-login pages, Next does not advance directly; it clicks
            // the submit button of the email-capture or admin-credential dialog instead.
            string configureLogin = Encode(LS.Models.FirstRunPages.ConfigureLogin.ItemNumber);
            // On the configure-scanning page, Next advances only when validateIpRanges passes. In
            // the cloud-first flow, if that page carries progress__last, Next saves the wizard
            // instead of moving on.
            string configureScanning = Encode(LS.Models.FirstRunPages.ConfigureScanning.ItemNumber);
            // In the cloud-first flow, Next on the cloud-login page advances if #linkedToSite
            // exists. Otherwise it calls saveCloudConfig, which advances or saves only after the
            // server reply carries no error.
            string cloudLogin = Encode(LS.Models.FirstRunPages.CloudLogin.ItemNumber);
            // Arriving at the prerequisites or cloud-login page while unlinked reloads that panel
            // and disables Next with isok='0'. This step runs after setFirstrunPage because that
            // call re-enables Next. When showCloudLogin is '0', Next here tries linking by token;
            // a failed attempt reloads the page list with showcloudlogin=1 and advances after 100
            // ms.
            string cloudPrerequisites = Encode(LS.Models.FirstRunPages.CloudPrerequisites.ItemNumber);
            // Welcome, unlock and scan are handled only by the classic page switch, while
            // configure-login and configure-scanning are handled by both switches.
            string welcome = Encode(LS.Models.FirstRunPages.Welcome.ItemNumber);
            // Reaching the scan page replaces Previous and Next with a hidden Finish link to
            // Assets.aspx and calls saveFirstrun, which posts the serialized #firstrunform.
            // Success, a non-success status and a failed request all end in firstrunSaveEnded; in
            // the classic flow that shows Finish and polls scan status every second.
            string scan = Encode(LS.Models.FirstRunPages.Scan.ItemNumber);
            string cloudWelcome = Encode(LS.Models.FirstRunPages.CloudWelcome.ItemNumber);
            // The goToCloud page swaps Next for a Finish link and calls firstrunScanRefresh(true)
            // every second. Each reply decrements the number in #closingFirstrun and redirects
            // once it reads 1. Starting at 3, two replies write 2 and then 1, and the third calls
            // GoToCloud, which navigates only if the getcloudlink reply has no error.
            string goToCloud = Encode(LS.Models.FirstRunPages.GoToCloud.ItemNumber);

            // Opens the script: marks the page as a first run, starts a session heartbeat every 50
            // seconds once the DOM is ready, and prechecks IP scanning. The ready handler
            // continues in the following chunks.
            writer.Write(@"

var isFirstRun = true;

$(document).ready(function () {

    setInterval(function () {
        heartbeat();
    }, 50000);

    $('#cbScanIP').prop('checked', true);

    ");
            if (displaysEnabled)
            {
                writer.Write(@"
        $('#cbIsExtendedDisplayScanningEnabled').prop('checked', true);
       ");
            }
            // Finishes the ready handler. In the cloud-first flow it goes straight to the cloud
            // link when neither advanced scanning nor a prerequisites holder is present, and shows
            // the interfaces step when only the holder is missing. Otherwise it loads the
            // prerequisites check with Next blocked. Clicks on a tile's checkbox, text box or
            // label stop propagating, so the tile handler does not toggle the box a second time.
            // Interface tiles toggle only while IP scanning is on.
            writer.Write(@"

    $('#cbAssetRadarEnabled').prop('checked', true);
    $('#interfacesTiles li input').prop('checked', true);

    if(window.classic !== '1') {
        if(window.advancedScanningConfig !== '1' && $('#cloudPrerequisitesHolder').length === 0) {
            GoToCloud();
        }
        else if(window.advancedScanningConfig === '1' && $('#cloudPrerequisitesHolder').length === 0) {
            $('#firstrunInterfaces').show();
        }
        else {
            $('#cloudPrerequisitesHolder').load('" + cloudActions + @"?action=checkprerequisites&firstrun=1');
            $('#nextBtn').attr('isok', '0').attr('disabled', 'disabled');
        }
    }
});

$(document).on('click', '.firstrunTiles li input[type=""checkbox""]', function (e) {
    e.stopPropagation();
    colorFirstrunTile($(this).closest('li'), $(this).prop('checked'));
});

$(document).on('click', '.firstrunTiles li input[type=""text""]', function (e) {
    e.stopPropagation();
});

$(document).on('click', '.firstrunTiles li label', function (e) {
    e.stopPropagation();
});

$(document).on('click', '.firstrunTiles li', function () {
    if($(this).parent().attr('id') != 'interfacesTiles' ||  $('#cbScanIP').prop('checked')) {
        var input = $(this).find('input[type=""checkbox""]');
        if (input.prop('checked')) input.prop('checked', false);
        else input.prop('checked', true);
        colorFirstrunTile($(this), input.prop('checked'));
        
        if($(this).closest('ul').attr('id') === 'credentialTiles') {
            if($('#credentialTiles li.selected').length !== $('#credentialTiles li').length) {
                $('#selectAllCredentials').prop('checked', false);
            }
            else {
                $('#selectAllCredentials').prop('checked', true);
            }
        }
    }
});

function colorFirstrunTile(tile, selected) {
    if (selected) tile.addClass('selected');
    else tile.removeClass('selected');
}

$(document).on('click', '#nextBtn', function (e) {
    e.preventDefault();

    if(window.classic === '1') {
        originalFirstrunNext();
    }
    else {
        cloudFirstFirstrunNext();
    }
});

function originalFirstrunNext() {
    $('#firstrunValidation').html('');
    $('.startipwizard').removeClass('verror');
    $('.endipwizard').removeClass('verror');
    $('.firstrunInputError').html('');
    $('.firstrunCredential input').removeClass('verror');

    if($('#nextBtn').attr('isok') != '0') {
        $('#previousBtn').show();

        switch($('#firstrunPages .is-active').attr('data-menuitem')) {
            case '" + unlock + @"':
                $('#emailCaptureOverlay #btnSubmitKey').trigger('click');
                break;
            case '" + configureLogin + @"':
                $('#builtInCredentialsModal #btnAdminCredentialSubmitKey').trigger('click');
                break;
            case '" + configureScanning + @"':
                if(validateIpRanges()) firstRunNextContinue();
                break;
            default:
                firstRunNextContinue();
                break;
        }
    }
}

function cloudFirstFirstrunNext() {
    if($('#nextBtn').attr('isok') !== '0') {
        $('#previousBtn').show();
        switch($('#firstrunPages .is-active').attr('data-menuitem')) {
            case '" + configureScanning + @"':
                if(validateIpRanges()) {
                    if($('#firstrunPages .is-active').hasClass('progress__last')) {
                        saveFirstrun();
                    }
                    else {
                        firstRunNextContinue();
                    }
                }
                break;
            case '" + configureLogin + @"':
                $('#builtInCredentialsModal #btnAdminCredentialSubmitKey').trigger('click');
                break;
            case '" + cloudLogin + @"':
                if($('#linkedToSite').length > 0) {
                    firstRunNextContinue();
                }
                else {
                    saveCloudConfig();
                }
                break;
            case '" + cloudPrerequisites + @"':
                if(window.showCloudLogin === '0') {
                    tryLinkingUsingToken();
                }
                else {
                    firstRunNextContinue();
                }
                break;
            default:
                if($('#firstrunPages .is-active').hasClass('progress__last')) {
                    saveFirstrun();
                }
                else {
                    firstRunNextContinue();
                }
                break;
        }
    }
}

function firstRunNextContinue() {
    var activeItem = $('#firstrunPages .is-active');
    activeItem.next().removeClass('is-active').addClass('is-active');
    activeItem.removeClass('is-active').addClass('is-complete');
    var currentPageId = $('#firstrunPages .is-active').attr('data-menuitem');
    switch(currentPageId) {
        case '" + cloudPrerequisites + @"':
            if($('#linkedToSite').length <= 0) {
                $('#cloudPrerequisitesHolder').load('" + cloudActions + @"?action=checkprerequisites&firstrun=1');
            }
            break;
        case '" + cloudLogin + @"':
            if($('#linkedToSite').length <= 0) {
                $('#cloudLoginHolder').load('" + cloudActions + @"?action=addcloudconfiguration&firstrun=1');
            }
            break;
    }

    setFirstrunPage();

    if((currentPageId === '" + cloudPrerequisites + @"' || currentPageId === '" + cloudLogin + @"')
    && $('#linkedToSite').length <= 0) {
        $('#nextBtn').attr('isok', '0').attr('disabled', 'disabled');
    }
}

$(document).on('click', '#previousBtn', function (e) {
    e.preventDefault();
    $('#firstrunValidation').html('');
    $('.startipwizard').removeClass('verror');
    $('.endipwizard').removeClass('verror');

    var activeItem = $('#firstrunPages .is-active');
    if (activeItem.prev().attr('data-menuItem') === '1' || activeItem.prev().attr('data-menuItem') === '" + cloudPrerequisites + @"') $('#previousBtn').hide();
    activeItem.prev().removeClass().addClass('is-active');
    activeItem.removeClass('is-active');

    setFirstrunPage();
    $('#nextBtn').removeAttr('disabled');
});

function setFirstrunPage() {
    var activeItem = $('#firstrunPages .is-active');
    var currentItem = activeItem.attr('data-menuItem');
    $('#nextBtn').removeAttr('isok', '1').removeAttr('disabled');

    if(window.classic === '1') {
        originalSetPage(currentItem);
    }
    else {
        cloudFirstSetPage(currentItem);
    }
}

function originalSetPage(currentItem) {
    $('#firstrunWelcome').hide();
    $('#emailCaptureOverlay').hide();
    $('#builtInCredentialsOverlay').hide();
    $('#firstrunInterfaces').hide();
    $('#firstrunToScan').hide();
    popupFix(false);

    switch (currentItem) {
        case '" + welcome + @"':
            $('#firstrunWelcome').show();
            break;
        case '" + unlock + @"':
            $('#emailCaptureOverlay').css('display', 'block');
            break;
        case '" + configureLogin + @"':
            $('#builtInCredentialsOverlay').css('display', 'block');
            $('#adminAccountUsername').trigger('focus');
            break;
        case '" + configureScanning + @"':
            $('#firstrunInterfaces').show();
            break;
        case '" + scan + @"':
            setFirstrunScan();
            break;
    }
}

function cloudFirstSetPage(currentItem) {
    $('#firstrunCloudWelcome').hide();
    $('#builtInCredentialsOverlay').hide();
    $('#firstrunCloudPrerequisites').hide();
    $('#firstrunCloudLogin').hide();
    $('#firstrunInterfaces').hide();
    $('#firstrunScan').hide();
    popupFix(false);

    switch (currentItem) {
        case '" + cloudWelcome + @"':
            $('#firstrunCloudWelcome').show();
            break;
        case '" + configureLogin + @"':
            $('#builtInCredentialsOverlay').css('display', 'block');
            $('#adminAccountUsername').trigger('focus');
            break;
        case '" + cloudPrerequisites + @"':
            $('#firstrunCloudPrerequisites').show();
            break;
        case '" + cloudLogin + @"':
            $('#firstrunCloudLogin').show();
            break;
        case '" + configureScanning + @"':
            $('#firstrunInterfaces').show();
            break;
        case '" + goToCloud + @"':
            $('#firstrunScan').show();
            $('#previousBtn').remove();
            $('#nextBtn').after($('<a href=""#"" class=""btn"" id=""goToCloudBtn"">Finish</a>')).remove();
            setInterval(function() {firstrunScanRefresh(true)}, 1000);
            break;
    }
}

$(document).on('change', '#cbScanIP', function() {
    if($(this).prop('checked')) {
        $('.firstrunInterfaceBox').prop('checked', true);
        $('#firstrunInterfaces input').removeAttr('disabled');
        $('#interfacesTiles li').addClass('selected');
    } else {
        $('.firstrunInterfaceBox').prop('checked', false);
        
        ");
            // When IP scanning is turned off, every other input in the interfaces step is disabled
            // except the scan switch and asset radar, plus extended display scanning when the
            // toggle is on.
            if (displaysEnabled)
            {
                writer.Write(@"
            $('#firstrunInterfaces input:not(""#cbScanIP, #cbAssetRadarEnabled, #cbIsExtendedDisplayScanningEnabled"")').attr('disabled', 'disabled');
        ");
            }
            else
            {
                writer.Write(@"
           $('#firstrunInterfaces input:not(""#cbScanIP,#cbAssetRadarEnabled"")').attr('disabled', 'disabled');
        ");
            }
            writer.Write(@"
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
    $('#nextBtn').after($('<a href=""" + prefix + @"Assets.aspx"" class=""btn"" id=""continueBtn"" style=""display: none;"" onmousedown=""return false"">Finish</a>')).remove();
    $('#firstrunScan').show();
    saveFirstrun();
}

function firstrunScanRefresh(isCloudFirst) {
    $.get(""" + prefix + @"Firstrun/FirstrunScan.aspx?action=getdata"", function (data) {
        var json = $.parseJSON(data);
        data = null;

        //Append server
        if (json.IsRunning) {
            $('#scanserverinfo #scanserver').hide();
        } else {
            $('#scanserverinfo #scanserver img').attr('src', '" + prefix + @"images/Warning16.png');
            $('#scanserverinfo #scanserver span').html('Scanserver <em>' + htmlEscape(json.Scanserver.ServerName) + '</em> is offline. <a href=""https://support.example/knowledgebase/scanserver-unavailable-or-scanning-server-not-listed-in-web-console/"" target=""_blank"">Get help</a>');
            $('#scanserverinfo #scanserver').show();
        }

        //Add Last scans
        var tel = -1;
        var lastscans = '';
        if (json.LastScans != undefined) tel = json.LastScans.length;
            
        for (var ip = 0; ip < tel; ip++) {
            lastscans += '<tr><td><img src=""" + prefix + @"images/indicator.gif"" width=""16"" height=""16"" align=""absbottom""></td><td>&nbsp;' + htmlEscape(json.LastScans[ip].Target) + '</td></tr>';
        }

        //Append new data to html
        $(""#scancompl"").text(json.Scanserver.Computerscanned);
        $(""#scanproc"").text(json.TotalScansProcessing);
        $(""#scanque"").text(json.TotalScanqueue);
        $(""#scanservers"").html(json.Scanserver);
        $(""#lastscans tbody"").html(lastscans);
        $(""#discoveredAssets"").text(json.DiscoveredAssets);

        //Scanserver idle
        if (json.TotalScansProcessing == 0) {
            $(""#lastscans"").html(""<tr><td>Scanserver is waiting for scan requests...</td></tr>"");
        }

        var currentClosingTime = parseInt($('#closingFirstrun').html());
        if(currentClosingTime === 1) {
            if(isCloudFirst) {
                GoToCloud();
            }
            else {
                window.location = """ + prefix + @"Assets.aspx"";
            }
        }   
        else $('#closingFirstrun').html(currentClosingTime - 1);
    });
}

function goToCloudRedirect() {
    var currentClosingTime = parseInt($('#closingFirstrun').html());
    if(currentClosingTime === 1) GoToCloud();
    else $('#closingFirstrun').html(currentClosingTime - 1);
}

function saveFirstrun() {
    //Open tab when activationUrl is available
    openActivationTab(activationUrl);
    $('#nextBtn').hide();
    $.post(""" + prefix + @"Firstrun/Default.aspx"", $(""#firstrunform"").serialize(), function (data, textdata) {
        //wizard completed
        if (textdata != ""success"") {
            CustomAlert(""Error while saving first run configuration"", ""Error"", ""error"");
        }
        firstrunSaveEnded();
    }).fail(function(err) { 
        CustomAlert(err.responseText, 'Error', 'error');
        firstrunSaveEnded(); 
    });
}

function firstrunSaveEnded() {
    if(window.classic === '1') {
        $('#continueBtn').show(); 
        setInterval(firstrunScanRefresh, 1000);
    }
    else {
        GoToCloud();
        $('#previousBtn').remove();
        $('#nextBtn').after($('<a href=""#"" class=""btn"" id=""goToCloudBtn"" onmousedown=""return false"">Finish</a>')).remove();
    }
}

function heartbeat() {
    $.get('" + prefix + @"helpdesk/SessionHeartbeat.ashx');
}

$(document).on('click', '#addProxySettings', function(e) {
    e.preventDefault();
    StandardDialog('" + prefix + @"Firstrun/CloudFirst/AddProxySettings.aspx?servername=' + $('#serverName').val(), 'Add proxy settings', function (data) {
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
    $('#cloudConfigCreationError').html('<img alt="""" src=""" + prefix + @"img/spinner.gif"" width=""16"" height=""16""/>');
    $.post('" + cloudActions + @"?action=savecloudconfig',
    {servername: $('#serverName').val(), displayName: $('#displayName').val(), description: $('#description').val(), sites: $('#sites').val()},
    function (data) {
        data = JSON.parse(data);
        if (data.Error) {
            $('#cloudConfigCreationError').text(data.Emsg);
            $('#nextBtn').removeAttr('disabled');
        }
        else {
            $('#firstrunCloudLoginMessage').html('');
            $('#cloudLoginHolder').before('<div id=""linkedToSite"">Linked to " + Encode(CloudSiteLabel) + @" <b>' + htmlEscape($('#sites option:selected').text()) + '</b></div>');
            $('#cloudLoginHolder').remove();
            $('#cloudConfigCreationError').remove();
            if(window.advancedScanningConfig === '1') {
                cloudFirstFirstrunNext();
            }
            else {
                saveFirstrun();
            }
        }
    });
}

$(document).on('click', '#goToCloudBtn', function(e) {
    e.preventDefault();
    $(this).attr('disabled', 'disabled');
    GoToCloud();
});

function GoToCloud() {
    $.post('" + prefix + @"Firstrun/FirstRunActions.aspx?action=getcloudlink', function(data) {
        data = JSON.parse(data);
        if(!data.Error) {
            window.location = data.ReturnValue;
        }
    });
}

$(document).on('keypress', '#adminAccountPassword', function(e) {
    var keycode = (event.keyCode ? event.keyCode : event.which);
    if(keycode == '13') {
        $('#nextBtn').trigger('click');
    }
});

function tryLinkingUsingToken() {
    $.post('" + prefix + @"Firstrun/FirstRunActions.aspx?action=linkusingtoken', function(data) {
        data = JSON.parse(data);
        if(!data.Error) {
            if(window.advancedScanningConfig === '1') {
                firstRunNextContinue();
            }
            else {
                saveFirstrun();
            }
        }
        else {
            $('#firstrunPages').load('" + prefix + @"Firstrun/FirstRunPages.aspx?pages=' + $('#firstrunPages').attr('data-pages') + '&showcloudlogin=1', function() {
                setTimeout(firstRunNextContinue, 100);
            });
        }
    });
}

/* helper functions */

function dot2num(dot) {
    var d = dot.split('.');
    return ((((((+d[0]) * 256) + (+d[1])) * 256) + (+d[2])) * 256) + (+d[3]);
}

function isValidIpv4(ipaddr) {
    return /^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$/i.test(ipaddr);;
}

function htmlEscape(str) {
    return String(str)
    .replace(/&/g, '&amp;')
    .replace(/""/g, '&quot;')
    .replace(/'/g, '&#39;')
    .replace(/</g, '&lt;')
    .replace(/>/g, '&gt;');
}

function popupFix(add) {
    if(add) {
        $('head').prepend('<style type=""text/css"" id=""popupstyle"">#load.leftTopArrow {margin-left: -90px;}</style>');
    }
    else {
        $('#popupstyle').remove();
    }
}

function ShowLoading() {
    $(""#loadingDialog"").show();
    $(""#loadingDialog2"").show();
}
function HideLoading() {
    $(""#loadingDialog"").hide();
    $(""#loadingDialog2"").hide();
}
");
        }
    }
}
