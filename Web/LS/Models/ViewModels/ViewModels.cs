using System.Collections.Generic;

namespace LS.Models.ViewModels
{
    public class TopBarViewModel
    {
        public string Displayname { get; set; }

        public string Version { get; set; }

        public License License { get; set; }

        /// <summary>
        /// The linked cloud site; null when there is none.
        /// </summary>
        public string CloudSiteName { get; set; }
    }

    public class NavBarViewModel
    {
        /// <summary>
        /// The menus the user may open: text, address (relative to the site's root) and image.
        /// </summary>
        public List<string[]> Items { get; set; }
    }

    public class MenuNotificationsViewModel
    {
        /// <summary>
        /// The installation notices the user may see.
        /// </summary>
        public int NotificationCount { get; set; }
    }

    public class WarningsFeaturesInfoViewModel
    {
        public License License { get; set; }

        public bool ShowNewFeatures { get; set; }

        public List<NewFeature> NewFeatures { get; set; }

        /// <summary>
        /// The features that the licence lacks: image, name and the vendor page that enables it.
        /// </summary>
        public List<string[]> GatedFeatures { get; set; }

        /// <summary>
        /// The installation's details (order reference, edition, assets), Base64, for the vendor's pages.
        /// </summary>
        public string FeatureWarningQuerystring { get; set; }

        public List<LocalInstallationNotification> LocalInstallationNotifications { get; set; }

        public int TotalCount { get; set; }
    }

    public class FirstRunViewModel
    {
        public List<FirstRunPage> MenuItems { get; set; }

        /// <summary>
        /// The on-premises wizard (unlock, login, scanning) rather than the one that links with the cloud first.
        /// </summary>
        public bool Classic { get; set; }

        public bool AdvancedScanningConfig { get; set; }

        public bool IsCloudTokenFileFound { get; set; }

        public bool AreAdminCredentialsFilledIn { get; set; }

        public string ServerName { get; set; }
    }

    public class CloudOptionsViewModel
    {
        public List<ScanServer> ScanServers { get; set; }

        public List<PrerequisiteObject> PrerequisitesList { get; set; }

        /// <summary>
        /// The cloud's sign-in address and the code the user enters there; Error when the cloud refused.
        /// </summary>
        public string LoginEndPoint { get; set; }

        public string UserCode { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// The cloud's website.
        /// </summary>
        public string LecWebsite { get; set; }
    }

    public class LinkWithCloudSiteViewModel
    {
        /// <summary>
        /// The sync server updates itself (tsysASServers.AutoUpdateType other than 0).
        /// </summary>
        public bool IsAutoUpdateEnabled { get; set; }
    }

    /// <summary>
    /// The custom OIDs that SNMP scans read (configuration/CustomOidScanning/CustomOidScanningActions.aspx),
    /// and the one the edit dialog shows (a new one without an id).
    /// </summary>
    public class CustomOidScanningActionsViewModel
    {
        public List<CustomOid> CustomOids { get; set; }

        public CustomOid Current { get; set; }
    }

    /// <summary>
    /// A row of tsysCustomOidScanning: the OID read on SNMP assets of the type, manufacturer and model
    /// given (any, when empty), and the custom field (1 to 20) that receives its value.
    /// </summary>
    public class CustomOid
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Oid { get; set; }

        public int? AssetType { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public int CustomField { get; set; }
    }

    /// <summary>
    /// A scanning server's LDAP(S) configurations.
    /// </summary>
    public class LdapConfigurationsViewModel
    {
        public string Servername { get; set; }

        public List<LdapConfiguration> Configurations { get; set; }
    }

    /// <summary>
    /// A user's page (user.aspx): the user's row (htblusers; null for an unknown user) and the assets
    /// the user was last seen on.
    /// </summary>
    public class UserViewModel
    {
        public System.Data.DataRow User { get; set; }

        public System.Data.DataTable Assets { get; set; }
    }

    /// <summary>
    /// The assets list: a page of assets (100 a page) and how many the filter leaves.
    /// </summary>
    public class AssetsViewModel
    {
        public System.Data.DataTable Assets { get; set; } = new System.Data.DataTable();

        public int Total { get; set; }

        public int Page { get; set; }
    }

    /// <summary>
    /// A report (ReportInsert.aspx?det=NAME): its view, title, the query the report's rows are asked
    /// for with (Url) and the parameters passed on (DbParams, each "&amp;name=value").
    /// </summary>
    public class ReportLoadViewModel
    {
        public string ReportName { get; set; }

        public string Title { get; set; }

        public string DbParams { get; set; }

        public string Url { get; set; }

        public bool ShowExport { get; set; }
    }
}
