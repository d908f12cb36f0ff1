using System;
using System.Collections.Generic;
using LS.Enums.Notification;

namespace LS.Models
{
    /// <summary>
    /// A notice about the installation shown in the top bar (a row of tsysLocalInstallationNotifications).
    /// </summary>
    public class LocalInstallationNotification
    {
        public int Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// HTML.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// An image in images/.
        /// </summary>
        public string Icon { get; set; }

        public Category Category { get; set; }

        public Criticality Criticality { get; set; }

        /// <summary>
        /// A page of the console, relative to its root, and a knowledge base article.
        /// </summary>
        public string MenuUrl { get; set; }

        public string KbUrl { get; set; }

        public bool IsDismissable { get; set; }

        /// <summary>
        /// When what the notice tells of happened; null when it has no date.
        /// </summary>
        public DateTime? EventDateToShow { get; set; }
    }

    /// <summary>
    /// A new feature listed in the top bar.
    /// </summary>
    public class NewFeature
    {
        public int FeatureId { get; set; }

        public string Version { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public string Link { get; set; }

        public string MenuLink { get; set; }

        /// <summary>
        /// Only for paid licences.
        /// </summary>
        public bool IsGated { get; set; }
    }

    /// <summary>
    /// A message a user sees once (a row of tsysLoginPopups).
    /// </summary>
    public class LoginPopup
    {
        public int Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// HTML.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// A network interface of the scanning server and the IP range the first run scans on it (a row
    /// of tsysInitialNetworkInterfaces).
    /// </summary>
    public class InitialNetworkInterface
    {
        public int InterfaceId { get; set; }

        public string Name { get; set; }

        public string IpStart { get; set; }

        public string IpEnd { get; set; }
    }

    /// <summary>
    /// A step of the first-run wizard: its page, relative to the site's root, and its number (LS.Models.FirstRunPages).
    /// </summary>
    public class FirstRunPage
    {
        public string Page { get; set; }

        public int ItemNumber { get; set; }
    }

    /// <summary>
    /// A scanning server (a row of tsysASServers).
    /// </summary>
    public class ScanServer
    {
        public string ServerName { get; set; }

        /// <summary>
        /// The server its updates are fetched through; empty for none.
        /// </summary>
        public string Fetcher { get; set; }

        /// <summary>
        /// The server updates itself (AutoUpdateType other than 0).
        /// </summary>
        public bool InstallCriticalUpdates { get; set; }

        /// <summary>
        /// The one server that recognises devices without credentials, and the one that tracks warranties.
        /// </summary>
        public bool? EnableAssetRecognition { get; set; }

        public bool EnableWarrantyScanning { get; set; }
    }

    /// <summary>
    /// A cloud link check (LS.Enums.Cloud.ItAssetDataPlatformPrerequisite) with the message shown when it fails.
    /// </summary>
    public class PrerequisiteObject
    {
        public int Number { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// HTML; empty when the check passed.
        /// </summary>
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// A role of the website's users (tsysRoles), with its members (tsysRoleMembers: user or group
    /// names that override the role of a user's row).
    /// </summary>
    public class WebRole
    {
        public int RoleID { get; set; }

        public string Name { get; set; }

        public List<string> Members { get; set; }
    }
}
