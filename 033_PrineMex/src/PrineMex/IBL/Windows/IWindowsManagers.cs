using System;
using System.Collections.Generic;
using System.Data;
using System.Management;
using PrineMex.Domain;
using PrineMex.Domain.CertificateScanning;
using PrineMex.Domain.DriverScanning;
using PrineMex.Domain.HyperV;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Domain.Scanning;
using PrineMex.Domain.SQL_Server;
using PrineMex.Domain.WindowsCluster;
using PrineMex.Domain.Wmi;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL
{
    /// <summary>
    /// The users logged on to assets (tblCPlogoninfo).
    /// </summary>
    public interface ILogonManager
    {
        /// <summary>
        /// Gives an asset without a known user the last one stored as logged on to it.
        /// </summary>
        void GetLastlogon(IScanningAsset asset, IDbConnection conn, IDB db);

        void Insertlogonuser(int assetId, string ipAddress, string userDomain, string userName, DateTime loggedOn, IDbConnection conn, IDB db);
    }

    /// <summary>
    /// The assets being scanned now, by lower-case AssetUnique (their IP address as value); callers lock <see cref="LockProcessTable"/>.
    /// </summary>
    public interface IProcessTableManager
    {
        Dictionary<string, string> ProcessTable { get; }

        object LockProcessTable { get; }
    }

    /// <summary>
    /// Event log texts, each stored once (tblNtlogMessage) by the SHA-1 of its lower-case text.
    /// </summary>
    public interface INtlogMessageManager
    {
        NtlogMessage GetOrCreateNtLogMessage(string message);
    }

    /// <summary>
    /// The SQL Server instances of an asset (tblSqlServers and the rows below it).
    /// </summary>
    public interface ISqlServerManager
    {
        void ScanSqlServersOfAsset(int assetId, bool isScanningAllowed, ManagementScope scope, ConnectionOptions options, IDbContext context);

        /// <summary>
        /// Replaces the asset's stored instances with those given (or, when not replacing, adds them).
        /// </summary>
        void SaveSqlServers(List<SqlServer> sqlServers, int assetId, bool replace, IDbContext context);
    }

}

namespace PrineMex.BL
{
    /// <summary>
    /// This installation's values in the local registry (HKLM\SOFTWARE\Ralvorix).
    /// </summary>
    public interface IRegistryManager
    {
        string GetAssetStateFromRegistry();

        void WriteAssetStateToRegistry(string assetState);

        bool IsSmartInstall();
    }
}

namespace PrineMex.IBL.HyperV
{
    public interface IHyperVLogManager
    {
        /// <summary>
        /// A Hyper-V host: an asset with guests stored.
        /// </summary>
        bool AssetIsHyperVLogScannable(Asset asset, IDbContext context);

        void ScanHyperVLogs(List<SystemCredential> credentials, Asset asset, DateTime recordTime, IDbContext context);

        void SaveHyperVLogsOfAsset(HyperVLogScanResult result, int assetId, DateTime scanDate, IDbContext context);

        void RemoveOlderThanAndSave(int days, IDbContext context);

        void RemoveAllAndSave(IDbContext context);

        void RemoveAndCleanupHyperVLogForAssetIds(List<int> assetIds, IDbContext context);

        void CleanupHyperVLogForHyperVGuestId(int hyperVGuestId, IDbContext context);
    }

    public interface IHyperVGuestManager
    {
        List<HyperVGuest> GetHyperVGuestByGuestAssetId(IEnumerable<int> guestAssetIds, IDbContext context);

        void RemoveByHyperVGuestId(int hyperVGuestId, IDbContext context);

        /// <summary>
        /// Links the guest row of the old asset id to the guest's own asset.
        /// </summary>
        void UpdateGuestAssetId(int assetId, int guestAssetId, IDbContext context);
    }
}

namespace PrineMex.IBL.WindowsCluster
{
    public interface IWindowsClusterManager
    {
        List<Domain.WindowsCluster.WindowsCluster> GetAll(IDbContext context);

        void RemoveAndSave(Domain.WindowsCluster.WindowsCluster cluster, IDbContext context);
    }

    public interface IWindowsClusterNodeManager
    {
        List<WindowsClusterNode> GetAll(IDbContext context);

        /// <summary>
        /// The nodes of the clusters the asset is a node of.
        /// </summary>
        List<WindowsClusterNode> GetWindowsClusterNodeByAssetId(int assetId, IDbContext context);

        List<int> GetWindowsClusterNodeIdsByAssetIds(List<int> assetIds);

        Domain.WindowsCluster.WindowsCluster ScanWindowsCluster(ManagementScope scope, ConnectionOptions options);

        void ScanAndSaveWindowsClusterNodeOfAsset(int assetId, bool isScanningAllowed, string domain, ManagementScope scope, ConnectionOptions options,
            Domain.WindowsCluster.WindowsCluster cluster = null, IDbContext context = null);

        void UnlinkWindowsClusterNodesByAssetIds(List<int> assetIds, IDbContext context);

        void RemoveByWindowsClusterIdAndSave(int windowsClusterId, IDbContext context);

        void UpdateAssetId(int oldAssetId, int newAssetId, IDbContext context);
    }

    public interface IWindowsClusterLogManager
    {
        void ScanWindowsClusterLogs(List<SystemCredential> credentials, List<WindowsClusterNode> nodes, DateTime recordTime, IDbContext context);

        void SaveWindowsClusterLogsOfAsset(WindowsClusterLogScanResult result, int assetId, IDbContext context, DateTime scanDate);

        void RemoveOlderThanAndSave(int days, IDbContext context);

        void RemoveAllAndSave(IDbContext context);

        void RemoveAndCleanupWindowsClusterLogsForWindowsClusterNodeIds(List<int> nodeIds, IDbContext context);

        void CleanupWindowsClusterLogForHyperVGuestId(int hyperVGuestId, IDbContext context);

        void RemoveByWindowsClusterId(int windowsClusterId, IDbContext context);
    }
}

namespace PrineMex.IBL.CertificateScanning
{
    public interface ICertificateScanningManager
    {
        IEnumerable<Certificate> ScanCertificates(IScanningAsset asset, ICredential credential);

        void RemoveCertificatesByAssetId(int assetId, IDbContext context = null);

        void SaveCertificates(IList<Certificate> certificates, IDbContext context = null);
    }
}

namespace PrineMex.IBL.DriverScanning
{
    public interface IDriverScanningManager
    {
        void SaveWindowsDriverDataRetrievedFromXml(IScanningAsset asset, XmlDriverData driverData);
    }
}

namespace PrineMex.IBL.PerformanceCounters
{
    public interface IPerformanceCountersManager
    {
        PerformanceCountersScan Scan(ManagementScope scope, PerformanceMetrics metrics);

        PerformanceCountersScan Scan(object dataSource, PerformanceMetrics metrics);

        void Save(PerformanceCountersScan scan, IDbConnection connection = null);
    }
}

namespace PrineMex.IDL
{
    public interface IWindowsOsRepository : Base.IRepository<WindowsOs>
    {
    }
}
