/*
 * Upgrade step that makes sure recognition can run and then seeds recognition fingerprints from
 * existing data. With a feature-granting license, Execute first ensures at least one server has
 * asset recognition enabled, switching on the current server and refreshing the server cache if
 * none does. Then, only if this server's cached settings have recognition enabled, it prefills
 * fingerprints from assets and then from asset radar devices. Each stage catches and logs its own
 * errors, so a failure while enabling does not stop the prefill attempt. The generic PrefillFrom
 * helper gives both sources the same flow: load the queue, add without saving, then save once.
 */
namespace PrineMex.UpgradeActions
{
    using Ralvorix.EF.Toolkit;
    using PrineMex.BL;
    using PrineMex.DL.Infrastructure;
    using PrineMex.IBL;
    using PrineMex.IBL.Recognition;
    using PrineMex.IDL;
    using PrineMex.IDL.Recognition;
    using PrineMex.Logging;

    using System;
    using System.Collections.Generic;

    public class PrefillRecognition : IPrefillRecognition, IUpgradeAction
    {
        private readonly IAssetManager assetManager;

        private readonly IRecognitionManager recognitionManager;

        private readonly IDbContextFactory contextFactory;

        private readonly IScanConfig scanConfig;

        private readonly IAsServerRepository asServerRepository;

        private readonly IAssetRadarDeviceRepository assetRadarDeviceRepository;

        public PrefillRecognition(
            IAssetManager assetManager,
            IRecognitionManager recognitionManager,
            IDbContextFactory contextFactory,
            IScanConfig scanConfig,
            IAsServerRepository asServerRepository,
            IAssetRadarDeviceRepository assetRadarDeviceRepository)
        {
            this.assetManager = assetManager ?? throw new ArgumentNullException(nameof(assetManager));
            this.assetRadarDeviceRepository = assetRadarDeviceRepository ?? throw new ArgumentNullException(nameof(assetRadarDeviceRepository));
            this.recognitionManager = recognitionManager ?? throw new ArgumentNullException(nameof(recognitionManager));
            this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.asServerRepository = asServerRepository ?? throw new ArgumentNullException(nameof(asServerRepository));
        }

