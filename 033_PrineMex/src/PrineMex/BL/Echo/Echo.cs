using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using PrineMex.BL.Echo;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Repositories;
using PrineMex.Domain;
using PrineMex.Domain.Echo;
using PrineMex.IBL.DatabaseCache;
using PrineMex.IBL.Echo;
using PrineMex.IDL.Echo;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Encryption;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Echo
{
    /// <summary>
    /// The agents' groups (tblLsAgentGroup): one is the default that new agents join.
    /// </summary>
    public interface IEchoGroupManager
    {
        EchoGroup CreateDefaultEchoGroup(AsServer asServer, IDbContext context);

        void ResetLastChangedForAllGroups(IDbContext context);
    }

    /// <summary>
    /// How agents reach this installation through the vendor's relay (tsysLsAgentRelayConfig), and
    /// the requests to the relay that the web console queues there.
    /// </summary>
    public interface IEchoRelayConfigManager : IDisposable
    {
        EchoRelayConfig GetEchoRelayConfig(IDbContext context, string serverName = null);

        EchoRelayConfig CreateEchoRelayConfig(Guid agentKey, AsServer asServer, IDbContext context);

        void UpdateRelayConfig(EchoRelayConfig config, IDbContext context);

        void RequestRelayValidation(IDbContext context);

        void ExecuteRelayRequests(IDbContext context);
    }

    public interface IEchoRelayConfigManagerFactory
    {
        IEchoRelayConfigManager Create(ITsysASServersCachedRow thisServer, IPasswordEncoder credentialEncryption);
    }
}

namespace PrineMex.BL.Echo
{
    /// <summary>
    /// The configuration file an agent downloads: its installation's key, its group and the agent version to run.
    /// </summary>
    public interface ILsAgentConfigManager
    {
        LsAgentConfig CreateConfig(Guid agentKey, Guid groupId, string agentVersion);
    }

    public class LsAgentConfigManager : ILsAgentConfigManager
    {
        public LsAgentConfig CreateConfig(Guid agentKey, Guid groupId, string agentVersion) => new LsAgentConfig
        {
            Config = Encoding.UTF8.GetBytes($"AgentKey={agentKey}\r\nGroup={groupId}\r\nVersion={agentVersion}\r\n"),
            ConfigV2 = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { AgentKey = agentKey, Group = groupId, Version = agentVersion }))
        };
    }

    public class EchoGroupManager : IEchoGroupManager
    {
        private readonly IEchoGroupRepository groups;
        private readonly IDateTimeService dateTimeService;

        public EchoGroupManager(IEchoGroupRepository groups, IDateTimeService dateTimeService)
        {
            this.groups = groups;
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// The default group, made (enabled, updating its agents) when there is none.
        /// </summary>
        public EchoGroup CreateDefaultEchoGroup(AsServer asServer, IDbContext context) =>
            groups.FindBy(g => g.IsDefault, context).FirstOrDefault()
            ?? groups.AddAndSave(new EchoGroup { Name = "Default", IsDefault = true, Status = EchoAssetGroupStatus.Enabled, AutoUpdate = true, LastChanged = dateTimeService.GetDatabaseDateTime() }, context);

        /// <summary>
        /// Marks every group changed, so that its agents fetch their configuration again.
        /// </summary>
        public void ResetLastChangedForAllGroups(IDbContext context) =>
            DB.Instance.ExecuteNonQuery(context.Connection, "UPDATE tblLsAgentGroup SET LastChanged = @d", DB.Instance.NewDBParameter("@d", dateTimeService.GetDatabaseDateTime()));
    }

    public class EchoRelayConfigManagerFactory : IEchoRelayConfigManagerFactory
    {
        private readonly IEchoRelayConfigRepository configs;

        public EchoRelayConfigManagerFactory(IEchoRelayConfigRepository configs)
        {
            this.configs = configs;
        }

        public IEchoRelayConfigManager Create(ITsysASServersCachedRow thisServer, IPasswordEncoder credentialEncryption) => new EchoRelayConfigManager(configs);
    }

    /// <summary>
    /// The relay's configuration is kept here; the relay itself is the vendor's service, which
    /// cannot be reached from this machine: a queued request stays queued, and says so in the log.
    /// </summary>
    public class EchoRelayConfigManager : IEchoRelayConfigManager
    {
        private readonly IEchoRelayConfigRepository configs;

        public EchoRelayConfigManager(IEchoRelayConfigRepository configs)
        {
            this.configs = configs;
        }

        public EchoRelayConfig GetEchoRelayConfig(IDbContext context, string serverName = null)
        {
            var config = configs.GetEchoRelayConfig(context);
            if (config != null)
            {
                var server = DB.Instance.ExecuteScalar(context.Connection, "SELECT TOP 1 Servername FROM tsysLsAgentRelayConfig") as string;
                config.ScanServer = new AsServerRepository().GetAsServerByServerName(server, context) ?? new AsServer { Servername = server };
            }

            return config == null || serverName == null || string.Equals(serverName, config.ScanServer.Servername, StringComparison.OrdinalIgnoreCase) ? config : null;
        }

        public EchoRelayConfig CreateEchoRelayConfig(Guid agentKey, AsServer asServer, IDbContext context)
        {
            var config = new EchoRelayConfig { AgentKey = agentKey, ScanServer = asServer };
            configs.AddAndSave(config, context);
            DB.Instance.ExecuteNonQuery(context.Connection, "UPDATE tsysLsAgentRelayConfig SET Servername = @s WHERE AgentKey = @k",
                DB.Instance.NewDBParameter("@s", asServer.Servername), DB.Instance.NewDBParameter("@k", agentKey));
            return config;
        }

        public void UpdateRelayConfig(EchoRelayConfig config, IDbContext context) => configs.UpdateAndSave(config, context);

        public void RequestRelayValidation(IDbContext context) => DB.Instance.ExecuteNonQuery(context.Connection, "UPDATE tsysLsAgentRelayConfig SET RequestValidation = 1");

        public void ExecuteRelayRequests(IDbContext context)
        {
            var config = configs.GetEchoRelayConfig(context);
            if (config != null && (config.RequestValidation || config.RequestOverride || config.RequestDisable))
            {
                Logger.LogSection(LogSection.EchoManager, LogLevel.Warn, "The relay service cannot be reached from this installation; its requests stay queued.");
            }
        }

        public void Dispose()
        {
        }
    }
}
