// Stand-ins for the cloud scanning targets (Microsoft Azure, Azure AD and Intune, Amazon Web
// Services, Google's Chrome OS management, VMware AirWatch, Microsoft SCCM): their services are
// outside this machine and cannot be reached from it. Each call logs that its service is not
// reachable and changes nothing.
using System.Collections.Generic;
using PrineMex.IBL;
using PrineMex.IBL.AirWatch;
using PrineMex.IBL.Azure;
using PrineMex.IBL.AzureAd;
using PrineMex.IBL.Intune;
using PrineMex.Logging;
using Ralvorix.Scanning;

namespace PrineMex.IBL.Azure
{
    /// <summary>
    /// The using directives at the top of this file rely on these namespaces, so each interface
    /// must stay where it is declared.
    /// </summary>
    public interface IAzureScanningManager { void RescanAsset(int assetId); }
}

namespace PrineMex.IBL.AzureAd
{
    public interface IAzureAdManager
    {
        void RescanAsset(int assetId);
        void DeleteAzureAdDevices(List<int> assetIds);
        void RefreshAzureAdDeviceDetails();
        void RefreshAzureAdUserDetails();
        void RemoveDisabledAzureAdUsers();
        void RemoveNotFoundAzureAdUsers();
        void RemoveNotFoundAzureAdGroups();
    }
}

namespace PrineMex.IBL.Intune
{
    public interface IIntuneManager { void RescanAsset(int assetId); }

    public interface IIntuneV2Manager { void RescanAsset(int assetId); }
}

namespace PrineMex.IBL.AirWatch
{
    public interface IAirWatchManager { void RescanAsset(int assetId); }
}

namespace PrineMex.IBL
{
    public interface IAwsManager { void Rescan(int assetId); }

    public interface IChromeOsManager { void RescanAsset(int assetId); }
}

namespace Ralvorix.Scanning
{
    public interface ISccmScanningManager { void RescanAsset(int assetId); }
}

namespace PrineMex.BL
{
    /// <summary>
    /// A cloud service that cannot be reached from here.
    /// </summary>
    public abstract class UnreachableCloud
    {
        /// <summary>
        /// The service name only feeds the warning text.
        /// </summary>
        private readonly string service;

        protected UnreachableCloud(string service) => this.service = service;

        /// <summary>
        /// Each call only logs a warning; nothing is stored, retried or thrown.
        /// </summary>
        protected void NotReachable(string what) => Logger.Warn($"{service} cannot be reached from this machine: {what} skipped.");

        /// <summary>
        /// This one method satisfies every rescan interface below, since they all declare
        /// RescanAsset(int).
        /// </summary>
        public void RescanAsset(int assetId) => NotReachable("rescan of asset " + assetId);
    }

    public class AzureScanningManager() : UnreachableCloud("Microsoft Azure"), IAzureScanningManager;
    public class IntuneManager() : UnreachableCloud("Microsoft Intune"), IIntuneManager;
    public class IntuneV2Manager() : UnreachableCloud("Microsoft Intune (Graph)"), IIntuneV2Manager;
    public class AirWatchManager() : UnreachableCloud("VMware AirWatch"), IAirWatchManager;
    public class ChromeOsManager() : UnreachableCloud("Google Chrome OS management"), IChromeOsManager;
    public class SccmScanningManager() : UnreachableCloud("Microsoft SCCM"), ISccmScanningManager;

    public class AwsManager() : UnreachableCloud("Amazon Web Services"), IAwsManager
    {
        /// <summary>
        /// IAwsManager names the method Rescan, so it forwards to the shared RescanAsset.
        /// </summary>
        public void Rescan(int assetId) => RescanAsset(assetId);
    }

    public class AzureAdManager() : UnreachableCloud("Microsoft Azure AD"), IAzureAdManager
    {
        /// <summary>
        /// The asset IDs are ignored; only the warning is written.
        /// </summary>
        public void DeleteAzureAdDevices(List<int> assetIds) => NotReachable("deleting Azure AD devices");
        public void RefreshAzureAdDeviceDetails() => NotReachable("refreshing Azure AD devices");
        public void RefreshAzureAdUserDetails() => NotReachable("refreshing Azure AD users");
        public void RemoveDisabledAzureAdUsers() => NotReachable("removing disabled Azure AD users");
        public void RemoveNotFoundAzureAdUsers() => NotReachable("removing Azure AD users not found");
        public void RemoveNotFoundAzureAdGroups() => NotReachable("removing Azure AD groups not found");
    }
}