        public void Execute(string version)
        {
            Logger.AlwaysLogSection(
                LogSection.StPrefillRecognition,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - going to prefill recognition");

            if (this.scanConfig.LicenseCache.License.HasAccessToFeatures())
            {
                // Enabling must run first because the prefill check reads the refreshed server
                // cache. On a system with no recognition server, the current one is enabled and
                // then prefilled in the same run.
                this.EnableAtLeastOneServerOnUpgrade();
                this.PrefillRecognitionFromOldSystems();
            }
            else
            {
                // Without feature access neither enabling nor prefill happens; the finish log is
                // still written.
                Logger.LogSection(
                    LogSection.StPrefillRecognition,
                    LogLevel.llStatus,
                    "License does not allow recognition - abort recognition prefill");
            }

            Logger.AlwaysLogSection(
                LogSection.StPrefillRecognition,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - finished recognition prefill");
        }

        /// <summary>
        /// Owns the context's lifetime and turns any exception into an error log, so Execute always
        /// goes on to the prefill stage.
        /// </summary>
        private void EnableAtLeastOneServerOnUpgrade()
        {
            try
            {
                Logger.AlwaysLogSection(
                    LogSection.StPrefillRecognition,
                    LogLevel.llStatus,
                    "Making sure that at least one server has recognition enabled after upgrade");
                using (ContextManager contextManager = new ContextManager(this.contextFactory))
                {
                    this.EnableAtLeastOneServerOnUpgrade(contextManager);
                }
            }
            catch (Exception ex)
            {
                Logger.AlwaysLogSection(
                    LogSection.StPrefillRecognition,
                    LogLevel.llError,
                    "Error while enabling recognition on at least one server",
                    ex: ex);
            }
        }

        private void EnableAtLeastOneServerOnUpgrade(ContextManager contextManager)
        {
            // Acts only when no server at all has recognition enabled; if any server already has
            // it, the current server is left unchanged.
            if (!this.asServerRepository.HasAnyServerAssetRecognitionEnabled(contextManager.Context))
            {
                Logger.AlwaysLogSection(
                    LogSection.StPrefillRecognition,
                    LogLevel.llStatus,
                    "No server has recognition enabled. Enabling current server");
                // Looks up the current server by its configured name; if none is found, nothing is
                // enabled and no further log line is written.
                var asServer = this.asServerRepository.GetAsServerByServerName(this.scanConfig.ThisServer, contextManager.Context);

                if (asServer != null)
                {
                    // Sets the single EnableAssetRecognition property by name through the
                    // repository's generic property updater.
                    this.asServerRepository.UpdateMultipleConfigProperties(asServer, new Dictionary<string, object> { { "EnableAssetRecognition", true } }, contextManager.Context);

                    // The server cache is refreshed after the update so that
                    // PrefillRecognitionFromOldSystems, which reads the cache and not the
                    // database, can see the changed flag.
                    this.ReloadAsServerCache();
                    Logger.AlwaysLogSection(
                        LogSection.StPrefillRecognition,
                        LogLevel.llStatus,
                        "The current server has been enabled");
                }
            }
            else
            {
                Logger.AlwaysLogSection(
                    LogSection.StPrefillRecognition,
                    LogLevel.llStatus,
                    "A server has recognition enabled. No need for further actions.");
            }
        }

        private void ReloadAsServerCache()
        {
            // Uses its own connection from the shared DB instance and the configured connection
            // string, separate from the EF context, and disposes it once the cache update returns.
            using (System.Data.IDbConnection connection = DB.Instance.NewDbConnection(this.scanConfig.ConnectionString))
            {
                this.scanConfig.TsysAsServersCache.Update(connection);
            }
        }

        private void PrefillRecognitionFromOldSystems()
        {
            try
            {
                // Servers without recognition enabled in the cache skip both prefill stages.
                if (!this.scanConfig.TsysAsServersCache.ThisServer.EnableAssetRecognition)
                {
                    Logger.AlwaysLogSection(
                        LogSection.StPrefillRecognition,
                        LogLevel.llStatus,
                        "No recognition prefill as this server is not configured as recognition server");

                    return;
                }

                // Assets are prefilled before radar devices, each in its own context with its own
                // save. An exception in the asset stage skips the radar device stage, because both
                // share this try block.
                this.PrefillAssetRecognition();
                this.PrefillAssetRadarDeviceRecognition();
            }
            catch (Exception ex)
            {
                Logger.AlwaysLogSection(
                    LogSection.StPrefillRecognition,
                    LogLevel.llError,
                    "Error while prefilling recognition",
                    ex: ex);
            }
        }

        private void PrefillAssetRecognition()
        {
            this.PrefillFrom<PrineMex.Domain.Asset>("assets", this.GetAssetsNotYetAddedToRecognition, this.ForceLoadAssetRecognition);
        }

        private void PrefillAssetRadarDeviceRecognition()
        {
            this.PrefillFrom<PrineMex.Domain.Recognition.AssetRadarDevice>("asset radar devices", this.GetAssetRadarDevicesNotYetAddedToRecognition, this.ForceLoadAssetRadarDeviceRecognition);
        }

        /// <summary>
        /// getQueue reads pending items through a fresh context with change detection off,
        /// forceLoad adds them to that context without saving, and one SaveChanges writes the whole
        /// queue. Example: 250 pending assets give a start log naming 250, one save and a saved
        /// log; 0 items give only the nothing-needed log. description only feeds the log text.
        /// </summary>
        private void PrefillFrom<T>(string description, Func<IDbContext, IList<T>> getQueue, Action<IList<T>, IDbContext> forceLoad)
        {
            using (ContextManager contextManager = new ContextManager(this.contextFactory))
            {
                contextManager.DisableChangeDetection();

                IList<T> queue = getQueue(contextManager.Context);
                if (queue.Count > 0)
                {
                    Logger.AlwaysLogSection(
                        LogSection.StPrefillRecognition,
                        LogLevel.llStatus,
                        $"Start prefilling {queue.Count} recognition fingerprints from {description}.");
                    forceLoad(queue, contextManager.Context);
                    // One save call covers every item forceLoad added, rather than one save per
                    // item.
                    contextManager.Context.SaveChanges();
                    Logger.AlwaysLogSection(
                        LogSection.StPrefillRecognition,
                        LogLevel.llStatus,
                        "Saved all queued recognition fingerprints from " + description + ".");
                }
                else
                {
                    Logger.AlwaysLogSection(
                        LogSection.StPrefillRecognition,
                        LogLevel.llStatus,
                        "No " + description + " found that needed recognition prefill");
                }
            }
        }

        /// <summary>
        /// These four adapters bind the manager and repository calls to the getQueue and forceLoad
        /// delegate shapes that PrefillFrom expects.
        /// </summary>
        private IList<PrineMex.Domain.Asset> GetAssetsNotYetAddedToRecognition(IDbContext context) => this.assetManager.GetAssetsNotYetAddedToRecognition(context);

        private void ForceLoadAssetRecognition(IList<PrineMex.Domain.Asset> assets, IDbContext context) => this.recognitionManager.AddAssetsAsFingerPrintWithoutSave(assets, context);

        private IList<PrineMex.Domain.Recognition.AssetRadarDevice> GetAssetRadarDevicesNotYetAddedToRecognition(IDbContext context) => this.assetRadarDeviceRepository.GetAssetRadarDevicesNotYetAddedToRecognition(context);

        private void ForceLoadAssetRadarDeviceRecognition(IList<PrineMex.Domain.Recognition.AssetRadarDevice> assetRadarDevices, IDbContext context) => this.recognitionManager.AddAssetRadarDevicesAsFingerPrintWithoutSave(assetRadarDevices, context);
    }
}
