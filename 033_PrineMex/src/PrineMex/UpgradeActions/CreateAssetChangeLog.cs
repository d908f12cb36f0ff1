/*
 * Upgrade step that builds initial change logs for assets that already have device recognition.
 * Execute writes start and finish logs. In between it calls CreateAssetChangeLogForExistingAssets
 * only when the license grants feature access and this server's cached settings have asset
 * recognition enabled. That method loads the assets and cuts them into batches of 1000. For each
 * batch it fetches the recognition fingerprints for all the batch's MAC addresses in one query,
 * creates change logs for each asset against its matching fingerprint, and saves once.
 */
namespace PrineMex.UpgradeActions
{
    using Ralvorix.EF.Toolkit;
    using PrineMex.BL;
    using PrineMex.IBL.AssetChangeLog;
    using PrineMex.IDL;
    using PrineMex.IDL.Recognition;
    using PrineMex.Logging;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CreateAssetChangeLog : ICreateAssetChangeLog, IUpgradeAction
    {
        private readonly IAssetRepository assetRepository;
        private readonly IDeviceRecognitionRepository deviceRecognitionRepository;
        private readonly IAssetChangeTracker assetChangeTracker;
        private readonly IDbContextFactory contextFactory;
        private readonly IScanConfig scanConfig;

        public CreateAssetChangeLog(
            IAssetRepository assetRepository,
            IDeviceRecognitionRepository deviceRecognitionRepository,
            IAssetChangeTracker assetChangeTracker,
            IDbContextFactory contextFactory,
            IScanConfig scanConfig)
        {
            this.assetRepository = assetRepository ?? throw new ArgumentNullException(nameof(assetRepository));
            this.deviceRecognitionRepository = deviceRecognitionRepository ?? throw new ArgumentNullException(nameof(deviceRecognitionRepository));
            this.assetChangeTracker = assetChangeTracker ?? throw new ArgumentNullException(nameof(assetChangeTracker));
            this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        }

        public void Execute(string version)
        {
            Logger.AlwaysLogSection(
                LogSection.stAssetChangeLog,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - going to create initial AssetChangeLogs");

            // Without feature access nothing is created; the skip message goes through LogSection
            // rather than AlwaysLogSection.
            if (this.scanConfig.LicenseCache.License.HasAccessToFeatures())
            {
                // Any exception in this block, including one raised while reading the cached
                // server settings, is logged as an error and swallowed, so Execute still reaches
                // its finish log.
                try
                {
                    // Reads the cached server settings rather than the database; a false flag only
                    // logs and skips the work.
                    if (this.scanConfig.TsysAsServersCache.ThisServer.EnableAssetRecognition)
                    {
                        this.CreateAssetChangeLogForExistingAssets();
                    }
                    else
                    {
                        Logger.AlwaysLogSection(
                            LogSection.stAssetChangeLog,
                            LogLevel.llStatus,
                            "No AssetChangeLog creation as this server is not configured as recognition server");
                    }
                }
                catch (Exception ex)
                {
                    Logger.AlwaysLogSection(
                        LogSection.stAssetChangeLog,
                        LogLevel.llError,
                        "Error while creating initial AssetChangeLogs",
                        ex: ex);
                }
            }
            else
            {
                Logger.LogSection(
                    LogSection.stAssetChangeLog,
                    LogLevel.llStatus,
                    "License does not allow recognition - skipping creation of AssetChangeLogs");
            }

            Logger.AlwaysLogSection(
                LogSection.stAssetChangeLog,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - finished creating AssetChangeLogs");
        }

        /// <summary>
        /// Consumes bigList by copying groupingSize items off the front and removing them until it
        /// is empty. Example: 2500 items with size 1000 give batches of 1000, 1000 and 500, and
        /// bigList ends empty. An empty input gives an empty result.
        /// </summary>
        private static List<List<PrineMex.Domain.Asset>> SplitAssetsLists(List<PrineMex.Domain.Asset> bigList, int groupingSize)
        {
            List<List<PrineMex.Domain.Asset>> result = new List<List<PrineMex.Domain.Asset>>();
            while (bigList.Count > 0)
            {
                int range = bigList.Count > groupingSize ? groupingSize : bigList.Count;
                result.Add(bigList.GetRange(0, range));
                bigList.RemoveRange(0, range);
            }

            return result;
        }

        /// <summary>
        /// Catches its own exceptions and logs them as a warning, so a failure stops any later
        /// batches without reaching the caller.
        /// </summary>
        public void CreateAssetChangeLogForExistingAssets()
        {
            try
            {
                // Per 1000 assets getting recognition fingerprint
                using (ContextManager contextManager = new ContextManager(this.contextFactory))
                {
                    // Change detection is switched off once and stays off for every batch, because
                    // the same context is reused across all of them.
                    contextManager.DisableChangeDetection();

                    // The list from GetAssetsWithDeviceRecognition is split into batches of 1000
                    // assets and is emptied by SplitAssetsLists as it goes.
                    foreach (List<PrineMex.Domain.Asset> assets in SplitAssetsLists(this.assetRepository.GetAssetsWithDeviceRecognition(contextManager.Context), 1000))
                    {
                        // One lookup per batch by the batch's MAC addresses instead of one query
                        // per asset.
                        System.Collections.Generic.IList<PrineMex.Domain.Recognition.DeviceRecognition> recognitionFingerprints = this.deviceRecognitionRepository.FindByMacAddresses(assets.Select(x => x.Mac).ToList(), contextManager.Context);

                        foreach (PrineMex.Domain.Asset asset in assets)
                        {
                            // First throws if no fingerprint has the asset's MAC; that exception
                            // ends all processing and is logged as a warning below. If several
                            // fingerprints match, the first one is used.
                            this.assetChangeTracker.CreateChangeLogsForExistingAsset(
                                asset,
                                recognitionFingerprints.First(x => x.MacAddress == asset.Mac),
                                contextManager.Context);
                        }

                        // Saves once per batch, so a failure in a later batch leaves earlier
                        // batches' change logs saved.
                        contextManager.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AlwaysLogSection(
                    LogSection.stAssetChangeLog,
                    LogLevel.llWarning,
                    "Error creating AssetChangeLogs for Existing Assets",
                    ex: ex);
            }
        }
    }
}
