using System;
using System.Data;
using PrineMex;
using PrineMex.Config;
using PrineMex.DL.Infrastructure;
using PrineMex.Jobs;
using PrineMex.Utilities.Jobs;
using Tests.SqlServer;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The service's own parts as its start joins them, on a database of the SQL Server stand-in: the container
    /// (DiContainer, whose connection string tests/App.config names), the schema made by UpgradeManager, the
    /// tables' set-up, the licence and the configuration loaded (ServiceStart.ScanConfig), and this server
    /// registered by the service's status job.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        private readonly SqlServerFixture sql = new SqlServerFixture();
        private int touches;

        public ServiceFixture()
        {
            sql.Execute("master", "CREATE DATABASE svc");
            Use();
            DiContainer.Initialize();
            Config.ConnectionString = DB.Instance.ConnectionString;
            Config.ThisServer = Environment.MachineName.ToLowerInvariant();
            using (var conn = DB.Instance.NewDbConnection())
            {
                DB.Instance.OpenConn(conn);
                DiContainer.GetInstance<UpgradeManager>().PerformSqlServerUpgrade(conn);
                Config.InitDatabase(conn, DB.Instance);
                Config.TsysConfig.Update(conn);
                Config.LicenseCache = Config.BuildLicenseCache();
                Config.InitCredentialEncryption(conn, DB.Instance);
            }

            DiContainer.GetInstance<ServiceStatusJob>().Execute(new JobExecutionResultEventArgs());
            Refresh();
        }

        public ScanConfiguration Config => ServiceStart.ScanConfig;

        /// <summary>
        /// Points the service's database access at this database (other tests point it at theirs).
        /// </summary>
        public void Use() => DB.Instance.ConnectionString = sql.ConnectionString("svc");

        /// <summary>
        /// The configuration job's run: the caches whose time in tsysUpdate moved are loaded again.
        /// </summary>
        public void Refresh() => DiContainer.GetInstance<ConfigRefreshJob>().Execute(new JobExecutionResultEventArgs());

        /// <summary>
        /// Marks a configuration table changed, as the web console does when it saves one.
        /// </summary>
        public void Touch(string table) => Execute($"UPDATE tsysUpdate SET {table} = @p0", new DateTime(2024, 1, 1).AddMinutes(++touches));

        public void Execute(string query, params object[] values) => sql.Execute("svc", query, values);

        public DataTable Rows(string query) => DB.Instance.ExecuteDataset(query);

        public void Dispose()
        {
            DiContainer.Dispose();
            sql.Dispose();
        }
    }

    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>, ICollectionFixture<SnmpdFixture>
    {
    }
}
