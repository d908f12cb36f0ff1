using System;
using System.Collections.Generic;
using PrineMex.Domain.Enums;

// The records that the managers and repositories read and write, beside the domain model.
namespace PrineMex.Domain
{
    /// <summary>
    /// One change of a tracked asset field and where the new value came from (tblAssetChangeLog).
    /// </summary>
    public class AssetChangeLogEntry
    {
        public int Id { get; set; }
        public int AssetID { get; set; }
        public AssetField Field { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public AssetChangeSource Source { get; set; }
        public DateTime Changed { get; set; }
    }

    /// <summary>
    /// An event log alert and the filters an event must pass to send it.
    /// </summary>
    public class EventAlertDefinition
    {
        public int ID { get; set; }
        public string Alertname { get; set; }
        public string MailRecipients { get; set; }
        public List<EventAlertFilter> Filters { get; set; } = new List<EventAlertFilter>();
    }

    /// <summary>
    /// What an event's field (a CompareEnum number) is compared with, by an Operator number.
    /// </summary>
    public class EventAlertFilter
    {
        public int Compare { get; set; }
        public string Comparevalue { get; set; }
        public int TheOperator { get; set; }
    }

    /// <summary>
    /// A group of assets (tblAssetGroups) and its members.
    /// </summary>
    public class AssetGroup
    {
        public int AssetGroupID { get; set; }
        public string AssetGroup1 { get; set; }
        public List<Asset> Assets { get; set; } = new List<Asset>();
    }

    /// <summary>
    /// A network interface of a scanning server and the IP range on it (tsysInitialNetworkInterfaces).
    /// </summary>
    public class SystemInitialNetworkInterface
    {
        public int InterfaceId { get; set; }
        public string Servername { get; set; }
        public string Name { get; set; }
        public string IpStart { get; set; }
        public string IpEnd { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// A helpdesk mailbox (htblEmailAccounts).
    /// </summary>
    public class EmailAccount
    {
        public int AccountID { get; set; }
        public string Address { get; set; }
        public string ServerIncoming { get; set; } = string.Empty;
        public string ServerOutgoing { get; set; } = string.Empty;
    }

    /// <summary>
    /// The mail server a scanning server sends its alerts through (tsysMailConfig).
    /// </summary>
    public class MailConfig
    {
        public int ConfigID { get; set; }
        public string ServerName { get; set; }
        public string SmtpServer { get; set; } = string.Empty;
    }
}

namespace PrineMex.Domain.Enums
{
    /// <summary>
    /// Flags of the installation's state (tsysConfig.InstallStatus).
    /// </summary>
    [Flags]
    public enum InstallStatus
    {
        None = 0, Installed = 1, LicenseExpiredAutomation = 2
    }

    /// <summary>
    /// How the product is installed (tsysConfig.InstallationMode).
    /// </summary>
    /// <summary>
    /// Whether and how a scanning server updates itself (tsysASServers.AutoUpdateType).
    /// </summary>
    public enum AutoUpdateType
    {
        Off, Disabled = Off, Automatic, Manual
    }

    public enum InstallationMode
    {
        Unknown, NotInstalled, OnPremise, FullInstall = OnPremise, LocalDb, Cloud, Hybrid
    }
}

namespace PrineMex.Domain.Recognition
{
    /// <summary>
    /// What is known of a device for its recognition, by its MAC address (tblDeviceFingerPrint).
    /// </summary>
    public class DeviceFingerPrint
    {
        public string MacAddress { get; set; }
        public string AssetName { get; set; }
        public string Domain { get; set; }
        public string FQDN { get; set; }
        public string IPAddress { get; set; }
        public DateTime LastSeen { get; set; }
    }

    /// <summary>
    /// Data a scan captured for a device's recognition, waiting to be handed on (tblSystemRecognitionQueue).
    /// </summary>
    public class SystemRecognitionQueueItem
    {
        public int Id { get; set; }
        public string MacAddress { get; set; }
        public CaptureProtocol Protocol { get; set; }
        public string Data { get; set; }
        public DateTime Added { get; set; }
    }

    /// <summary>
    /// What a scan with credentials stored of a device, as its recognition data.
    /// </summary>
    public class SystemRecognitionData
    {
        public string AssetName { get; set; }
        public int AssetType { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string OsCode { get; set; }
        public string OsVersion { get; set; }
        public string OsBuild { get; set; }
    }
}

namespace PrineMex.Domain.Echo
{
    /// <summary>
    /// A group of agents and whether its agents may scan and update (tblLsAgentGroup).
    /// </summary>
    public class EchoGroup
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public EchoAssetGroupStatus Status { get; set; }
        public bool AutoUpdate { get; set; }
        public DateTime LastChanged { get; set; }
    }

    /// <summary>
    /// The scan configuration an agent downloads.
    /// </summary>
    public class LsAgentConfig
    {
        public byte[] Config { get; set; } = new byte[0];
        public byte[] ConfigV2 { get; set; }
    }
}

namespace PrineMex.Domain.ResourceApi
{
    public enum ResourceType
    {
        ExtendedDisplay = 1
    }

    /// <summary>
    /// A data file that replaces one built into the service (tblExternalResource).
    /// </summary>
    public class ExternalResource
    {
        public int Id { get; set; }
        public ResourceType Type { get; set; }
        public string ResourceFile { get; set; }
        public string ResourceFileHash { get; set; }
    }
}

namespace PrineMex.Domain.ExtendedDisplay
{
    /// <summary>
    /// A display model with what is known of it beyond its EDID (tblExtendedDisplayUni).
    /// </summary>
    public class ExtendedDisplayUni
    {
        public int Id { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string DisplayName { get; set; }
        public decimal? ScreenSize { get; set; }
        public string Resolution { get; set; }
        public string PanelType { get; set; }
    }
}

namespace PrineMex.Domain.AutoUpdater
{
    /// <summary>
    /// A service version that scanning servers can update to (tsysAutoUpdate).
    /// </summary>
    public class AutoUpdate
    {
        public string Version { get; set; }
    }

    /// <summary>
    /// What the updater reported of an update it applied (the update folder's autoUpdateResult.json).
    /// </summary>
    public class AutoUpdateResult
    {
        public string Version { get; set; }
        public string PreviousVersion { get; set; }
        public AutoUpdateStatus Status { get; set; }
        public string InstallationFeedbackMessage { get; set; }
    }

    /// <summary>
    /// An update of a scanning server and how it ended (tsysAutoUpdateHistory).
    /// </summary>
    public class AutoUpdateHistory
    {
        public int Id { get; set; }
        public string ScanServer { get; set; }
        public string Version { get; set; }
        public string VersionInternal { get; set; }
        public string PreviousVersionInternal { get; set; }
        public AutoUpdateStatus Status { get; set; }
        public string InstallationFeedbackMessage { get; set; }
        public string OsVersion { get; set; }
        public DateTime Date { get; set; }
    }
}
