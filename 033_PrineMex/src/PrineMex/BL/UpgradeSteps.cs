using System.Data;
using PrineMex.IBL;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL
{
    public interface IRoleManager
    {
        void AddBitlockerPermissions(IDbContext context);
    }

    public interface IDatabaseSqlServerManager
    {
        void CreateChangeTrackingTriggers(string connectionString);
    }
}

namespace PrineMex.BL
{
    /// <summary>
    /// The web console's roles. Upgrade script 201, which brought the BitLocker permissions, is not in the first
    /// commit, nor is the permission's number: the roles are left as they are.
    /// </summary>
    public class RoleManager : IRoleManager
    {
        public void AddBitlockerPermissions(IDbContext context)
        {
        }
    }

    /// <summary>
    /// Stand-in: the triggers that track the changes the cloud sync sends to the vendor's cloud. The cloud cannot
    /// be reached from here, so there is no sync for them to feed.
    /// </summary>
    public class DatabaseSqlServerManager : IDatabaseSqlServerManager
    {
        public void CreateChangeTrackingTriggers(string connectionString) => LECServiceAgent.BL.Managers.Cloud.Unreachable("create the change tracking triggers of the sync");
    }
}

namespace PrineMex.BL.Mailing.Sanitizer
{
    /// <summary>
    /// HTML of the helpdesk's texts without what can run script (HtmlSanitizer's defaults).
    /// </summary>
    public static class HtmlSanitizer
    {
        public static string SanitizeHtml(string html) => new Ganss.Xss.HtmlSanitizer().Sanitize(html);
    }
}

namespace PrineMex.DL
{
    /// <summary>
    /// The steps around upgrade script 20, the first after the base scripts. Upgrade scripts are not in the first
    /// commit (a new database is made at the current version), so there is nothing to prepare or finish.
    /// </summary>
    public static class SchemaUpgradeSteps
    {
        public static void PreUpgrade_109(IDbConnection connection, bool isSqlServer)
        {
        }

        public static void PreUpgradeRecreateView_109(IDbConnection connection, bool isSqlServer)
        {
        }

        public static void PostUpgrade_109(IDbConnection connection, bool isSqlServer)
        {
        }
    }
}
