/*
 * Upgrade step that logs the version change, opens one database connection, wraps it in a context
 * manager and asks the negotiated-terms manager whether negotiated terms exist. Only if they do,
 * it fills in terms that are not set, disables device recognition on all scan servers through the
 * context, and truncates the device recognition and recognition queue tables over that same
 * connection. When nothing throws, the start and finish log lines are written whether or not terms
 * were found.
 */
namespace PrineMex.UpgradeActions
{
    using Ralvorix.EF.Toolkit;
    using PrineMex.BL;
    using PrineMex.DL.Infrastructure;
    using PrineMex.IBL.Recognition;
    using PrineMex.Logging;
    using PrineMex.Utilities.Data;

    using System;
    using System.Data;

    public class CheckNegotiatedTerms : ICheckNegotiatedTerms, IUpgradeAction
    {
        private readonly IScanConfig scanConfig;
        private readonly ISqlRepository sqlRepository;
        private readonly IDbContextFactory contextFactory;
        private readonly IDB db;
        private readonly INegotiatedTermsManager negotiatedTermsChecker;

        public CheckNegotiatedTerms(
            IScanConfig scanConfig,
            INegotiatedTermsManager negotiatedTermsChecker,
            ISqlRepository sqlRepository,
            IDbContextFactory contextFactory,
            IDB db)
        {
            // Every dependency is required; a null argument throws ArgumentNullException naming
            // that parameter.
            this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
            this.negotiatedTermsChecker = negotiatedTermsChecker ?? throw new ArgumentNullException(nameof(negotiatedTermsChecker));
            this.sqlRepository = sqlRepository ?? throw new ArgumentNullException(nameof(sqlRepository));
            this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
            this.db = db ?? throw new ArgumentNullException(nameof(db));
        }

        public void Execute(string version)
        {
            Logger.AlwaysLogSection(
                LogSection.stUpgradeActions,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - going to check negotiated terms");

            using (IDbConnection connection = this.db.NewDbConnection())
            {
                // The connection is opened here and passed to the context manager, so the context
                // work and the later truncations both run on this one connection.
                connection.Open();

                using (ContextManager contextManager = new ContextManager(this.contextFactory, connection: connection))
                {
                    if (this.negotiatedTermsChecker.HasNegotiatedTerms(contextManager.Context))
                    {
                        this.HasNegotiatedTerms(contextManager.Context, connection);
                    }
                }
            }

            Logger.AlwaysLogSection(
                LogSection.stUpgradeActions,
                LogLevel.llStatus,
                "Upgraded from version " + version + " to " + this.scanConfig.ServiceVersion + " - finished checking negotiated terms");
        }

        /// <summary>
        /// Runs three changes in a fixed order: the two context-based updates first, then the
        /// truncations over the raw connection.
        /// </summary>
        private void HasNegotiatedTerms(IDbContext context, IDbConnection connection)
        {
            this.negotiatedTermsChecker.UpdateNegotiatedTermsIfNotSet(context);
            this.negotiatedTermsChecker.DisableDeviceRecognitionForAllScanServers(context);
            this.DropDeviceRecognitionTables(connection);
        }

        /// <summary>
        /// Truncates the device recognition table first, then the recognition queue, both through
        /// the given connection.
        /// </summary>
        private void DropDeviceRecognitionTables(IDbConnection connection)
        {
            this.sqlRepository.TruncateDeviceRecognition(this.db, connection);
            this.sqlRepository.TruncateRecognitionQueue(this.db, connection);
        }
    }
}
