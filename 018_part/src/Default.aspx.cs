/*
 * Serves the options page for one scan server. On construction it loads the scan server list and
 * the cloud setting. Page_Load then resolves the server named by the "server" query value, and a
 * POST carrying a chksm/chkr pair that Checksum.isValid accepts is written through
 * updateServerMaxThreads; every other request only gets no-cache headers. The controls are built
 * in code into the master page's MainContent area, and two render delegates write the surrounding
 * HTML and script, placing each control by hand. The emitted script posts the whole form back here
 * half a second after any input change, so each field saves as soon as it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using LS;
using LS.Managers;
using LS.Models;
using Ralvorix.FeatureToggles;

public partial class Configuration_Serveroptions_Default : Page
{
    /// <summary>
    /// Used as the section title and inside button, dialog and confirmation texts. Every place that
    /// writes it into HTML or script passes it through HttpUtility.HtmlEncode first, so a name with
    /// markup-sensitive characters would still render as text.
    /// </summary>
    private const string AssetRecognitionName = "Credential-free Device Recognition";
    /// <summary>
    /// Shared by the asset, user/group and history cleanup section headers, each of which writes it
    /// through WriteOnlineHelp.
    /// </summary>
    private const string CleanupHelpUrl = "http://help.example/kb/167/performing-automated-database-cleanups.html";
    /// <summary>
    /// Class list given to every box built by AddDaysBox. The page script runs jQuery Validation on
    /// the form, and that plugin reads class names such as required and digits as rules, so
    /// removing them lets empty or non-numeric day counts reach the post.
    /// </summary>
    private const string DaysBoxCss = "digits required stylish";
    private const string DaysBoxStyle = "width: 50px;";
    /// <summary>
    /// Used by AddNumberBox for the listen port, the three thread-count boxes and the uplink
    /// threshold; the integer class is a validation hint on the client only, and the server parses
    /// just ConcurrentThreads.
    /// </summary>
    private const string NumberBoxCss = "integer stylish";
    private const string NumberBoxStyle = "width: 60px;";

    /// <summary>
    /// Filled in Page_Load from the server query value, and empty when that value is absent. It
    /// picks the selected tab, keys every configuration write, and is embedded in the script both
    /// HTML-encoded (as a string variable and dialog title) and URL-encoded (in request
    /// parameters).
    /// </summary>
    public string ServerName = "";
    /// <summary>
    /// Stays empty unless the named server exists. The script treats an empty value as no fetcher
    /// chosen, and with more than one server it opens the fetcher chooser when updates are switched
    /// on.
    /// </summary>
    public string Fetcher = "";
    /// <summary>
    /// Written into the script inside quotes, so on the client autoUpdateHistoryCount starts as a
    /// string such as "0" rather than a number, until getAutoUpdateHistoryCount replaces it with
    /// the server's reply.
    /// </summary>
    public long AutoUpdateHistoryCount = 0;
    /// <summary>
    /// Written through HtmlTextWriter.Write(bool) inside quotes, so the script variable
    /// autoUpdatesEnabled receives the text "True" or "False", not a boolean.
    /// </summary>
    public bool AreAutoUpdatesEnabled = false;
    /// <summary>
    /// Loaded by the field initializer when the page object is constructed, before any lifecycle
    /// event runs. Its Count decides whether tabs, the fetcher chooser and the file encryption
    /// option appear, and the list is searched for the servers that hold device recognition and
    /// warranty tracking.
    /// </summary>
    public List<ScanServer> Servers = ManyServices.getServers();
    /// <summary>
    /// Also evaluated at construction. When no cloud overview can be read,
    /// RenderRecognitionAndWarranty executes the info block page inside the warranty section.
    /// </summary>
    public bool HasCloudConfiguration = LS.Models.Cloud.CloudConfigOverview.Read() != null;
    // No file names where a maintenance period for the updates is kept: the script gets it empty.
    public string AutoUpdateMaintenancePeriod;

    /// <summary>
    /// Every control field below is assigned in BuildMainContent, which runs from the content
    /// template before Page_Load, so Page_Load and the render methods can use them. The page script
    /// addresses each control as MainContent_MainContent_ plus its ID, so renaming an ID means
    /// changing the matching script strings too.
    /// </summary>
    protected CheckBox MAKEACTIVE;
    protected CheckBox NACOMP;
    protected TextBox NACOMPDAYS;
    protected CheckBox DELCOMP;
    protected TextBox DELCOMPDAYS;
    protected CheckBox NonActiveAssetRadarComp;
    protected TextBox NonActiveAssetRadarCompDays;
    protected CheckBox DelAssetRadarComp;
    protected TextBox DelAssetRadarDays;
    protected CheckBox NonActiveAssetRadarCompUnknownOnly;
    protected TextBox NonActiveAssetRadarCompUnknownOnlyDays;
    protected CheckBox DelAssetRadarCompUnknownOnly;
    protected TextBox DelAssetRadarCompUnknownOnlyDays;
    /// <summary>
    /// These four, and the four device boxes further down, carry the OR class. The change handler
    /// recognises this group by that class on the checkbox's wrapping span, and checkOrcheckboxes
    /// disables the partner of each checked box so that only one box of each pair can be set.
    /// </summary>
    protected CheckBox RMADCOMP;
    protected CheckBox NAADCOMP;
    protected CheckBox RMDICOMP;
    protected CheckBox NADICOMP;
    protected CheckBox RemoveNotFoundAzureAdDevices;
    protected CheckBox SetNotFoundAzureAdDevicesToNonActive;
    protected CheckBox RemoveDisabledAzureAdDevices;
    protected CheckBox SetDisabledAzureAdDevicesToNonActive;
    protected CheckBox DELSCCMCOMP;
    protected TextBox DELSCCMCOMPDAYS;
    protected CheckBox RMADUSER;
    protected CheckBox RMDIUSER;
    protected CheckBox RemoveNotFoundAdGroups;
    protected CheckBox RemoveNotFoundAzureAdUsers;
    protected CheckBox RemoveDisabledAzureAdUsers;
    protected CheckBox RemoveNotFoundAzureAdGroups;
    /// <summary>
    /// DELHIST pairs with its days box. The other days boxes down to DelLapsDays have no checkbox
    /// and are each written with a label by WriteDaysSetting.
    /// </summary>
    protected CheckBox DELHIST;
    protected TextBox DELHISTDAYS;
    protected TextBox DELEVENTDAYS;
    protected TextBox DELSYSLOGDAYS;
    protected TextBox DELLOGONINFO;
    protected TextBox DELUptimeDays;
    protected TextBox DELDEPLOYMENTLOGDAYS;
    protected TextBox delconfigurationlogdays;
    protected TextBox delloginlogdays;
    protected TextBox delPerformanceCounterDays;
    protected TextBox delWindowsClusterLogsDays;
    protected TextBox delHyperVLogsDays;
    protected TextBox DelAssetRadarLogDays;
    protected TextBox UniTableCleanupDays;
    protected TextBox DelLapsDays;
    /// <summary>
    /// KEEPSCANLOGS gates DELETESCANLOGS, and DELETESCANLOGS in turn gates KEEPSCANLOGSDAYS.
    /// chkScanLogBoxes clears and disables the dependants whenever their gate is off.
    /// </summary>
    protected CheckBox KEEPSCANLOGS;
    protected CheckBox DELETESCANLOGS;
    protected TextBox KEEPSCANLOGSDAYS;
    /// <summary>
    /// The script disables the proxy fields while enableProxy or enableProxyAuth is unchecked.
    /// jQuery serialize leaves disabled inputs out, and jQuery Validation skips them, so their
    /// required classes do not block a save while the proxy is off.
    /// </summary>
    protected CheckBox enableProxy;
    protected TextBox proxyName;
    protected TextBox proxyPort;
    protected TextBox ProxyTimeout;
    protected CheckBox enableProxyAuth;
    protected TextBox proxyLogin;
    protected TextBox proxyPassword;
    /// <summary>
    /// Rendered inside the table cell with id proxyhashtd. The script replaces that cell's content
    /// after each save with the result of the proxy password hash check, so anything written here
    /// only lasts until the first save.
    /// </summary>
    protected Literal proxyhash;
    protected TextBox proxyDomain;
    protected CheckBox chkscanevwarning;
    protected CheckBox chkscanevinformation;
    protected CheckBox chkscanevsuccess;
    protected CheckBox chkscanevfailure;
    /// <summary>
    /// Of all the controls on this page, only these four text boxes are written to the
    /// configuration by updateServerMaxThreads.
    /// </summary>
    protected TextBox Listenport;
    protected TextBox ConcurrentThreads;
    protected TextBox IPscanThreads;
    protected TextBox MaxDeploymentThreads;
    protected CheckBox UseFileEncryption;
    protected TextBox NumberOfDevicesToSetInterfaceAsUplink;
    /// <summary>
    /// renamedComputerDetectionWithoutMac depends on this box: CheckDisabledRenameDetection
    /// unchecks and disables it whenever renamedComputerDetection is unchecked.
    /// </summary>
    protected CheckBox renamedComputerDetection;
    protected CheckBox renamedComputerDetectionWithoutMac;
    protected CheckBox fallbackScanning;

    /// <summary>
    /// Registers builders for the master page's HeadContent and MainContent areas. The MainContent
    /// builder creates the controls and assigns the fields, so they exist and can take posted
    /// values by the time Page_Load runs.
    /// </summary>
    protected override void FrameworkInitialize()
    {
        base.FrameworkInitialize();
        AddContentTemplate("HeadContent", new CompiledTemplateBuilder(BuildHeadContent));
        AddContentTemplate("MainContent", new CompiledTemplateBuilder(BuildMainContent));
    }

    /// <summary>
    /// The master page is set here because ASP.NET only allows MasterPageFile to change during
    /// PreInit. With view state off, each control's value after a post comes only from the
    /// submitted form fields, so an unposted checkbox reads as unchecked.
    /// </summary>
    protected override void OnPreInit(EventArgs e)
    {
        Title = "";
        MasterPageFile = "~/Configuration/Config.master";
        ResponseEncoding = "utf-8";
        EnableViewState = false;
        EnableEventValidation = false;
        base.OnPreInit(e);
    }

    /// <summary>
    /// Runs on every request. It resolves the server, copies its update details into the fields the
    /// script reads, and then either saves the thread and port values or marks the response
    /// uncacheable. Both paths still render the full page, and the script's save call ignores the
    /// response body.
    /// </summary>
    public void Page_Load(object sender, EventArgs e)
    {
        // The query value defaults to an empty string; an empty or unknown name leaves Fetcher,
        // the update flag and the history count at their initial values.
        ServerName = General.GetQueryValueWithDefault("server", string.Empty);

        var server = ManyServices.getServer(ServerName);
        if (server != null)
        {
            Fetcher = server.Fetcher;
            AreAutoUpdatesEnabled = server.InstallCriticalUpdates;
            // The history count is only looked up when the server exists, so an unknown server
            // shows a count of 0 to the script.
            AutoUpdateHistoryCount = AutoUpdateServices.GetAutoUpdateHistoryCount(ServerName);
        }

        // A save needs both a POST and a chksm/chkr pair that Checksum.isValid accepts. The
        // script's setChksm fills these hidden fields just before each post. A GET, or a POST
        // whose pair fails, falls to the else branch and only changes the caching headers.
        if (
            (Request.RequestType == "POST") &&
            (Checksum.isValid(Request.Form["chksm"], Request.Form["chkr"]))
           )
        {
            updateServerMaxThreads();
        }
        else
        {
            // An absolute expiry one day in the past, Expires of -1, no-cache and no-store
            // together tell the browser and proxies not to reuse a stored copy, so a revisit asks
            // the server again and shows current values.
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Expires = -1;
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetNoStore();
        }
    }

    /// <summary>
    /// Writes four values for ServerName through NT_ConfigurationManager, then calls WriteInterval
    /// with the CAPTURECONFIGURATION name, after all four writes. Only ConcurrentThreads is checked
    /// here. The other three texts are stored exactly as posted and rely on the client script and
    /// the validation classes for their range.
    /// </summary>
    private void updateServerMaxThreads()
    {
        int concurrentThreads;
        // A TryParse failure or a value below 1 stores "2": an empty box or "0" both give 2, while
        // "8" is stored as typed. The stored value is the original text, not the parsed number, so
        // text that TryParse accepts with surrounding spaces keeps them.
        if (!Int32.TryParse(ConcurrentThreads.Text, out concurrentThreads) || concurrentThreads < 1)
        {
            NT_ConfigurationManager.SetConfigurationValue("Servicemaxthreads", "2", ServerName, "20");
        }
        else
        {
            NT_ConfigurationManager.SetConfigurationValue("Servicemaxthreads", ConcurrentThreads.Text,
                                                          ServerName, "20");
        }

        // The fourth argument is "20" for each thread count here and "9524" for the listen port
        // below.
        NT_ConfigurationManager.SetConfigurationValue("Servicemaxipthreads", IPscanThreads.Text,
                                                      ServerName, "20");

        NT_ConfigurationManager.SetConfigurationValue("MaxDeploymentThreads", MaxDeploymentThreads.Text,
                                                      ServerName, "20");

        // 9524 is also the value the client script writes back into the listen port box when it is
        // empty or outside 1 to 65535, just before it posts.
        NT_ConfigurationManager.SetConfigurationValue("Listenport", Listenport.Text, ServerName, "9524");

        // A new interval manager is created for each save. The enum member's name, not its numeric
        // value, is passed as the string.
        var basemgr = new NT_ConfigurationIntervalManager();
        basemgr.WriteInterval(ScanManager.eScanserverInterval.CAPTURECONFIGURATION.ToString());
    }

    #region Layout

    /// <summary>
    /// Creates a checkbox, sets the class and data-cy attribute only when they are given, adds it
    /// to the container so it takes part in the page lifecycle, and returns it for the caller to
    /// keep in a field. A WebForms CheckBox with a class or attributes renders inside a span that
    /// carries them; that span is the parent the script tests for the OR class.
    /// </summary>
    private static CheckBox AddCheckBox(Control container, string id, string text, string cssClass = null, string dataCy = null)
    {
        var checkBox = new CheckBox { ID = id, Text = text };
        if (cssClass != null)
        {
            checkBox.CssClass = cssClass;
        }
        if (dataCy != null)
        {
            checkBox.Attributes["data-cy"] = dataCy;
        }
        container.Controls.Add(checkBox);
        return checkBox;
    }

    /// <summary>
    /// The style argument is always stored as the raw style attribute, so callers pass CSS text.
    /// The optional data-cy attribute goes on the input itself, and the box is added to the
    /// container before it is returned.
    /// </summary>
    private static TextBox AddTextBox(Control container, string id, string cssClass, string style, string dataCy = null)
    {
        var textBox = new TextBox { ID = id, CssClass = cssClass };
        textBox.Attributes["style"] = style;
        if (dataCy != null)
        {
            textBox.Attributes["data-cy"] = dataCy;
        }
        container.Controls.Add(textBox);
        return textBox;
    }

    /// <summary>
    /// Gives every days box the same validation classes and the 50-pixel width.
    /// </summary>
    private static TextBox AddDaysBox(Control container, string id, string dataCy = null)
    {
        return AddTextBox(container, id, DaysBoxCss, DaysBoxStyle, dataCy);
    }

    /// <summary>
    /// Gives every number box the integer class and the 60-pixel width.
    /// </summary>
    private static TextBox AddNumberBox(Control container, string id, string dataCy = null)
    {
        return AddTextBox(container, id, NumberBoxCss, NumberBoxStyle, dataCy);
    }

    /// <summary>
    /// Builds every control of the main area once per request and stores each one in its field. The
    /// order here does not decide layout, because the final call hands rendering to
    /// RenderMainContent, which places each control itself. Controls that a feature toggle later
    /// keeps off the page are still created here.
    /// </summary>
    private void BuildMainContent(Control container)
    {
        // data-cy attributes are set only on the controls that receive one. They are never posted
        // with the form and play no part in saving.
        MAKEACTIVE = AddCheckBox(container, "MAKEACTIVE", "Automatically make non-active assets active when they are rescanned.");
        NACOMP = AddCheckBox(container, "NACOMP", "Set assets to non-active if not seen in the last", null, "server-options-nacomp");
        NACOMPDAYS = AddDaysBox(container, "NACOMPDAYS", "server-options-nacomp-days");
        DELCOMP = AddCheckBox(container, "DELCOMP", "Permanently delete assets not seen in the last");
        DELCOMPDAYS = AddDaysBox(container, "DELCOMPDAYS");

        NonActiveAssetRadarComp = AddCheckBox(container, "NonActiveAssetRadarComp", "Set Asset Radar assets to non-active if not seen in the last", null, "server-options-nonactiveassetradarcomp");
        NonActiveAssetRadarCompDays = AddDaysBox(container, "NonActiveAssetRadarCompDays", "server-options-nonactiveassetradarcomp-days");
        DelAssetRadarComp = AddCheckBox(container, "DelAssetRadarComp", "Permanently delete Asset Radar assets if not seen in the last");
        DelAssetRadarDays = AddDaysBox(container, "DelAssetRadarDays");
        NonActiveAssetRadarCompUnknownOnly = AddCheckBox(container, "NonActiveAssetRadarCompUnknownOnly", "Set Asset Radar assets of the types 'Unknown' and 'Network device' to non-active if not seen in the last");
        NonActiveAssetRadarCompUnknownOnlyDays = AddDaysBox(container, "NonActiveAssetRadarCompUnknownOnlyDays");
        DelAssetRadarCompUnknownOnly = AddCheckBox(container, "DelAssetRadarCompUnknownOnly", "Permanently delete Asset Radar assets of the types 'Unknown' and 'Network device' if not seen in the last");
        DelAssetRadarCompUnknownOnlyDays = AddDaysBox(container, "DelAssetRadarCompUnknownOnlyDays");

        // Checking one of these OR-class boxes goes through the confirmation branch of the script
        // only when its ID contains RM or DEL, or when it is one of the two remove-device boxes.
        // So checking RMADCOMP asks for confirmation first, while checking NAADCOMP posts at once.
        RMADCOMP = AddCheckBox(container, "RMADCOMP", "Remove computers not found in on-premises Active Directory from the Ralvorix database.", "OR");
        NAADCOMP = AddCheckBox(container, "NAADCOMP", "Set computers to non-active if not found in on-premises Active Directory.", "OR");
        RMDICOMP = AddCheckBox(container, "RMDICOMP", "<span>Remove computers disabled in on-premises Active Directory from the Ralvorix database.</span>", "OR");
        NADICOMP = AddCheckBox(container, "NADICOMP", "Set computers to non-active if disabled in on-premises Active Directory.", "OR", "server-options-nadicomp");

        RemoveNotFoundAzureAdDevices = AddCheckBox(container, "RemoveNotFoundAzureAdDevices", "Remove devices not found in Azure Active Directory from the Ralvorix database.", "OR");
        SetNotFoundAzureAdDevicesToNonActive = AddCheckBox(container, "SetNotFoundAzureAdDevicesToNonActive", "Set devices to non-active if not found in Azure Active Directory.", "OR");
        RemoveDisabledAzureAdDevices = AddCheckBox(container, "RemoveDisabledAzureAdDevices", "<span>Remove devices disabled in Azure Active Directory from the Ralvorix database.</span>", "OR");
        SetDisabledAzureAdDevicesToNonActive = AddCheckBox(container, "SetDisabledAzureAdDevicesToNonActive", "Set devices to non-active if disabled in Azure Active Directory.", "OR");

        DELSCCMCOMP = AddCheckBox(container, "DELSCCMCOMP", "Permanently delete SCCM data not scanned by an SCCM scanning target after", null, "server-options-delsccmcomp");
        DELSCCMCOMPDAYS = AddDaysBox(container, "DELSCCMCOMPDAYS", "server-options-delsccmcomp-days");

        RMADUSER = AddCheckBox(container, "RMADUSER", "Remove users not found in on-premises Active Directory from the Ralvorix database.", null, "server-options-rmaduser");
        RMDIUSER = AddCheckBox(container, "RMDIUSER", "Remove users disabled in on-premises Active Directory from the Ralvorix database.");
        RemoveNotFoundAdGroups = AddCheckBox(container, "RemoveNotFoundAdGroups", "Remove groups not found in on-premises Active Directory from the Ralvorix database.");
        RemoveNotFoundAzureAdUsers = AddCheckBox(container, "RemoveNotFoundAzureAdUsers", "Remove users not found in Azure Active Directory from the Ralvorix database.");
        RemoveDisabledAzureAdUsers = AddCheckBox(container, "RemoveDisabledAzureAdUsers", "Remove users disabled in Azure Active Directory from the Ralvorix database.");
        RemoveNotFoundAzureAdGroups = AddCheckBox(container, "RemoveNotFoundAzureAdGroups", "Remove groups not found in Azure Active Directory from the Ralvorix database.");

        DELHIST = AddCheckBox(container, "DELHIST", "Delete history from all history tables after", null, "server-options-delhist");
        DELHISTDAYS = AddDaysBox(container, "DELHISTDAYS", "server-options-delhist-days");
        DELEVENTDAYS = AddDaysBox(container, "DELEVENTDAYS", "server-options-deleventdays");
        DELSYSLOGDAYS = AddDaysBox(container, "DELSYSLOGDAYS");
        DELLOGONINFO = AddDaysBox(container, "DELLOGONINFO");
        DELUptimeDays = AddDaysBox(container, "DELUptimeDays");
        DELDEPLOYMENTLOGDAYS = AddDaysBox(container, "DELDEPLOYMENTLOGDAYS");
        delconfigurationlogdays = AddDaysBox(container, "delconfigurationlogdays");
        delloginlogdays = AddDaysBox(container, "delloginlogdays");
        delPerformanceCounterDays = AddDaysBox(container, "delPerformanceCounterDays");
        delWindowsClusterLogsDays = AddDaysBox(container, "delWindowsClusterLogsDays");
        delHyperVLogsDays = AddDaysBox(container, "delHyperVLogsDays");
        DelAssetRadarLogDays = AddDaysBox(container, "DelAssetRadarLogDays");
        UniTableCleanupDays = AddDaysBox(container, "UniTableCleanupDays");
        DelLapsDays = AddDaysBox(container, "DelLapsDays");

        KEEPSCANLOGS = AddCheckBox(container, "KEEPSCANLOGS", "Enable scan logging", null, "server-options-keepscanlogs");
        DELETESCANLOGS = AddCheckBox(container, "DELETESCANLOGS", "Delete scan logs after ");
        KEEPSCANLOGSDAYS = AddDaysBox(container, "KEEPSCANLOGSDAYS");

        enableProxy = AddCheckBox(container, "enableProxy", "Enable Proxy Server", null, "server-options-enableproxy");
        // MaxLength limits what the browser lets the user type into each proxy field. The class
        // lists carry the validation rules the form checks on the client before it posts.
        proxyName = AddTextBox(container, "proxyName", "required stylish", "margin-right: 5px", "server-options-proxyname");
        proxyName.MaxLength = 100;
        proxyPort = AddTextBox(container, "proxyPort", "digits required stylish max65535", "margin-right: 5px", "server-options-proxyport");
        proxyPort.Width = Unit.Pixel(55);
        ProxyTimeout = AddTextBox(container, "ProxyTimeout", "digits required stylish max1000 min100", "margin-right: 5px");
        ProxyTimeout.Width = Unit.Pixel(55);
        enableProxyAuth = AddCheckBox(container, "enableProxyAuth", "Enable Proxy Authorization", null, "server-options-enableproxyauth");
        proxyLogin = AddTextBox(container, "proxyLogin", "required stylish", "margin-right: 5px", "server-options-proxylogin");
        proxyLogin.MaxLength = 255;
        proxyLogin.Attributes["autocomplete"] = "off";
        proxyPassword = AddTextBox(container, "proxyPassword", "required stylish", "margin-right: 5px");
        proxyPassword.MaxLength = 500;
        // Password mode stops ASP.NET from writing the text back into the box. The script fills it
        // with five asterisks on load and after every save, and empties it on focus, so typing
        // replaces the mask instead of adding to it.
        proxyPassword.TextMode = TextBoxMode.Password;
        proxyPassword.Attributes["autocomplete"] = "off";
        // A Literal has no input element, so its content is never posted; it is added to the
        // container only so RenderProxyOptions can render it in the hash cell.
        proxyhash = new Literal { ID = "proxyhash" };
        container.Controls.Add(proxyhash);
        proxyDomain = AddTextBox(container, "proxyDomain", "stylish", "margin-right: 5px");
        proxyDomain.MaxLength = 255;
        proxyDomain.Attributes["autocomplete"] = "off";

        chkscanevwarning = AddCheckBox(container, "chkscanevwarning", "Scan Warning events.", null, "server-options-chkscanevwarning");
        chkscanevinformation = AddCheckBox(container, "chkscanevinformation", "Scan Information events.");
        chkscanevsuccess = AddCheckBox(container, "chkscanevsuccess", "Scan Success audit events.");
        chkscanevfailure = AddCheckBox(container, "chkscanevfailure", "Scan Failure events.");

        Listenport = AddNumberBox(container, "Listenport", "server-options-listenport");
        ConcurrentThreads = AddNumberBox(container, "ConcurrentThreads", "server-options-concurrentthreads");
        IPscanThreads = AddNumberBox(container, "IPscanThreads");
        MaxDeploymentThreads = AddNumberBox(container, "MaxDeploymentThreads");
        // Created for every request but written only when more than one server exists, so with a
        // single server this box is never part of the posted form.
        UseFileEncryption = AddCheckBox(container, "UseFileEncryption", "Use key file on disk to encrypt passwords (More Secure) (Global Option)", "stylish", "server-options-usefileencryption");
        NumberOfDevicesToSetInterfaceAsUplink = AddNumberBox(container, "NumberOfDevicesToSetInterfaceAsUplink", "server-options-numberOfDevicesToSetInterfaceAsUplink");

        renamedComputerDetection = AddCheckBox(container, "renamedComputerDetection", "Detect when a Windows computer has been renamed.", null, "server-options-renamedcomputerdetection");
        renamedComputerDetectionWithoutMac = AddCheckBox(container, "renamedComputerDetectionWithoutMac", "Merge Windows computers based on serial number and model only (not MAC address).", null, "server-options-renamedcomputerdetectionwithoutmac");
        // The left margin places this option under renamedComputerDetection, which controls
        // whether the script enables it.
        renamedComputerDetectionWithoutMac.Attributes["style"] = "margin-left: 15px;";
        fallbackScanning = AddCheckBox(container, "fallbackScanning", "Enable fallback scanning", null, "server-options-fallbackscanning");

        // The delegate replaces normal child rendering, so a control added above appears only
        // where RenderMainContent or its helpers call RenderControl on it.
        container.SetRenderMethodDelegate(RenderMainContent);
    }

    /// <summary>
    /// Adds no controls. The whole head content, including the page script, is written by
    /// RenderHeadContent.
    /// </summary>
    private void BuildHeadContent(Control container)
    {
        container.SetRenderMethodDelegate(RenderHeadContent);
    }

    /// <summary>
    /// Writes the help link and then a closing div tag, so every caller must already have opened
    /// the header div the link sits in. The URL and the path prefix are written without encoding.
    /// </summary>
    private static void WriteOnlineHelp(HtmlTextWriter writer, string pathPrefix, string url)
    {
        writer.Write("<a href=\"" + url + "\" class=\"onlinehelp\" target=\"_blank\"><img src=\"" + pathPrefix +
                     "images/linkext.png\" width=\"15\" height=\"10\" style=\"padding-right:2px;\"/>Online Help</a></div>\n        ");
    }

    /// <summary>
    /// The tooltip text goes into the rel attribute after a leading 1, without encoding. Callers
    /// can therefore include markup such as a line break tag, but the text must not contain a
    /// double quote.
    /// </summary>
    private static void WriteInfoBalloon(HtmlTextWriter writer, string pathPrefix, string text)
    {
        writer.Write("\n        <img class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"" + pathPrefix +
                     "images/unknown16.png\" width=\"14\" height=\"14\" rel=\"1" + text + "\" />\n        ");
    }

    /// <summary>
    /// Writes one line of the history cleanup list: a clearing break, the label, the days box, and
    /// a trailing days label. The label is written raw.
    /// </summary>
    private static void WriteDaysSetting(HtmlTextWriter writer, string label, TextBox daysBox)
    {
        writer.Write("\n        <br class=\"clear\" />\n        <label>" + label + "</label>\n        ");
        daysBox.RenderControl(writer);
        writer.Write("\n        <label> days.</label>\n");
    }

    /// <summary>
    /// Writes one two-cell table row with a bold label and the box. The hint follows the box
    /// unencoded, so callers pass entities such as a non-breaking space, or an empty string for no
    /// hint.
    /// </summary>
    private static void WriteServiceRow(HtmlTextWriter writer, string label, TextBox box, string hint)
    {
        writer.Write("            <tr>\n                <td>\n                    <strong>\n                        <label>\n                            " +
                     label + "</label>\n                    </strong>\n                </td>\n                <td>\n                    ");
        box.RenderControl(writer);
        writer.Write(hint + "\n                </td>\n            </tr>\n");
    }

    /// <summary>
    /// Writes one tab of the server strip. The selected tab uses image names with a w suffix, a
    /// white bottom border, tab id 60 and the selected class, and it alone gets the delete link.
    /// Other tabs use the plain images, a grey border, id 63 and the mnu class. For a selected tab
    /// the images are tablw.png, tabbackw.png and tabrw.png.
    /// </summary>
    private static void WriteServerTab(HtmlTextWriter writer, string pathPrefix, string serverName, bool selected)
    {
        // The name is HTML-encoded once and reused for the tab link, its rel attribute, the
        // visible text and the delete link.
        string encodedName = HttpUtility.HtmlEncode(serverName);
        string suffix = selected ? "w" : "";
        string border = selected ? "#FFFFFF" : "#cccccc";
        string tabId = selected ? "60" : "63";

        writer.Write("\n                                <div style=\"float: left; margin-bottom: 2px;\">\n                                    <div style=\"float: left; margin-left: 4px;\">\n                                        <img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/tabl" + suffix + ".png\" style=\"border-bottom: 1px solid " + border + ";\" height=\"21\"\n                                            width=\"3\"></div>\n                                    <div style=\"float: left; height: 18px; background-image: url(");
        writer.Write(pathPrefix);
        writer.Write("images/tabback" + suffix + ".png);\n                                        border-bottom: 1px solid " + border + "; padding: 3px 5px 0px 5px;\">\n                                        <a style=\"cursor: pointer; margin-left: 2px; margin-right: 2px;\" xml:lang=\"" + tabId + "\" class=\"" + (selected ? "selected" : "mnu") + "\"\n                                            href=\"");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/Default.aspx?server=" + encodedName + "\" rel=\"" + encodedName + "\">\n                                            <span lang=\"default.aspx?tabID=" + tabId + "\">\n                                                " + encodedName + "</span> </a>\n");
        if (selected)
        {
            writer.Write("                                        <a class=\"delserver\" rel=\"Delete Server\" href=\"");
            writer.Write(pathPrefix);
            writer.Write("Scanning/ScanningMethods/ScanningServerActions.aspx?action=delserver&server=" + encodedName + "\" ><img src=\"../../images/delete.png\" width=\"10\" height=\"10\" border=\"0\" style=\"padding-left: 4px;\" /></a>\n");
        }
        writer.Write("                                    </div>\n                                    <div style=\"float: left;\">\n                                        <img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/tabr" + suffix + ".png\" style=\"border-bottom: 1px solid " + border + ";\"></div>\n                                </div>\n                                ");
    }

    /// <summary>
    /// Writes the page title and one script block. Server values become script variables first:
    /// server and fetcher HTML-encoded, the history count and update flag raw, then the server
    /// count and maintenance period. The Azure AD toggle read here decides which script fragments
    /// are included; RenderCleanupOptions reads the same toggle to decide which checkboxes exist,
    /// so both always agree within one request.
    /// </summary>
    private void RenderHeadContent(HtmlTextWriter writer, Control container)
    {
        bool azureAdScanning = FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled;
        string pathPrefix = General.PathPrefix();
        // The form's client ID is written into every jQuery selector that targets the form, so
        // validation and serialization follow whatever ID ASP.NET renders for it.
        string formId = Page.Form.ClientID;
        string encodedRecognitionName = HttpUtility.HtmlEncode(AssetRecognitionName);

        writer.Write("\n    <title>Server Options | Configuration</title>\n    <script type=\"text/javascript\">\n\n        var server = \"");
        writer.Write(HttpUtility.HtmlEncode(ServerName));
        writer.Write("\";\n        var fetcher = \"");
        writer.Write(HttpUtility.HtmlEncode(Fetcher));
        writer.Write("\";\n        var autoUpdateHistoryCount = \"");
        writer.Write(AutoUpdateHistoryCount);
        writer.Write("\";;\n        var autoUpdatesEnabled = \"");
        writer.Write(AreAutoUpdatesEnabled);
        writer.Write("\";\n        var firstLoad = true;\n        var sourceCheckboxId = \"\"; \n        var serverCount = \"");
        writer.Write(Servers.Count);
        writer.Write("\";\n        var autoUpdateMaintenancePeriodAsString = \"");
        writer.Write(HttpUtility.HtmlEncode(AutoUpdateMaintenancePeriod != null ? AutoUpdateMaintenancePeriod.ToString() : string.Empty));
        // On document ready the script hides the loading overlay, polls the update tables every 15
        // seconds, and marks the current server's menu link by matching its text. It also masks
        // the password box and runs each enable/disable check once, so the initial control states
        // match the checked boxes before anything changes.
        writer.Write("\";\n        \n        $(document).ready(function () {\n            HideLoading();\n            setInterval(pollAutoUpdateChanges, 15000);\n            $(\"#configcont\").css(\"margin-top\", (parseInt($(\"#selectserverd\").height()) - 20) + 'px');\n\n            //set menu act\n            $(\"#navigationLeft a#serveroptions\").addClass(\"active\");\n            $(\"#serveroptionstblleft a\").filter(function () {\n                return $(this).text().indexOf(server) >= 0;\n            }).first().addClass(\"active\");\n\n            $(\"#MainContent_MainContent_proxyPassword\").prop(\"value\", \"*****\");\n            $(\"#MainContent_MainContent_proxyPassword\").on(\"focus\", function (event) {\n                this.value = \"\";\n            });\n            \n            checkOrcheckboxes();\n            chkScanLogBoxes();\n            CheckDisabledADOptions();\n            CheckDisabledRenameDetection();\n            ");
        if (azureAdScanning)
        {
            writer.Write("\n                 CheckDisabledAzureAdOptions();\n            ");
        }
        // After the initial checks the script sets up validation and binds one delegated change
        // handler for every input inside the form. Every branch of that handler ends in postform,
        // except when a confirmation is declined.
        writer.Write("\n\n\n            if (autoUpdatesEnabled) {\n                checkCriticalUpdate();\n            }\n\n            pollAutoUpdateChanges();\n            toggleDisplayAutoUpdateData();\n\n            var form = $(\"#");
        writer.Write(formId);
        writer.Write("\");\n            form.validate({ errorLabelContainer: \"#FrmValError\" });\n\n            $(document).on('change', '#");
        writer.Write(formId);
        // Inside the OR group, or for DELCOMP, a box that has just been checked and whose ID
        // contains RM, DEL or EVUptime, or is one of the two remove-device IDs, waits for
        // CustomConfirmdialog. Yes recomputes the exclusive pairs, reruns the disabled-option
        // check for the box that changed, and posts. No unchecks the box again without posting.
        // DELCOMP gets its own question text, and sourceCheckboxId remembers which box started the
        // dialog.
        writer.Write(" input', function (eventObject) {\n                if ($(this).parent().hasClass(\"OR\") || $(this).prop(\"id\") == \"MainContent_MainContent_DELCOMP\") {\n                    var id = eventObject.target.id;\n                    if ($(\"#\" + id).prop(\"checked\") && (id.indexOf(\"RM\") != -1 || id.indexOf(\"DEL\") != -1 || id.indexOf(\"EVUptime\") != -1\n                        || id == \"MainContent_MainContent_RemoveNotFoundAzureAdDevices\" || id == \"MainContent_MainContent_RemoveDisabledAzureAdDevices\")) {\n\n                        sourceCheckboxId = id;\n                        var text = \"Are you sure you want to set this value to remove?\";\n                        if ($(this).prop(\"id\") == \"MainContent_MainContent_DELCOMP\") text = \"Are you sure you want to set this value to 'Permanently delete'?\";\n\n                        CustomConfirmdialog(text, function (data) {\n                            if (data) {\n                                checkOrcheckboxes();\n                                if (sourceCheckboxId === \"MainContent_MainContent_RMDICOMP\") CheckDisabledADOptions();\n                                ");
        if (azureAdScanning)
        {
            writer.Write("\n                                    if (sourceCheckboxId === \"MainContent_MainContent_RemoveDisabledAzureAdDevices\") CheckDisabledAzureAdOptions();\n                                ");
        }
        writer.Write("\n                                postform();\n                            }\n                            else {\n                                $(\"#\" + id).prop(\"checked\", false);\n                            }\n                            sourceCheckboxId = \"\";\n                        });\n\n                    } else {\n                        checkOrcheckboxes();\n                        if ($(this).prop(\"id\") === \"MainContent_MainContent_RMDICOMP\" || $(this).prop(\"id\") === \"MainContent_MainContent_SADDCOMP\") {\n                            CheckDisabledADOptions();\n                        }\n                        ");
        if (azureAdScanning)
        {
            writer.Write("\n                            if ($(this).prop(\"id\") === \"MainContent_MainContent_RemoveDisabledAzureAdDevices\" || $(this).prop(\"id\") === \"MainContent_MainContent_ScanDisabledAzureAdDevices\") {\n                                CheckDisabledAzureAdOptions();\n                            }\n                        ");
        }
        // The remaining branches route by ID. Proxy and Asset Radar boxes recompute their
        // dependent states, the scan log boxes rerun chkScanLogBoxes, the two update boxes run
        // their checks and a poll, and rename detection reruns its check; each branch then posts.
        // In the final else, a thread box below 1 or any empty value posts unchanged, leaving the
        // server to store 2 for ConcurrentThreads. A listen port outside 1 to 65535 is reset to
        // 9524 with an alert before posting.
        writer.Write("\n                        \n                        postform();\n                    }\n                } else if ($(this).prop(\"id\") == \"MainContent_MainContent_enableProxyAuth\" || $(this).prop(\"id\") == \"MainContent_MainContent_enableProxy\" || $(this).prop(\"id\") == \"MainContent_MainContent_NonActiveAssetRadarComp\" || $(this).prop(\"id\") == \"MainContent_MainContent_DelAssetRadarComp\") {\n                    checkOrcheckboxes();\n                    postform();\n                } else if ($(this).prop(\"id\") == \"MainContent_MainContent_KEEPSCANLOGS\" || $(this).prop(\"id\") == \"MainContent_MainContent_DELETESCANLOGS\") {\n                    chkScanLogBoxes();\n                    postform(); \n                } else if ($(this).prop(\"id\") == \"MainContent_MainContent_chkinstallnoncriticalupdates\") {\n                    checkNonCriticalUpdate();\n                    pollAutoUpdateChanges();\n                    postform();\n                } else if ($(this).prop(\"id\") == \"MainContent_MainContent_chkinstallcriticalupdates\") {\n                    checkCriticalUpdate();\n                    pollAutoUpdateChanges();\n                    postform();\n                }\n                else if ($(this).prop(\"id\") === \"MainContent_MainContent_renamedComputerDetection\") {\n                    CheckDisabledRenameDetection();\n                    postform();\n                } else {\n                    if ((($(this).prop(\"id\") == \"MainContent_MainContent_IPscanThreads\" || $(this).prop(\"id\") == \"MainContent_MainContent_ConcurrentThreads\" || $(this).prop(\"id\") == \"MainContent_MainContent_MaxDeploymentThreads\") && parseInt($(this).val()) < 1 || $(this).val() == \"\")) {\n                        postform();\n                    }\n                    else if ($(this).prop(\"id\") == \"MainContent_MainContent_Listenport\" && (parseInt($(this).val()) < 1 || parseInt($(this).val()) > 65535) || $(this).val() == \"\") {\n                        $(this).val(9524);\n                        CustomAlert('The listen port is a number between 1 and 65535.', 'Error', 'error');\n                        postform();\n                    }\n                    else if ($(this).prop(\"id\") == \"MainContent_MainContent_RMDICOMP\"\n                        || $(this).prop(\"id\") == \"MainContent_MainContent_SADDCOMP\"\n                        || $(this).prop('id') == \"MainContent_MainContent_SADDUSER\"\n                        || $(this).prop('id') == \"MainContent_MainContent_RMDIUSER\") {\n                        CheckDisabledADOptions();\n                        postform();\n                    }\n                    else if (");
        // The toggle is written into the script condition as a lowercase true or false literal.
        writer.Write(HttpUtility.HtmlEncode(azureAdScanning.ToString().ToLower()));
        // postform waits 500 ms and then runs effectivePost. effectivePost validates the form,
        // fills chkr and chksm through setChksm, serializes the form and posts it to this page for
        // the current server. Only after a successful post does it re-mask the password and ask
        // ServerOptionsActions whether the proxy password hash matches: an Emsg of "1" clears the
        // warning cell, and any other value shows the mismatch text. If validation fails, nothing
        // is posted.
        writer.Write(" \n                        && $(this).prop(\"id\") == \"MainContent_MainContent_RemoveDisabledAzureAdDevices\"\n                        || $(this).prop(\"id\") == \"MainContent_MainContent_ScanDisabledAzureAdDevices\"\n                        || $(this).prop('id') == \"MainContent_MainContent_ScanDisabledAzureAdUsers\"\n                        || $(this).prop('id') == \"MainContent_MainContent_RemoveDisabledAzureAdUsers\") {\n                        \n                        CheckDisabledAzureAdOptions();\n                        postform();\n                        \n                    }\n                    else if ($(this).prop(\"id\") == \"MainContent_MainContent_NumberOfDevicesToSetInterfaceAsUplink\") {\n                        postform();\n                    }\n                    else postform();\n                }\n            });\n\n            function postform() {\n                setTimeout(effectivePost, 500);\n            }\n\n            function effectivePost() {\n                form = $(\"#");
        writer.Write(formId);
        writer.Write("\");\n                form.validate({ errorLabelContainer: \"#FrmValError\" });\n                var isValid = form.valid();\n                if (isValid) {// Save Dialog\n                    setChksm();\n                    var postParams = $(\"#");
        writer.Write(formId);
        writer.Write("\").serialize();\n                    $.post(\"");
        writer.Write(pathPrefix);
        writer.Write("Configuration/ServerOptions/Default.aspx?server=\" + server, postParams)\n                        .fail(function (data) { CustomAlert(data.responseText, \"Error\", \"error\"); })\n                        .done(function () {\n                            $(\"#MainContent_MainContent_proxyPassword\").prop(\"value\", \"*****\");\n                            $.post(\"");
        writer.Write(pathPrefix);
        // The delete link refuses to post while this server shows a visible disable button for
        // warranty tracking or device recognition, and lists links to those sections instead.
        // Otherwise it asks for confirmation, posts to the link's URL, and on success navigates to
        // the server options root.
        writer.Write("Configuration/ServerOptions/ServerOptionsActions.aspx?action=testproxypasshash&servername=\" + server, function (data2) {\n                                data2 = JSON.parse(data2);\n                                if (data2.Error) {\n                                    CustomAlert(data2.Emsg, \"Error\", \"error\");\n                                } else {\n                                    if (data2.Emsg == \"1\") $('#proxyhashtd').html('');\n                                    else $('#proxyhashtd').html('<span style=\"color: #ff0000;\">Proxy server password and website hashes don\\'t match<\\/span>');\n                                }\n                            });\n                        });\n                } else {\n                    return false;\n                }\n            }\n\n            $(\".delserver\").on(\"click\", function (event) {\n                event.preventDefault();\n                var element = this;\n                var arrayOfErrors = new Array();\n                if ($('#disableWarrantyScanning').parent().css('display') !== 'none') {\n                    arrayOfErrors.push('<li><a id=\\\"gotowarranty\\\" href=\\\"#gotoWarrantyTracking\\\">Warranty tracking</a></li>');\n                }\n                if ($('#disableAssetRecognition').parent().css('display') !== 'none') {\n                    arrayOfErrors.push('<li><a id=\\\"gotoassetrecognition\\\" href=\\\"#gotoAssetRecognition\\\">");
        writer.Write(encodedRecognitionName);
        writer.Write("</a></li>');\n                }\n                if (arrayOfErrors.length === 0) {\n                    CustomConfirmdialog(\"Are you sure you want to delete this scan server?\",\n                        function(data) {\n                            if (data) {\n                                $.post(element.href,\n                                    function(data) {\n                                        data = JSON.parse(data);\n                                        if (data.Error) {\n                                            CustomAlert(data.Emsg, 'Error', 'error');\n                                        } \n                                        else window.location = \"");
        writer.Write(pathPrefix);
        // The two goto links trigger the first button of the dialog that holds DialogLoader2 and
        // then highlight the matching disable button. Links with the POST class send their URL by
        // post and show their rel text as the success message.
        writer.Write("Configuration/ServerOptions/\";\n                                    }).fail(function(data) {\n                                    CustomAlert(\"An error occurred while removing the scan server from the database\", \"Error\", \"error\");\n                                });\n                            }\n                        });\n                } else {\n                    CustomAlert('This server is currently used for <ul>'+arrayOfErrors.join('')+'</ul>');\n                }\n            });\n\n            $(document).on('click', '#gotoassetrecognition', function () {\n                $('#DialogLoader2').parent().find('.ui-dialog-buttonset button:first-child').trigger('click');\n                $('#disableAssetRecognition').effect('highlight', 2000);\n            });\n\n            $(document).on('click', '#gotowarranty', function () {\n                $('#DialogLoader2').parent().find('.ui-dialog-buttonset button:first-child').trigger('click');\n                $('#disableWarrantyScanning').effect('highlight', 2000);\n            });\n\n            $(\".POST\").on(\"click\", function (event) {\n                event.preventDefault();\n                var dit = this;\n\n                //show loading\n                ShowLoading();\n                $.post(dit.href, function (data) {\n                    HideLoading(); //hideloading\n                    CustomAlert(dit.rel, \"Rescan added to queue!\", \"info\");\n                }).fail(function (data) {\n                    HideLoading(); //hideloading\n                    CustomAlert(data.responseText, \"Error while saving!\", \"error\");\n                });\n            });\n\n            $(document).on('click', '#autoupdateinstallupdates', function (e) {\n                e.preventDefault();\n                $.get('");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=autoupdateinstallupdates&server=' + server);\n            });\n\n            $(document).on('click', '#autoupdatecheckforupdates', function (e) {\n                e.preventDefault();\n                $(this).attr('disabled');\n                $.get('");
        writer.Write(pathPrefix);
        // CheckDisabledADOptions stops each remove-disabled box and its SADD counterpart from
        // being set together: a checked box disables the other. Disabling a box that is checked
        // clicks it first, which fires the change handler and saves the unchecked state. The
        // enable helpers keep a box disabled while the matching non-active box is checked. The
        // Azure AD set follows the same rules, and both end by clearing firstLoad.
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=autoupdatecheckforupdates&server=' + server, pollAutoUpdateChanges);\n            });\n\n        });            \n\n        function htmlEncode(str) {\n            return String(str)\n                .replace(/&/g, '&amp;')\n                .replace(/\"/g, '&quot;')\n                .replace(/'/g, '&#39;')\n                .replace(/</g, '&lt;')\n                .replace(/>/g, '&gt;');\n        }\n        function ShowLoading() {\n            $(\"#loadingDialog\").show();\n            $(\"#loadingDialog2\").show();\n        }\n        function HideLoading() {\n            $(\"#loadingDialog\").hide();\n            $(\"#loadingDialog2\").hide();\n        }\n        function CheckDisabledADOptions() {\n            $(\"#MainContent_MainContent_RMDICOMP\").prop(\"checked\") ? disableSADDCOMP() : enableSADDCOMP();\n            $(\"#MainContent_MainContent_SADDCOMP\").prop(\"checked\") ? disableRMDICOMP() : enableRMDICOMP();\n            $(\"#MainContent_MainContent_RMDIUSER\").prop(\"checked\") ? disableSADDUSER() : enableSADDUSER();\n            $(\"#MainContent_MainContent_SADDUSER\").prop(\"checked\") ? disableRMDIUSER() : enableRMDIUSER();\n            window.firstLoad = false;\n        }\n        function disableSADDUSER() {\n            $('#MainContent_MainContent_SADDUSER').prop('disabled', true);\n        }\n\n        function enableSADDUSER() {\n            $('#MainContent_MainContent_SADDUSER').prop('disabled', false);\n        }\n\n        function disableRMDIUSER() {\n            $('#MainContent_MainContent_RMDIUSER').prop('disabled', true);\n        }\n\n        function enableRMDIUSER() {\n            $('#MainContent_MainContent_RMDIUSER').prop('disabled', false);\n        }\n\n        function CheckDisabledAzureAdOptions() {\n            $(\"#MainContent_MainContent_RemoveDisabledAzureAdDevices\").prop(\"checked\") ? disableScanDisabledAzureAdDevices() : enableScanDisabledAzureAdDevices();\n            $(\"#MainContent_MainContent_ScanDisabledAzureAdDevices\").prop(\"checked\") ? disableRemoveDisabledAzureAdDevices() : enableRemoveDisabledAzureAdDevices();\n            $(\"#MainContent_MainContent_RemoveDisabledAzureAdUsers\").prop(\"checked\") ? disableScanDisabledAzureAdUsers() : enableScanDisabledAzureAdUsers();\n            $(\"#MainContent_MainContent_ScanDisabledAzureAdUsers\").prop(\"checked\") ? disableRemoveDisabledAzureAdUsers() : enableRemoveDisabledAzureAdUsers();\n            window.firstLoad = false;\n        }\n\n        function disableScanDisabledAzureAdUsers() {\n            $('#MainContent_MainContent_ScanDisabledAzureAdUsers').prop('disabled', true);\n        }\n        function enableScanDisabledAzureAdUsers() {\n            $('#MainContent_MainContent_ScanDisabledAzureAdUsers').prop('disabled', false);\n        }\n\n        function disableRemoveDisabledAzureAdUsers() {\n            $('#MainContent_MainContent_RemoveDisabledAzureAdUsers').prop('disabled', true);\n        }\n        function enableRemoveDisabledAzureAdUsers() {\n            $('#MainContent_MainContent_RemoveDisabledAzureAdUsers').prop('disabled', false);\n        }\n\n        function disableScanDisabledAzureAdDevices() {\n            if ($('#MainContent_MainContent_ScanDisabledAzureAdDevices').prop('checked')) {\n                $('#MainContent_MainContent_ScanDisabledAzureAdDevices').click();\n            }\n\n            $('#MainContent_MainContent_ScanDisabledAzureAdDevices').prop('disabled', true);\n        }\n\n        function enableScanDisabledAzureAdDevices() {\n            if (!$('#MainContent_MainContent_SetDisabledAzureAdDevicesToNonActive').prop('checked')) {\n                $('#MainContent_MainContent_ScanDisabledAzureAdDevices').prop('disabled', false);\n            }\n        }\n\n        function disableRemoveDisabledAzureAdDevices() {\n            if ($('#MainContent_MainContent_RemoveDisabledAzureAdDevices').prop('checked')) {\n                $('#MainContent_MainContent_RemoveDisabledAzureAdDevices').click();\n            }\n\n            $('#MainContent_MainContent_RemoveDisabledAzureAdDevices').prop('disabled', true);\n        }\n\n        function enableRemoveDisabledAzureAdDevices() {\n            if (!$('#MainContent_MainContent_SetDisabledAzureAdDevicesToNonActive').prop('checked')) {\n                $('#MainContent_MainContent_RemoveDisabledAzureAdDevices').prop('disabled', false);\n            }\n        }\n\n        function CheckDisabledRenameDetection() {\n            if (!$('#MainContent_MainContent_renamedComputerDetection').prop('checked')) {\n                $('#MainContent_MainContent_renamedComputerDetectionWithoutMac').prop('checked', false).prop('disabled', true);\n            }\n            else {\n                $('#MainContent_MainContent_renamedComputerDetectionWithoutMac').prop('disabled', false);\n            }\n        }\n\n        function pollAutoUpdateChanges() {\n            if (!fetcher) {\n                getFetcher();\n            }\n            if (autoUpdatesEnabled && fetcher) {\n                $('#autoUpdateTablesWrapper').load('");
        // pollAutoUpdateChanges asks for the fetcher when none is known, but that request is
        // asynchronous. The table load in the same call therefore still sees the old value, and
        // only a later poll uses the new one. The tables reload only while updates are on and a
        // fetcher is set.
        writer.Write(pathPrefix);
        // Checking non-critical updates also checks critical updates. With more than one server
        // and no fetcher yet, the fetcher chooser opens. Servers.Count is written here as a bare
        // number, unlike the quoted serverCount variable.
        writer.Write("configuration/ServerOptions/AutoUpdateTables.aspx?server=' + server);\n            }\n        }\n        \n        function checkNonCriticalUpdate() {\n            if ($('#MainContent_MainContent_chkinstallnoncriticalupdates').prop('checked')) {\n                $('#MainContent_MainContent_chkinstallcriticalupdates').prop('checked', true);\n            }\n\n            toggleDisplayAutoUpdateData();\n            if (");
        writer.Write(Servers.Count);
        // Unchecking critical updates also unchecks non-critical updates. disableAutoUpdate then
        // clears the fetcher, the enabled flag and the maintenance text. Checking it shows the
        // update blocks and, with several servers and no fetcher, opens the chooser.
        writer.Write(" > 1 && (fetcher === null || fetcher === \"\")) {\n                chooseAutoUpdateFetcherPopup();\n            }\n        }\n        function checkCriticalUpdate() {\n            if ($('#MainContent_MainContent_chkinstallcriticalupdates').prop('checked') === false) {\n                $('#MainContent_MainContent_chkinstallnoncriticalupdates').prop('checked', false);\n                disableAutoUpdate();\n            }\n            else if ($('#MainContent_MainContent_chkinstallcriticalupdates').prop('checked') === true) {\n                toggleDisplayAutoUpdateData();\n                if (");
        writer.Write(Servers.Count);
        // The fetcher block shows only while critical updates are checked and more than one server
        // exists.
        writer.Write(" > 1 && (fetcher === null || fetcher === \"\")){\n                    chooseAutoUpdateFetcherPopup();\n                }\n            }\n        }\n        function disableAutoUpdate() {\n            fetcher = \"\";\n            autoUpdatesEnabled = false;\n            autoUpdateMaintenancePeriodAsString = \"\";\n            toggleDisplayAutoUpdateData();\n        }\n        function toggleDisplayFetcherData() {\n            if ($(\"#MainContent_MainContent_chkinstallcriticalupdates\").prop('checked') && ");
        writer.Write(Servers.Count);
        // With updates on, the available-updates list is shown only if its table has rows. With
        // updates off, that table is emptied and history is shown only for a positive count, after
        // first asking the server for the count when it is 0.
        writer.Write(" > 1) {\n                $('#Fetcher').show();\n            } else {\n                $('#Fetcher').hide();\n            }\n        }\n        function toggleDisplayAutoUpdateData() {\n            if ($(\"#MainContent_MainContent_chkinstallcriticalupdates\").prop('checked')) {\n                $('#autoUpdateTablesWrapper').show();\n                $('#AutoUpdateMaintenancePeriod').show();\n                $('#autoUpdateHistory').show();\n                $('#autoUpdateAvailability').show();\n                var tbody = $(\"#autoupdateavailableupdatetable tbody\");\n                if (tbody.children().length === 0) {\n                    $('#autoUpdateAvailable').hide();\n                } else {\n                    $('#autoUpdateAvailable').show();\n                }\n            } else {\n                $('#autoUpdateTablesWrapper').show();\n                $('#autoUpdateAvailability').hide();\n                $('#autoupdateavailableupdatetable tbody').empty();\n                $('#AutoUpdateMaintenancePeriod').hide();\n                if (autoUpdateHistoryCount === 0) {\n                     getAutoUpdateHistoryCount();\n                }\n                if (autoUpdateHistoryCount > 0) {\n                    $('#autoUpdateHistory').show();\n                } else {\n                    $('#autoUpdateHistory').hide();\n                }\n            }\n            toggleDisplayFetcherData();\n        }\n        function chooseAutoUpdateFetcherPopup() {\n            StandardDialog('");
        writer.Write(pathPrefix);
        // When a fetcher is chosen, the maintenance period is read back if one is already known,
        // and otherwise a default is set on the server. The dialog's cancel action unchecks both
        // update boxes, resets the client state and posts the cancel action.
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=addautoupdatefetcher&server=' + server, 'Choose Update Fetcher', function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                } else {\n                    fetcher = data.ReturnValue;\n                    $('#lblFetcherDetail').html(fetcher);\n                    if (autoUpdateMaintenancePeriodAsString) {\n                        setAutoUpdateDetails(false);\n                    } else {\n                        setAutoUpdateDetails(true);\n                    }\n                    toggleDisplayFetcherData();\n                }\n            }, undefined, undefined, undefined, {\n                cancelCloseAction: function () {\n                    if ($('#dialogCancel').prop('clicked', true)) {\n                        $('#MainContent_MainContent_chkinstallcriticalupdates').prop('checked', false);\n                        $('#MainContent_MainContent_chkinstallnoncriticalupdates').prop('checked', false);\n                        disableAutoUpdate();\n                        $.post(\"");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=cancelautoupdatefetcherpopup\");\n                    }\n                }\n            });\n        }\n        function setAutoUpdateDetails(setDefault) {\n            var functionToCall = setDefault ? \"setdefaultautoupdatemaintenanceperiod&server=\" + server : \"getautoupdatemaintenanceperiod&server=\" + server;\n            $.post(\"");
        writer.Write(pathPrefix);
        // The labels are filled only if an update box is still checked when the reply arrives, so
        // a reply that comes after unchecking changes nothing on the page.
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=\" + functionToCall, function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                } else {\n                    if ($('#MainContent_MainContent_chkinstallcriticalupdates').prop('checked') || $('#MainContent_MainContent_chkinstallnoncriticalupdates').prop('checked')) {\n                        var returnValues = data.ReturnValues;\n                        autoUpdateMaintenancePeriodAsString = returnValues[\"maintenancePeriodAsString\"];\n                        $('#lblAutoUpdateMaintenancePeriodDetail').html(autoUpdateMaintenancePeriodAsString);\n                        $('#lblAutoUpdateMaintenancePeriodDiff').html(returnValues[\"maintenancePeriodDiffAsString\"]);\n                        $('#AutoUpdateMaintenancePeriod').show();\n                    }\n                }\n            });\n        }\n        function getFetcher() {\n            $.post(\"");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=getfetcher\", function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                } else {\n                    fetcher = data.ReturnValue; \n                }\n            });\n        }\n        function getAutoUpdateHistoryCount() {\n            $.post(\"");
        writer.Write(pathPrefix);
        // getFetcher and getAutoUpdateHistoryCount change their variable only when the reply
        // arrives. On an error they show an alert and leave the variable as it was.
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=getautoupdatehistorycount&server=\" + server, function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return 0;\n                } else {\n                    autoUpdateHistoryCount = data.ReturnValue;\n                }\n            });\n        }    \n\n        $(document).on('click', '#autoupdatefetcher', function (e) { \n            e.preventDefault();           \n            StandardDialog('");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=addautoupdatefetcher&server=' + server, 'Choose Update Fetcher', function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                } else {\n                    fetcher = data.ReturnValue; \n                    $('#Fetcher').show();\n                    $('#lblFetcherDetail').html(fetcher);\n                } \n            });\n        });\n        $(document).on('click', '#autoupdatemaintenanceperiod', function (e) {\n            e.preventDefault();\n            StandardDialog('");
        writer.Write(pathPrefix);
        // Choosing a fetcher through the link shows the fetcher block at once, and the maintenance
        // hours dialog updates the same labels that setAutoUpdateDetails fills.
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=autoupdatemaintenanceperiod&server=' + server, 'Auto-update maintenance hours', function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                } else {\n                    var returnValues = data.ReturnValues;\n                    autoUpdateMaintenancePeriodAsString = returnValues[\"maintenancePeriodAsString\"];\n                    $('#lblAutoUpdateMaintenancePeriodDetail').html(autoUpdateMaintenancePeriodAsString);\n                    $('#lblAutoUpdateMaintenancePeriodDiff').html(returnValues[\"maintenancePeriodDiffAsString\"]);\n                    $('#AutoUpdateMaintenancePeriod').show();\n                }\n            });\n       });      \n        $(document).on('click', '#autoupdateinstallupdates', function (e) {\n           e.preventDefault();\n            StandardDialog('");
        writer.Write(pathPrefix);
        // serverCount is compared as the string "1". With exactly one server the fetcher chooser
        // never opens, so checking an update box goes straight to reading or setting the
        // maintenance period. checkOrcheckboxes then disables the partner of each checked box in
        // the RMADCOMP/NAADCOMP and RMDICOMP/NADICOMP pairs, and RMDICOMP also stays disabled
        // while SADDCOMP is checked.
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=autoupdateinstallupdates&server=' + server, 'Install Updates', function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                }\n            });\n        });\n        $(document).on('click', '#MainContent_MainContent_chkinstallcriticalupdates', function (e) {\n            if ($(\"#MainContent_MainContent_chkinstallcriticalupdates\").prop('checked')) {\n                autoUpdatesEnabled = true;\n                if (serverCount === \"1\") {\n                    if (autoUpdateMaintenancePeriodAsString) {\n                        setAutoUpdateDetails(false);\n                    } else {\n                        setAutoUpdateDetails(true);\n                    }\n                }\n            }\n        });\n        $(document).on('click', '#MainContent_MainContent_chkinstallnoncriticalupdates', function (e) {\n            if ($(\"#MainContent_MainContent_chkinstallnoncriticalupdates\").prop('checked')) {\n                $(\"#MainContent_MainContent_chkinstallnoncriticalupdates\").prop('checked', true);\n                autoUpdatesEnabled = true;\n                if (serverCount === \"1\") {\n                    if (autoUpdateMaintenancePeriodAsString) {\n                        setAutoUpdateDetails(false);\n                    } else {\n                        setAutoUpdateDetails(true);\n                    }\n                }\n            } else {\n                $(\"#MainContent_MainContent_chkinstallnoncriticalupdates\").prop('checked', false);\n            }\n        });\n\n        function checkOrcheckboxes() {\n\n            $(\"#MainContent_MainContent_RMADCOMP\").prop(\"checked\") ? $(\"#MainContent_MainContent_NAADCOMP\").prop('disabled', true) : $(\"#MainContent_MainContent_NAADCOMP\").prop('disabled', false);\n            $(\"#MainContent_MainContent_NAADCOMP\").prop(\"checked\") ? $(\"#MainContent_MainContent_RMADCOMP\").prop('disabled', true) : $(\"#MainContent_MainContent_RMADCOMP\").prop('disabled', false);\n\n            $(\"#MainContent_MainContent_RMDICOMP\").prop(\"checked\") ? $(\"#MainContent_MainContent_NADICOMP\").prop('disabled', true) : $(\"#MainContent_MainContent_NADICOMP\").prop('disabled', false);\n            $(\"#MainContent_MainContent_NADICOMP\").prop(\"checked\") ? $(\"#MainContent_MainContent_RMDICOMP\").prop('disabled', true) : ($(\"#MainContent_MainContent_SADDCOMP\").prop(\"checked\") ? $(\"#MainContent_MainContent_RMDICOMP\").prop('disabled', true) : $(\"#MainContent_MainContent_RMDICOMP\").prop('disabled', false));\n\n            ");
        // The same pairwise rule for the four device boxes is added to checkOrcheckboxes only when
        // the Azure AD toggle is on.
        if (azureAdScanning)
        {
            writer.Write("\n            $(\"#MainContent_MainContent_RemoveNotFoundAzureAdDevices\").prop(\"checked\")\n                ? $(\"#MainContent_MainContent_SetNotFoundAzureAdDevicesToNonActive\").prop('disabled', true)\n                : $(\"#MainContent_MainContent_SetNotFoundAzureAdDevicesToNonActive\").prop('disabled', false);\n\n            $(\"#MainContent_MainContent_SetNotFoundAzureAdDevicesToNonActive\").prop(\"checked\")\n                ? $(\"#MainContent_MainContent_RemoveNotFoundAzureAdDevices\").prop('disabled', true)\n                : $(\"#MainContent_MainContent_RemoveNotFoundAzureAdDevices\").prop('disabled', false);\n\n            $(\"#MainContent_MainContent_RemoveDisabledAzureAdDevices\").prop(\"checked\")\n                ? $(\"#MainContent_MainContent_SetDisabledAzureAdDevicesToNonActive\").prop('disabled', true)\n                : $(\"#MainContent_MainContent_SetDisabledAzureAdDevicesToNonActive\").prop('disabled', false);\n\n            $(\"#MainContent_MainContent_SetDisabledAzureAdDevicesToNonActive\").prop(\"checked\")\n                ? $(\"#MainContent_MainContent_RemoveDisabledAzureAdDevices\").prop('disabled', true)\n                : ($(\"#MainContent_MainContent_ScanDisabledAzureAdDevices\").prop(\"checked\")\n                    ? $(\"#MainContent_MainContent_RemoveDisabledAzureAdDevices\").prop('disabled', true)\n                    : $(\"#MainContent_MainContent_RemoveDisabledAzureAdDevices\").prop('disabled', false));\n            ");
        }
        // Unchecking enableProxy also unchecks and disables enableProxyAuth, and each field that
        // becomes disabled loses the verror class so no old error marking remains. Checking the
        // general Asset Radar non-active or delete box unchecks and disables its Unknown-only
        // counterpart. chkScanLogBoxes applies the two-level scan log gating.
        writer.Write("\n\n            if($('#MainContent_MainContent_enableProxy').prop('checked')) {\n                $(\"#MainContent_MainContent_enableProxyAuth\").prop('disabled', false);\n            }\n            else {\n                $(\"#MainContent_MainContent_enableProxyAuth\").prop('checked', false);\n                $(\"#MainContent_MainContent_enableProxyAuth\").prop('disabled', true);\n            }\n            \n            if ($(\"#MainContent_MainContent_enableProxyAuth\").prop(\"checked\") ) {\n                $(\"#MainContent_MainContent_proxyLogin\").prop('disabled', false);\n                $(\"#MainContent_MainContent_proxyPassword\").prop('disabled', false);\n                $(\"#MainContent_MainContent_proxyDomain\").prop('disabled', false);\n            } else {\n                $(\"#MainContent_MainContent_proxyLogin\").prop('disabled', true);\n                $(\"#MainContent_MainContent_proxyPassword\").prop('disabled', true);\n                $(\"#MainContent_MainContent_proxyDomain\").prop('disabled', true);\n                //remove required css\n                $(\"#MainContent_MainContent_proxyLogin\").removeClass('verror');\n                $(\"#MainContent_MainContent_proxyPassword\").removeClass('verror');\n                $(\"#MainContent_MainContent_proxyDomain\").removeClass('verror');\n            }\n\n            if ($(\"#MainContent_MainContent_enableProxy\").prop(\"checked\")) {\n                $(\"#MainContent_MainContent_proxyName\").prop('disabled', false);\n                $(\"#MainContent_MainContent_proxyPort\").prop('disabled', false);\n                $(\"#MainContent_MainContent_ProxyTimeout\").prop('disabled', false);\n            } else {\n                $(\"#MainContent_MainContent_proxyName\").prop('disabled', true);\n                $(\"#MainContent_MainContent_proxyPort\").prop('disabled', true);\n                $(\"#MainContent_MainContent_ProxyTimeout\").prop('disabled', true);\n\n                $(\"#MainContent_MainContent_proxyName\").removeClass('verror');\n                $(\"#MainContent_MainContent_proxyPort\").removeClass('verror');\n                $(\"#MainContent_MainContent_ProxyTimeout\").removeClass('verror');\n            }\n\n            if ($(\"#MainContent_MainContent_DelAssetRadarComp\").prop(\"checked\")) {\n                $(\"#MainContent_MainContent_DelAssetRadarCompUnknownOnly\").prop('disabled', true);\n                $(\"#MainContent_MainContent_DelAssetRadarCompUnknownOnly\").prop('checked', false);\n            }\n            else $(\"#MainContent_MainContent_DelAssetRadarCompUnknownOnly\").prop('disabled', false);\n\n            if ($(\"#MainContent_MainContent_NonActiveAssetRadarComp\").prop(\"checked\")) {\n                $(\"#MainContent_MainContent_NonActiveAssetRadarCompUnknownOnly\").prop('disabled', true);\n                $(\"#MainContent_MainContent_NonActiveAssetRadarCompUnknownOnly\").prop('checked', false);\n            }\n            else $(\"#MainContent_MainContent_NonActiveAssetRadarCompUnknownOnly\").prop('disabled', false); \n        }\n        \n        function chkScanLogBoxes() {\n            var checkbox = $(\"#MainContent_MainContent_KEEPSCANLOGS\");\n            var deleteChkBox = $(\"#MainContent_MainContent_DELETESCANLOGS\");\n            var deleteDaysBox = $(\"#MainContent_MainContent_KEEPSCANLOGSDAYS\");\n            \n            if (checkbox.prop(\"checked\")) {\n                deleteChkBox.prop('disabled', false);\n                deleteDaysBox.prop('disabled', false);\n            } else {\n                deleteChkBox.prop('disabled', true);\n                deleteChkBox.prop('checked', false);\n                deleteDaysBox.prop('disabled', true);\n\n                deleteDaysBox.removeClass('verror');\n            }\n            \n            if (deleteChkBox.prop(\"checked\")) {\n                deleteDaysBox.prop('disabled', false);\n            } else {\n                deleteDaysBox.prop('disabled', true);\n                deleteDaysBox.removeClass('verror');\n            }\n        }\n\n        function setChksm() {\n            $('#chkr').val('");
        // setChksm puts a random file name, fixed when the page is rendered, into chkr. It derives
        // chksm by joining the character codes, dividing by 15, dropping the first dot or comma
        // and keeping ten characters. For chkr "ab", codes 97 and 98 give "9798", which divided by
        // 15 is 653.2 and becomes "6532". The same chkr value is used for every save until the
        // page reloads.
        writer.Write(Path.GetRandomFileName());
        writer.Write("');\n            var chksm = $('#chkr').val();\n            var chksm2 = '';\n            for (var j = 0; j < chksm.length; j++) {\n                chksm2 += chksm.charCodeAt(j);\n            }\n            $('#chksm').val(((chksm2 / 15) + \"\").replace('.', '').replace(',', '').substring(0, 10));\n        }\n\n        function disableSADDCOMP() {\n            if ($('#MainContent_MainContent_SADDCOMP').prop('checked')) {\n                $('#MainContent_MainContent_SADDCOMP').click();\n            }\n\n            $('#MainContent_MainContent_SADDCOMP').prop('disabled', true);\n        }\n\n        function enableSADDCOMP() {\n            if (!$('#MainContent_MainContent_NADICOMP').prop('checked')) {\n                $('#MainContent_MainContent_SADDCOMP').prop('disabled', false);\n            }\n        }\n\n        function disableRMDICOMP() {\n            if ($('#MainContent_MainContent_RMDICOMP').prop('checked')) {\n                $('#MainContent_MainContent_RMDICOMP').click();\n            }\n\n            $('#MainContent_MainContent_RMDICOMP').prop('disabled', true);\n        }\n\n        function enableRMDICOMP() {\n            if (!$('#MainContent_MainContent_NADICOMP').prop('checked')) {\n                $('#MainContent_MainContent_RMDICOMP').prop('disabled', false);\n            }\n        }\n        \n        $(document).on('click', '#disableAssetRecognition', function (e) {\n            e.preventDefault();\n            CustomConfirmdialog('Are you sure you want to disable ");
        writer.Write(encodedRecognitionName);
        writer.Write("?', function (data) {\n                if (data) {\n                    $.post('");
        writer.Write(pathPrefix);
        writer.Write("Prerequisites/PrerequisitesCheck.aspx', { type: '1', servername: '");
        // The server name is URL-encoded for the post parameters and HTML-encoded for the dialog
        // title, matching how each is used.
        writer.Write(HttpUtility.UrlEncode(ServerName));
        // After disabling or enabling device recognition, the script swaps the two visible blocks
        // and removes the Currently link without reloading the page.
        writer.Write("', action: 'disable' }, function (data) {\n                        data = JSON.parse(data);\n                        if (data.Error) {\n                            CustomAlert(data.Emsg, 'Error', 'error');\n                        }\n                        else {\n                            $('#disableAssetRecognition').parent().hide();\n                            $('#enableAssetRecognition').parent().show();\n                            $('#currentRecognitionPerformer').remove();\n                        }\n                    });\n                }\n                else return false;\n            });\n        });\n        $(document).on('click', '#enableAssetRecognition', function (e) {\n            e.preventDefault();\n            StandardDialog('");
        writer.Write(pathPrefix);
        writer.Write("Prerequisites/PrerequisitesCheck.aspx?action=checkprerequisites&servername=");
        writer.Write(HttpUtility.UrlEncode(ServerName));
        writer.Write("&type=1', 'Enable ");
        writer.Write(encodedRecognitionName);
        writer.Write(" on ");
        writer.Write(HttpUtility.HtmlEncode(ServerName));
        writer.Write("', function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                } else {\n                    $('#disableAssetRecognition').parent().show();\n                    $('#enableAssetRecognition').parent().hide();\n                    $('#currentRecognitionPerformer').remove();\n                }\n            });\n        });\n\n        $(document).on('click', '#disableWarrantyScanning', function (e) {\n            e.preventDefault();\n            CustomConfirmdialog('Are you sure you want to disable warranty tracking?', function (data) {\n                if (data) {\n                    $.post('");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=disablewarrantyscanning', {servername: '");
        writer.Write(HttpUtility.UrlEncode(ServerName));
        // Disabling warranty tracking also marks every warrantyAction button disabled, and
        // enabling it removes that mark. This matches the initial state
        // RenderRecognitionAndWarranty writes.
        writer.Write("'}, function (data) {\n                        data = JSON.parse(data);\n                        if (data.Error) {\n                            CustomAlert(data.Emsg, 'Error', 'error');\n                        }\n                        else {\n                            $('#disableWarrantyScanning').parent().hide();\n                            $('#enableWarrantyScanning').parent().show();\n                            $('.warrantyAction').attr('disabled', 'disabled');\n                            $('#currentWarrantyTracker').remove();\n                        }\n                    });\n                }\n                else return false;\n            });\n        });\n\n        $(document).on('click', '#enableWarrantyScanning', function (e) {\n            e.preventDefault();\n            StandardDialog('");
        writer.Write(pathPrefix);
        writer.Write("configuration/ServerOptions/ServerOptionsActions.aspx?action=checkwarrantyprerequisites&servername=");
        writer.Write(HttpUtility.UrlEncode(ServerName));
        writer.Write("', 'Enable warranty tracking on ");
        writer.Write(HttpUtility.HtmlEncode(ServerName));
        writer.Write("', function (data) {\n                data = JSON.parse(data);\n                if (data.Error) {\n                    CustomAlert(data.Emsg, 'Error', 'error');\n                    return false;\n                } else {\n                    $('#disableWarrantyScanning').parent().show();\n                    $('#enableWarrantyScanning').parent().hide();\n                    $('.warrantyAction').removeAttr('disabled');\n                    $('#currentWarrantyTracker').remove();\n                }\n            });\n        });\n\n    </script>\n");
    }

    /// <summary>
    /// Writes the loading overlay, which the script hides when the page is ready and shows during
    /// POST-link requests. Then come the tabs when more than one server exists, followed by the
    /// four sections in page order. Within a section, header divs are closed by WriteOnlineHelp
    /// rather than by the section's own markup.
    /// </summary>
    private void RenderMainContent(HtmlTextWriter writer, Control container)
    {
        string pathPrefix = General.PathPrefix();
        bool multipleServers = Servers.Count > 1;

        writer.Write("\n    <div id='loadingDialog' class='ui-widget-overlay' style='position:fixed;text-align: center; width: 100%; height: 100%; z-index: 1001;'></div>\n<div id='loadingDialog2' style='padding: 5px;border: 1px solid black; background-color: white;color: black; font-size: 20px;position:fixed;top:50%;left:40%; z-index: 1009;'><img style='float:left;margin-right:5px;' src='");
        writer.Write(pathPrefix);
        writer.Write("images/loading.gif' /><div style='float:left;'>Processing ...</div></div>\n \n         ");

        if (multipleServers)
        {
            RenderServerTabs(writer, pathPrefix);
        }

        RenderCleanupOptions(writer, pathPrefix, multipleServers);
        RenderProxyOptions(writer, pathPrefix);
        RenderRecognitionAndWarranty(writer, pathPrefix);
        RenderServiceOptions(writer, pathPrefix, multipleServers);
    }

    /// <summary>
    /// Writes one tab per server in list order, drawing as selected the tab whose name matches
    /// ServerName without regard to case. When the query names no listed server, no tab is selected
    /// and no delete link is written.
    /// </summary>
    private void RenderServerTabs(HtmlTextWriter writer, string pathPrefix)
    {
        writer.Write("\n        <div class=\"scanningblock\" style=\"width: 100%; padding-right: 0;\">\n            <div id=\"SelectServerTab\" style=\"margin-left: -9px; margin-top: 0px;width:100%\">\n                <div class=\"menubar\" id=\"MainContent_Div1\">\n                    <div id=\"menuheader\">\n                        <div>\n                            <div id=\"selectserverd\" style=\"float: left;\">\n                                <div style=\"width: 2px; float: left;\">\n                                </div>\n                                ");
        foreach (ScanServer scanServer in Servers)
        {
            bool selected = string.Equals(scanServer.ServerName, ServerName, StringComparison.InvariantCultureIgnoreCase);
            WriteServerTab(writer, pathPrefix, scanServer.ServerName, selected);
        }
        writer.Write("\n                            </div>\n                        </div>\n                        <div class=\"clearall\">\n                        </div>\n                    </div>\n                </div>\n            </div>\n        </div>\n        <br class=\"clear\" />\n        <br />\n        ");
    }

    /// <summary>
    /// Writes the asset, user and group, history, and scan logging sections. Two feature toggles
    /// decide which checkboxes are written. A checkbox that is not written is missing from the
    /// form, so it is never posted and the script's lookups for it find nothing. The extra top
    /// border is only needed when the tab strip sits above.
    /// </summary>
    private void RenderCleanupOptions(HtmlTextWriter writer, string pathPrefix, bool multipleServers)
    {
        bool azureAdScanning = FeatureTogglesProvider.IsMsGraphAzureAdScanningEnabled;
        bool adGroupsCleanup = FeatureTogglesProvider.IsAdGroupsCleanupEnabled;

        writer.Write("\n        <div class=\"config\" id=\"configcont\">\n        <div class=\"configbartop\" ");
        if (multipleServers)
        {
            writer.Write("style=\"border-top: 1px solid #B6B6B6;\" ");
        }
        writer.Write(">\n            Asset Cleanup Options ");
        WriteOnlineHelp(writer, pathPrefix, CleanupHelpUrl);
        writer.Write("<img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\" width=\"16\" height=\"16\" align=\"absbottom\" />\n        <span style=\"color: #3300FF\">Cleanup actions run when the service starts recurring every\n            24 hours.</span><br />\n        <br />\n        <h3>General</h3>\n        ");
        MAKEACTIVE.RenderControl(writer);
        writer.Write("\n        <br class=\"clear\" />\n        </div>\n        ");
        NACOMP.RenderControl(writer);
        writer.Write("\n        ");
        NACOMPDAYS.RenderControl(writer);
        writer.Write("\n        <label>\n            days.</label>\n        <br class=\"clear\" />\n        ");
        DELCOMP.RenderControl(writer);
        writer.Write("\n        ");
        DELCOMPDAYS.RenderControl(writer);
        writer.Write("\n        <label>\n            days.</label>\n        <br class=\"clear\" />\n\n        <h3>Asset Radar</h3>\n        ");

        NonActiveAssetRadarComp.RenderControl(writer);
        writer.Write("\n        ");
        NonActiveAssetRadarCompDays.RenderControl(writer);
        writer.Write("<label> days.</label>");
        WriteInfoBalloon(writer, pathPrefix, "This option will set assets only discovered by Asset Radar (and by no other scanning) of any asset type to non-active");
        writer.Write("<br class=\"clear\" />\n        ");
        DelAssetRadarComp.RenderControl(writer);
        writer.Write("\n        ");
        DelAssetRadarDays.RenderControl(writer);
        writer.Write("<label> days.</label>");
        WriteInfoBalloon(writer, pathPrefix, "This option will delete assets only discovered by Asset Radar (and by no other scanning) of any asset type");
        writer.Write("<br class=\"clear\" />\n        ");
        NonActiveAssetRadarCompUnknownOnly.RenderControl(writer);
        writer.Write("\n        ");
        NonActiveAssetRadarCompUnknownOnlyDays.RenderControl(writer);
        writer.Write("<label> days.</label>");
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br /> 'Set Asset Radar assets to non-active if not seen in the last x days'");
        writer.Write("<br class=\"clear\" />\n        ");
        DelAssetRadarCompUnknownOnly.RenderControl(writer);
        writer.Write("\n        ");
        DelAssetRadarCompUnknownOnlyDays.RenderControl(writer);
        writer.Write("<label> days.</label>");
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br /> 'Permanently delete Asset Radar assets if not seen in the last x days'");
        writer.Write("<br class=\"clear\" />\n    \n        <h3>On-premises Active Directory</h3>\n        ");

        RMADCOMP.RenderControl(writer);
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br />'Set computers to non-active if not found in on-premises Active Directory'");
        writer.Write("<br class=\"clear\" />\n        ");
        NAADCOMP.RenderControl(writer);
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br />'Remove computers not found in on-premises Active Directory from the Ralvorix database'");
        writer.Write("<br class=\"clear\" />\n        ");
        RMDICOMP.RenderControl(writer);
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if one of the following incompatible options is enabled: <br/> 'Scan computers that are disabled in on-premises Active Directory' <br /> 'Set computers to non-active if disabled in on-premises Active Directory'");
        writer.Write("<label ID=\"DADRMDICOMPWarning\" style=\"display: none; color:gray\">This setting conflicts with settings in the On-premises Active Directory Scanning Options ('Scan computers that are disabled in on-premises Active Directory') and settings in the Asset Cleanup Options ('Set computers to non-active if disabled in on-premises Active Directory'). Confirmation will disable both options.</label>\n        <br class=\"clear\" />\n        ");
        NADICOMP.RenderControl(writer);
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br /> 'Remove computers disabled in on-premises Active Directory from the Ralvorix database'");
        writer.Write("<br class=\"clear\" />\n\n            ");

        // When the toggle is on, the four device checkboxes are written between an opening HTML
        // comment marker here and the closing marker after SetDisabledAzureAdDevicesToNonActive.
        // The browser therefore shows none of them, and they are not part of the posted form.
        if (azureAdScanning)
        {
            writer.Write("\n\n                <!-- Commented out as part of LAN-12995 as Azure AD Device scanning has to be reworked\n        <h3>Azure Active Directory</h3>\n        ");
            RemoveNotFoundAzureAdDevices.RenderControl(writer);
            WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br />'Set devices to non-active if not found in Azure Active Directory'");
            writer.Write("<br class=\"clear\" />\n        ");
            SetNotFoundAzureAdDevicesToNonActive.RenderControl(writer);
            WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br />'Remove devices not found in Azure Active Directory from the Ralvorix database'");
            writer.Write("<br class=\"clear\" />\n        ");
            RemoveDisabledAzureAdDevices.RenderControl(writer);
            WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if one of the following incompatible options is enabled: <br/> 'Scan devices that are disabled in Azure Active Directory' <br /> 'Set devices to non-active if disabled in Azure Active Directory'");
            writer.Write("<label ID=\"RemoveNonActiveAzureAdDevicesWarning\" style=\"display: none; color:gray\">This setting conflicts with settings in the Azure Active Directory Scanning Options ('Scan computers that are disabled in Azure Active Directory') and settings in the Asset Cleanup Options ('Set devices to non-active if disabled in Azure Active Directory'). Confirmation will disable both options.</label>\n        <br class=\"clear\" />\n        ");
            SetDisabledAzureAdDevicesToNonActive.RenderControl(writer);
            WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br /> 'Remove devices disabled in Azure Active Directory from the Ralvorix database'");
            writer.Write("<br class=\"clear\" /> -->\n        ");
        }

        writer.Write("\n\n        <h3>SCCM</h3>\n        ");
        DELSCCMCOMP.RenderControl(writer);
        writer.Write("\n        ");
        DELSCCMCOMPDAYS.RenderControl(writer);
        writer.Write("<label> days.</label>\n\n        <div class=\"configbar\">\n            User");
        // The title reads User Cleanup Options, or User and Group Cleanup Options when group
        // cleanup is on. The on-premises group checkbox below follows the same toggle.
        if (adGroupsCleanup)
        {
            writer.Write(" and Group");
        }
        writer.Write(" Cleanup Options ");
        WriteOnlineHelp(writer, pathPrefix, CleanupHelpUrl);
        writer.Write("\n        <h3>On-premises Active Directory</h3>\n        ");
        RMADUSER.RenderControl(writer);
        writer.Write("\n        <br class=\"clear\" />\n        ");
        RMDIUSER.RenderControl(writer);
        WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br /> 'Scan users that are disabled in on-premises Active Directory'");
        writer.Write("<br class=\"clear\" />\n        ");
        if (adGroupsCleanup)
        {
            RemoveNotFoundAdGroups.RenderControl(writer);
            writer.Write("\n            <br class=\"clear\" />\n        ");
        }
        // The Azure AD user block needs the Azure AD toggle, and its group checkbox also needs the
        // group cleanup toggle.
        if (azureAdScanning)
        {
            writer.Write("\n            <h3>Azure Active Directory</h3>\n            ");
            RemoveNotFoundAzureAdUsers.RenderControl(writer);
            writer.Write("\n            <br class=\"clear\" />\n            ");
            RemoveDisabledAzureAdUsers.RenderControl(writer);
            WriteInfoBalloon(writer, pathPrefix, "This option will automatically be disabled if the following incompatible option is enabled: <br /> 'Scan users that are disabled in Azure Active Directory'");
            writer.Write("<br class=\"clear\" />\n            ");
            if (adGroupsCleanup)
            {
                RemoveNotFoundAzureAdGroups.RenderControl(writer);
                writer.Write("\n                <br class=\"clear\" />\n            ");
            }
        }

        writer.Write("\n\n        <div class=\"configbar\">\n            History Cleanup Options ");
        WriteOnlineHelp(writer, pathPrefix, CleanupHelpUrl);
        DELHIST.RenderControl(writer);
        writer.Write("\n        ");
        DELHISTDAYS.RenderControl(writer);
        writer.Write("\n        <label>\n            days.</label>\n");
        WriteDaysSetting(writer, "Delete eventlog entries after", DELEVENTDAYS);
        WriteDaysSetting(writer, "Delete serverlog entries after", DELSYSLOGDAYS);
        WriteDaysSetting(writer, "Delete logon information after", DELLOGONINFO);
        // This info icon is written inline; unlike WriteInfoBalloon output, it also carries an
        // empty alt attribute.
        writer.Write("        <img class=\"infoImageBalloon\" style=\"cursor: help;\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/unknown16.png\" width=\"14\" height=\"14\" rel=\"1Deletes logon information of assets running Windows and Linux.\" alt=\"\"/>\n");
        WriteDaysSetting(writer, "Delete uptime data after", DELUptimeDays);
        WriteDaysSetting(writer, "Delete deployment logs after", DELDEPLOYMENTLOGDAYS);
        WriteDaysSetting(writer, "Delete configurations logs older than", delconfigurationlogdays);
        WriteDaysSetting(writer, "Delete Ralvorix login logs after", delloginlogdays);
        WriteDaysSetting(writer, "Delete performance counter data after", delPerformanceCounterDays);
        WriteDaysSetting(writer, "Delete Windows cluster logs after", delWindowsClusterLogsDays);
        WriteDaysSetting(writer, "Delete Hyper-V logs after", delHyperVLogsDays);
        WriteDaysSetting(writer, "Delete Asset Radar logs after", DelAssetRadarLogDays);
        WriteDaysSetting(writer, "Delete unique records from already removed data after", UniTableCleanupDays);
        // The LAPS row needs both LAPS toggles. Without them, DelLapsDays is still created but
        // never written, so its value is never posted.
        if (FeatureTogglesProvider.IsLapsEnabled && FeatureTogglesProvider.IsViewLapsEnabled)
        {
            writer.Write("\n            <br class=\"clear\" />\n            <label title=\"Local Administrator Password Solution\">Delete expired LAPS credentials after</label>\n            ");
            DelLapsDays.RenderControl(writer);
            writer.Write("\n            <label> days.</label>\n        ");
        }

        writer.Write("\n\n        <br class=\"clear\" />\n        <div class=\"configbar\">Scan Logging ");
        WriteOnlineHelp(writer, pathPrefix, "http://help.example/kb/145/enabling-scan-logging.html");
        writer.Write("<table>\n            <tr>\n                <td>\n                    ");
        KEEPSCANLOGS.RenderControl(writer);
        writer.Write("\n                </td>\n            </tr>\n            <tr>\n                <td>\n                    ");
        DELETESCANLOGS.RenderControl(writer);
        writer.Write("\n                    ");
        KEEPSCANLOGSDAYS.RenderControl(writer);
        writer.Write("\n                    <label> days</label>\n                </td>\n            </tr>\n        </table>\n");
    }

    /// <summary>
    /// Writes the proxy section as a fixed table; enabling and disabling its fields is left to
    /// checkOrcheckboxes in the script. The feature list is static text, with the recognition name
    /// encoded like everywhere else.
    /// </summary>
    private void RenderProxyOptions(HtmlTextWriter writer, string pathPrefix)
    {
        writer.Write("        <br class=\"clear\" />\n        <div class=\"configbar\">Proxy Server</div>\n        <table>\n            <tbody>\n                <tr>\n                    <td style=\"vertical-align: top;\" width=\"16\">\n                        <img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\" width=\"16\" height=\"16\" align=\"absbottom\">\n                    </td>\n                    <td colspan=\"2\">\n                        <div style=\"color: #3300FF; margin-top: 2px;\">\n                            <span>The proxy server settings are only relevant for the following features</span>\n                            <ul style=\"margin: 5px 0px 0px 27px; padding: 0px;\">\n                                <li>AWS cloud scanning</li>\n                                <li>Azure Active Directory scanning</li>\n                                <li>Chrome OS device scanning</li>\n                                <li>");
        writer.Write(HttpUtility.HtmlEncode(AssetRecognitionName));
        writer.Write("</li>\n                                <li>Intune scanning</li>\n                                <li>Ralvorix local web console: RSS reader widget</li>\n                                <li>Ralvorix LsAgent Relay syncing</li>\n                                <li>");
        writer.Write(HttpUtility.HtmlEncode("Microsoft 365"));
        writer.Write(" scanning</li>\n                                <li>VMware AirWatch scanning</li>\n                                <li>Warranty scanning</li>\n                            </ul>\n                        </div>\n                    </td>\n                </tr>\n            </tbody>\n        </table>\n        <br class=\"clear\" />\n        <table>\n            <tr>\n                <td colspan=\"3\">");
        enableProxy.RenderControl(writer);
        writer.Write("</td>\n            </tr>\n            <tr>\n                <td><label>Proxy server: </label></td>\n                <td colspan=\"2\">");
        proxyName.RenderControl(writer);
        writer.Write(" </td>\n            </tr>\n            <tr>\n                <td><label>Proxy port: </label></td>\n                <td colspan=\"2\">");
        proxyPort.RenderControl(writer);
        writer.Write("</td>\n            </tr>\n            <tr>\n                <td><label>Timeout in seconds: </label></td>\n                <td colspan=\"2\">");
        ProxyTimeout.RenderControl(writer);
        writer.Write("</td>\n            </tr>\n\n            <tr>\n                <td colspan=\"3\">");
        enableProxyAuth.RenderControl(writer);
        writer.Write("</td>\n            </tr>\n            <tr>\n                <td><label>Username: </label></td>\n                <td>");
        proxyLogin.RenderControl(writer);
        writer.Write("</td>\n                <td></td>\n            </tr>\n            <tr>\n                <td><label>Password: </label></td>\n                <td> ");
        proxyPassword.RenderControl(writer);
        writer.Write(" </td>\n                <td id=\"proxyhashtd\">");
        proxyhash.RenderControl(writer);
        writer.Write("</td>\n            </tr>\n            <tr>\n                <td> <label>Domain: </label></td>\n                <td> ");
        proxyDomain.RenderControl(writer);
        writer.Write("</td>\n                <td></td>\n            </tr>\n        </table>\n        <br class=\"clear\" />\n");
    }

    /// <summary>
    /// Writes both recognition blocks and both warranty blocks every time, hiding one block of each
    /// pair with an inline style. This lets the script swap them after enabling or disabling
    /// without a reload.
    /// </summary>
    private void RenderRecognitionAndWarranty(HtmlTextWriter writer, string pathPrefix)
    {
        string encodedRecognitionName = HttpUtility.HtmlEncode(AssetRecognitionName);

        writer.Write("    \n        <div class=\"configbar\">\n            <span>");
        writer.Write(encodedRecognitionName);
        writer.Write("\n                <a href=\"https://help.example/knowledgebase/credential-free-device-recognition/\" class=\"onlinehelp\" target=\"_blank\">\n                    <img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/linkext.png\" width=\"15\" height=\"10\" style=\"padding-right: 2px;\" />Online Help\n                </a>\n            </span>\n            <span style=\"top: -88px; display: block; position:relative\" id=\"gotoAssetRecognition\"/>\n        </div>\n        <img width=\"16\" height=\"16\" align=\"absbottom\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\">\n        <span style=\"color: #3300FF\">");
        writer.Write(encodedRecognitionName);
        writer.Write(" can only be enabled on <strong>one</strong> scanserver.</span>\n        <br />\n        <br />\n\n        ");

        // Only the first flagged server in list order counts as the performer. For servers A and B
        // with A flagged: on B's page the not-performing block is visible with a link to A, and on
        // A's page the performing block is visible.
        ScanServer recognitionServer = Servers.FirstOrDefault(x => x.EnableAssetRecognition == true);
        bool isRecognitionServer = recognitionServer != null &&
                                   string.Equals(recognitionServer.ServerName, ServerName, StringComparison.InvariantCultureIgnoreCase);

        writer.Write("\n\n        <div ");
        if (!isRecognitionServer)
        {
            writer.Write("style=\"display: none;\"");
        }
        writer.Write(">\n            <div>\n                <img alt=\"\" width=\"16\" height=\"16\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/check-circle.png\" align=\"absbottom\"/>&nbsp;\n                This server is performing ");
        writer.Write(encodedRecognitionName);
        writer.Write(".\n            </div>\n            <br/>\n            <a href=\"#\" id=\"disableAssetRecognition\" class=\"btn\"><img alt=\"\" width=\"10\" height=\"10\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/scannow.png\" style=\"padding-top:2px\"/>&nbsp;Disable ");
        writer.Write(encodedRecognitionName);
        writer.Write(" on this server</a>\n        </div>\n\n        <div ");
        if (isRecognitionServer)
        {
            writer.Write("style=\"display: none;\"");
        }
        writer.Write(">\n            <div>\n                <img alt=\"\" width=\"16\" height=\"16\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/cross-circle.png\" align=\"absbottom\"/>&nbsp;\n                This server is not performing ");
        writer.Write(encodedRecognitionName);
        writer.Write(". ");
        if (!isRecognitionServer && recognitionServer != null)
        {
            writer.Write("<span id=\"currentRecognitionPerformer\">Currently: <a href=\"");
            writer.Write(pathPrefix);
            writer.Write("Configuration/ServerOptions/Default.aspx?server=");
            writer.Write(HttpUtility.HtmlEncode(recognitionServer.ServerName));
            // The link to the performing server carries a #gotoassetrecognition fragment; the
            // warranty link below has none.
            writer.Write("#gotoassetrecognition\">");
            writer.Write(HttpUtility.HtmlEncode(recognitionServer.ServerName));
            writer.Write("</a>.");
        }
        writer.Write("</span>\n            </div>\n            <br/>\n            <a href=\"#\" id=\"enableAssetRecognition\" class=\"btn\"><img alt=\"\" width=\"10\" height=\"10\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/scannow.png\" style=\"padding-top:2px\"/>&nbsp;Enable ");
        writer.Write(encodedRecognitionName);
        writer.Write(" on this server</a>\n        </div>\n\n        <br class=\"clear\"/>\n\n        <div class=\"configbar\">\n            <span>\n                Warranty tracking&nbsp;\n                <a href=\"https://help.example/knowledgebase/scanning-warranty-information/\" class=\"onlinehelp\" target=\"_blank\">\n                    <img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/linkext.png\" width=\"15\" height=\"10\" style=\"padding-right: 2px;\" />Online Help\n                </a>\n            </span>\n            <span style=\"top: -88px; display: block;position:relative\" id=\"gotoWarrantyTracking\"></span>\n        </div> \n        <img width=\"16\" height=\"16\" align=\"absbottom\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\">\n        <span style=\"color: #3300FF\">Warranty tracking can only be enabled on <strong>one</strong> scanserver.</span>\n        <br />\n        <br />\n        ");
        // Runs only when no cloud overview could be read at construction. The info block page is
        // executed with display 1, type 0 and the lifecycle block's id in its query.
        if (!HasCloudConfiguration)
        {
            Server.Execute(pathPrefix + "InfoBlock.aspx?display=1&type=" + 0 + "&static=" +
                           LS.Models.InfoBlocks.StaticInfoBlock.LifecycleData.InfoBlockId);
        }
        writer.Write("\n        Warranty tracking connects to the manufacturer website to download asset warranty information.<br />\n        If your server doesn't have a direct internet connection you might need to configure a proxy server.\n        <br />\n        <br class=\"clear\" />\n    \n        ");

        // Warranty uses the same first-flagged rule as recognition, based on
        // EnableWarrantyScanning.
        ScanServer warrantyServer = Servers.FirstOrDefault(x => x.EnableWarrantyScanning);
        bool isWarrantyServer = warrantyServer != null &&
                                string.Equals(warrantyServer.ServerName, ServerName, StringComparison.InvariantCultureIgnoreCase);

        writer.Write("\n\n        <div ");
        if (!isWarrantyServer)
        {
            writer.Write("style=\"display: none;\"");
        }
        writer.Write(">\n            <div>\n                <img alt=\"\" width=\"16\" height=\"16\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/check-circle.png\" align=\"absbottom\"/>&nbsp;\n                This server is tracking warranty.\n            </div>\n            <br/>\n            <a href=\"#\" id=\"disableWarrantyScanning\" class=\"btn\"><img alt=\"\" width=\"10\" height=\"10\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/scannow.png\" style=\"padding-top:2px\"/>&nbsp;Disable warranty tracking on this server</a>\n        </div>\n\n        <div ");
        if (isWarrantyServer)
        {
            writer.Write("style=\"display: none;\"");
        }
        writer.Write(">\n            <div>\n                <img alt=\"\" width=\"16\" height=\"16\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/cross-circle.png\" align=\"absbottom\"/>&nbsp;\n                This server is not tracking warranty. ");
        if (!isWarrantyServer && warrantyServer != null)
        {
            writer.Write("<span id=\"currentWarrantyTracker\">Currently: <a href=\"");
            writer.Write(pathPrefix);
            writer.Write("Configuration/ServerOptions/Default.aspx?server=");
            writer.Write(HttpUtility.HtmlEncode(warrantyServer.ServerName));
            writer.Write("\">");
            writer.Write(HttpUtility.HtmlEncode(warrantyServer.ServerName));
            writer.Write("</a>.");
        }
        writer.Write("</span>\n            </div>\n            <br/>\n            <a href=\"#\" id=\"enableWarrantyScanning\" class=\"btn\"><img alt=\"\" width=\"10\" height=\"10\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/scannow.png\" style=\"padding-top:2px\"/>&nbsp;Enable warranty tracking on this server</a>\n        </div>\n\n        <br class=\"clear\"/>\n        <br />\n        <a class=\"POST btn warrantyAction\" rel=\"All failed warranties are added to the scanqueue.\" href=\"");
        writer.Write(pathPrefix);
        writer.Write("Scanning/ScanningMethods/ScanningServerActions.aspx?action=rescanfailedwarranties\" ");
        // Both rescan links get a disabled attribute when no server tracks warranty. The script's
        // disable and enable actions add or remove the same attribute through the warrantyAction
        // class.
        if (warrantyServer == null)
        {
            writer.Write("disabled=\"disabled\"");
        }
        writer.Write("><img width=\"10\" height=\"10\" style=\"padding-top:2px\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/scannow.png\">&nbsp;Rescan all failed warranties now</a>\n        <br class=\"clear\"/>\n        <br />\n        <a class=\"POST btn warrantyAction\"  rel=\"All warranties are added to the scanqueue.\" href=\"");
        writer.Write(pathPrefix);
        writer.Write("Scanning/ScanningMethods/ScanningServerActions.aspx?action=rescanallwarranties\" ");
        if (warrantyServer == null)
        {
            writer.Write("disabled=\"disabled\"");
        }
        writer.Write("><img width=\"10\" height=\"10\" style=\"padding-top:2px\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/scannow.png\">&nbsp;Rescan all assets warranties now</a>\n        <br class=\"clear\" />\n");
    }

    /// <summary>
    /// Writes the event log, service, uplink, rename detection and fallback sections, then the two
    /// hidden inputs Page_Load checks before saving. setChksm replaces their initial values before
    /// every post.
    /// </summary>
    private void RenderServiceOptions(HtmlTextWriter writer, string pathPrefix, bool multipleServers)
    {
        writer.Write("\n        <div class=\"configbar\">\n            Eventlog scanning ");
        WriteOnlineHelp(writer, pathPrefix, "http://help.example/kb/128/scanning-non-error-events.html");
        writer.Write("<img width=\"16\" height=\"16\" align=\"absbottom\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\">\n        <span style=\"color: #3300FF\">Enabling these options will increase the size of your database\n            and might slow down overall performance.</span>\n        <br />\n        <br class=\"clear\" />\n        ");
        // The four event checkboxes share the same markup, so they are written in a loop in this
        // fixed order.
        foreach (CheckBox eventCheckBox in new[] { chkscanevwarning, chkscanevinformation, chkscanevsuccess, chkscanevfailure })
        {
            eventCheckBox.RenderControl(writer);
            writer.Write("\n        <br class=\"clear\" />\n        ");
        }

        writer.Write("\n        <div class=\"configbar\">\n            Service Options</div>\n        <img src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\" width=\"16\" height=\"16\" align=\"absbottom\" />\n        <span style=\"color: #3300FF\">Changing these settings requires a service restart.<br />\n        </span>\n        <br />\n        <table border=\"0\" cellspacing=\"2\" cellpadding=\"2\">\n");
        // Only the four boxes in this table are saved by updateServerMaxThreads. Their hints are
        // passed already escaped, and the listen port row has none.
        WriteServiceRow(writer, "Listen port:", Listenport, "");
        WriteServiceRow(writer, "Computer Threads:", ConcurrentThreads, "&nbsp;(Number of simultaneous computer scans)");
        WriteServiceRow(writer, "IP Threads:", IPscanThreads, "&nbsp;(Number of simultaneous IP address scans)");
        WriteServiceRow(writer, "Deployment Threads:", MaxDeploymentThreads, "&nbsp;(Number of simultaneous deployments)");
        writer.Write("        </table>\n        ");
        // With a single server this checkbox is never written, even though BuildMainContent
        // created it.
        if (multipleServers)
        {
            writer.Write("\n            <br class=\"clear\"/>\n            <div>\n                ");
            UseFileEncryption.RenderControl(writer);
            writer.Write("\n            </div>\n        ");
        }

        writer.Write("\n\n        <div class=\"configbar\">Switch scanning ");
        WriteOnlineHelp(writer, pathPrefix, "https://help.example/knowledgebase/switch-uplink/");
        writer.Write("<span>A network interface will be set as an &quot;Uplink&quot; when more than</span>\n        ");
        NumberOfDevicesToSetInterfaceAsUplink.RenderControl(writer);
        writer.Write("\n        <span>connected devices have been scanned (default 4).</span>\n        <br />\n        <br class=\"clear\" />\n        \n        <div class=\"configbar\">Windows renaming detection ");
        WriteOnlineHelp(writer, pathPrefix, "http://help.example/kb/87/windows-rename-detection.html");
        renamedComputerDetection.RenderControl(writer);
        WriteInfoBalloon(writer, pathPrefix, "This default detection compares MAC address, serial number and model for Windows computers.");
        writer.Write("<br class=\"clear\" />\n        ");
        renamedComputerDetectionWithoutMac.RenderControl(writer);
        writer.Write("\n        <br class=\"clear\" />\n\n        <div class=\"configbar\">Fallback scanning</div>\n        <div>\n            <img width=\"16\" height=\"16\" align=\"absbottom\" src=\"");
        writer.Write(pathPrefix);
        writer.Write("images/lightbulb.png\">\n            <span style=\"color: #3300FF\">Fallback scanning is a feature that performs a local Windows computer scan with the LsPush scanning agent in certain cases where the client computer cannot be scanned remotely.</span>\n        </div>\n        <br class=\"clear\" />\n        ");
        fallbackScanning.RenderControl(writer);
        // The name attributes chkr and chksm are the keys Page_Load reads from Request.Form, and
        // the ids are what setChksm fills, so both must stay as written for any save to pass.
        writer.Write("\n        <br class=\"clear\" />\n<input type=\"hidden\" id=\"chkr\" name=\"chkr\" value=\"101010\"/>\n    <input type=\"hidden\" id=\"chksm\" name=\"chksm\" value=\"101010\"/>\n\n");
    }

    #endregion
}
