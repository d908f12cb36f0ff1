using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.BL.ExtendedDisplay;
using PrineMex.BL.Softwares;
using PrineMex.BL.UniTables;
using PrineMex.DL.Infrastructure;
using PrineMex.DL.Repositories;
using PrineMex.Domain.Enums;
using PrineMex.Domain.ExtendedDisplay;
using PrineMex.Domain.Softwares;
using PrineMex.IBL.ExtendedDisplay;
using PrineMex.IBL.Softwares;
using PrineMex.IBL.UniTables;
using PrineMex.Logging;
using PrineMex.Utilities;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Softwares
{
    /// <summary>
    /// The software found on Windows assets (tblSoftware), each title once in tblSoftwareUni.
    /// </summary>
    public interface ISoftwareManager
    {
        IList<Software> GetWindowsSoftwareByAssetId(int assetId, IDbContext context);

        IList<SoftwareUni> GetSoftwareUnisByOsType(OsType osType, IDbContext context);

        void BulkInsertAndSaveWindowsSoftware(IEnumerable<Software> software, IDbContext context);

        void BulkUpdateAndSaveWindowsSoftware(IEnumerable<Software> software, IDbContext context);

        void BulkDeleteAndSaveWindowsSoftware(IEnumerable<Software> software, IDbContext context);

        void BulkInsertAndSaveSoftwareUnis(IEnumerable<SoftwareUni> softwareUnis, IDbContext context);

        /// <summary>
        /// The software an app of the Microsoft Store found on the asset stands for, its title made known.
        /// </summary>
        Software MapMsStoreScanResultToSoftware(object msStoreApp, int assetId, IDbContext context);
    }
}

namespace PrineMex.IBL.UniTables
{
    public interface IUniTableManager
    {
        /// <summary>
        /// Removes the titles (of software, services, autoruns ...) that no asset holds any more,
        /// nor held within the days.
        /// </summary>
        void CleanUpUniTables(int days, IDbContext context);
    }
}

namespace PrineMex.IBL.ExtendedDisplay
{
    /// <summary>
    /// What is known of a monitor's model beyond its EDID (tblExtendedDisplayUni), linked to the
    /// monitor assets of that model (tblExtendedDisplay).
    /// </summary>
    public interface IExtendedDisplayManager
    {
        void ExtendDisplayData(string model, string manufacturer, int monitorAssetId, IDbContext context);

        void RemoveAllExtendedDisplayData(IDbContext context);

        void RemoveUnlinkedExtendedDisplayUniData(IDbContext context);
    }
}

namespace PrineMex.BL.Softwares
{
    public class SoftwareManager : ISoftwareManager
    {
        /// <summary>
        /// This is the SET list shared by the update. AssetID and softID are left out because they
        /// are the key.
        /// </summary>
        private const string Columns = "softwareVersion = @v, InstallDate = @i, InstallLocation = @l, CurrentUser = @c, MSI = @m, MsStore = @s, CatalogSoftwareId = @g, Is32Bit = @b, lastchanged = @d";

        /// <summary>
        /// The join leaves out software whose title row is missing, and the filter keeps only
        /// Windows titles. CatalogSoftwareId is read directly when it is a long and converted
        /// otherwise; DBNull gives null.
        /// </summary>
        public IList<Software> GetWindowsSoftwareByAssetId(int assetId, IDbContext context) =>
            DB.Instance.ExecuteDataset(context.Connection, "SELECT s.*, u.softwareName, u.softwarePublisher, u.OSType FROM tblSoftware s JOIN tblSoftwareUni u ON u.SoftID = s.softID WHERE s.AssetID = @a AND u.OSType = @o",
                DB.Instance.NewDBParameter("@a", assetId), DB.Instance.NewDBParameter("@o", OsType.Windows)).Rows.Cast<DataRow>().Select(r => new Software
            {
                AssetId = assetId, SoftwareUniId = r["softID"].FixDbNullInt(), SoftwareVersion = r["softwareVersion"] as string, InstallLocation = r["InstallLocation"] as string,
                InstallDate = r["InstallDate"].FixDbNullNullableDateTime(), CatalogSoftwareId = r["CatalogSoftwareId"] as long? ?? (r["CatalogSoftwareId"] is DBNull ? null : Convert.ToInt64(r["CatalogSoftwareId"])),
                Is32Bit = r["Is32Bit"] is DBNull ? null : Convert.ToBoolean(r["Is32Bit"]), CurrentUser = r["CurrentUser"].FixDbNull<bool>(), MSI = r["MSI"].FixDbNull<bool>(),
                MsStore = r["MsStore"].FixDbNull<bool>(), LastChanged = Utils.FixDbNullDateTime(r["lastchanged"]),
                SoftwareUni = new SoftwareUni { Id = r["softID"].FixDbNullInt(), SoftwareName = r["softwareName"] as string, SoftwarePublisher = r["softwarePublisher"] as string, OSType = r["OSType"].FixDbNullInt() }
            }).ToList();

        public IList<SoftwareUni> GetSoftwareUnisByOsType(OsType osType, IDbContext context) => new SoftwareUniRepository().GetSoftwareUnisByOsType(osType, context);

        public void BulkInsertAndSaveWindowsSoftware(IEnumerable<Software> software, IDbContext context) =>
            Each(software, context, "INSERT INTO tblSoftware (AssetID, softID, softwareVersion, InstallDate, InstallLocation, CurrentUser, MSI, MsStore, CatalogSoftwareId, Is32Bit, lastchanged) " +
                "VALUES (@a, @u, @v, @i, @l, @c, @m, @s, @g, @b, @d)");

        public void BulkUpdateAndSaveWindowsSoftware(IEnumerable<Software> software, IDbContext context) =>
            Each(software, context, $"UPDATE tblSoftware SET {Columns} WHERE AssetID = @a AND softID = @u");

        public void BulkDeleteAndSaveWindowsSoftware(IEnumerable<Software> software, IDbContext context) =>
            Each(software, context, "DELETE FROM tblSoftware WHERE AssetID = @a AND softID = @u");

        public void BulkInsertAndSaveSoftwareUnis(IEnumerable<SoftwareUni> softwareUnis, IDbContext context) => new SoftwareUniRepository().BulkInsertAndSave(softwareUnis, context);

        public Software MapMsStoreScanResultToSoftware(object msStoreApp, int assetId, IDbContext context)
        {
            // Returns the first of the named properties that exists and holds a non-empty string,
            // or else an empty string. Properties that are not strings are passed over.
            string Text(params string[] names) => names.Select(n => msStoreApp.GetType().GetProperty(n)?.GetValue(msStoreApp) as string).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? string.Empty;
            var name = Text("DisplayName", "Name");
            var publisher = Text("PublisherDisplayName", "Publisher");
            // The name and publisher must match exactly, case included. Every Windows title is
            // fetched on each call.
            var uni = GetSoftwareUnisByOsType(OsType.Windows, context).FirstOrDefault(u => u.SoftwareName == name && u.SoftwarePublisher == publisher);
            if (uni == null)
            {
                uni = new SoftwareUni { SoftwareName = name, SoftwarePublisher = publisher, ApplicationId = Text("PackageFamilyName", "ApplicationId"), OSType = (int)OsType.Windows };
                BulkInsertAndSaveSoftwareUnis(new[] { uni }, context);
            }

            // Only the version and install location come from the app. The install date and the
            // flags other than MsStore keep their defaults.
            return new Software { AssetId = assetId, SoftwareUniId = uni.Id, SoftwareUni = uni, SoftwareVersion = Text("Version"), InstallLocation = Text("InstallLocation"), MsStore = true };
        }

        /// <summary>
        /// One statement per item, and each one gets the full parameter set, whichever parameters
        /// it uses.
        /// </summary>
        private static void Each(IEnumerable<Software> software, IDbContext context, string sql)
        {
            foreach (var s in software)
            {
                // softID is SoftwareUniId when that is positive, else the title's Id, or null when
                // there is no title. An unset LastChanged becomes this machine's local time, not
                // the database's.
                DB.Instance.ExecuteNonQuery(context.Connection, sql, P("@a", s.AssetId), P("@u", s.SoftwareUniId > 0 ? s.SoftwareUniId : s.SoftwareUni?.Id), P("@v", s.SoftwareVersion),
                    P("@i", s.InstallDate), P("@l", s.InstallLocation), P("@c", s.CurrentUser), P("@m", s.MSI), P("@s", s.MsStore), P("@g", s.CatalogSoftwareId), P("@b", s.Is32Bit),
                    P("@d", s.LastChanged == default ? DateTime.Now : s.LastChanged));
            }
        }

        private static System.Data.Common.DbParameter P(string name, object value) => DB.Instance.NewDBParameter(name, value);
    }
}

namespace PrineMex.BL.UniTables
{
    public class UniTableManager : IUniTableManager
    {
        // Each title table, its key, and the tables (the asset's and its history) that hold its titles.
        private static readonly (string Uni, string Key, string Holder)[] Tables =
        {
            ("tblSoftwareUni", "SoftID", "tblSoftware"), ("tblServicesUni", "ServiceuniqueID", "tblServices"), ("tblAutorunUni", "AutorunUNI", "tblAutorun"),
            ("tblBootConfigurationUni", "BootConfigurationUniID", "tblBootConfiguration"), ("tblQuickFixEngineeringUni", "QFEID", "tblQuickFixEngineering"),
            ("tblSharesUni", "ShareUniqueID", "tblShares"), ("tblFeatureUni", "featUniID", "tblFeature"), ("tblGroupUni", "GroupID", "tblGroups")
        };

        /// <summary>
        /// For each table, this deletes titles held by no current row and by no history row changed
        /// within the days. With 30 days, a title that only a history row from 10 days ago still
        /// holds is kept.
        /// </summary>
        public void CleanUpUniTables(int days, IDbContext context)
        {
            foreach (var (uni, key, holder) in Tables)
            {
                // The history table is tblSoftwareHist for software and the holder plus "hist" for
                // the rest, e.g. tblServiceshist.
                var history = holder == "tblSoftware" ? "tblSoftwareHist" : holder + "hist";
                // IS NOT NULL is needed because NOT IN against a subquery that holds a NULL is
                // never true, so nothing would be deleted.
                var removed = DB.Instance.ExecuteNonQuery(context.Connection, $"DELETE FROM {uni} WHERE {key} NOT IN (SELECT {key} FROM {holder} WHERE {key} IS NOT NULL) " +
                    $"AND {key} NOT IN (SELECT {key} FROM {history} WHERE {key} IS NOT NULL AND lastchanged > DATEADD(day, @d, GETDATE()))", DB.Instance.NewDBParameter("@d", -days));
                // The count is logged for every table, including 0.
                Logger.LogSection(LogSection.cmdLogCleanup, LogLevel.Cleanup, $"{removed} unused rows removed from {uni}");
            }
        }
    }
}

namespace PrineMex.BL.ExtendedDisplay
{
    public class ExtendedDisplayManager : IExtendedDisplayManager
    {
        private readonly BL.IScanConfig config;

        public ExtendedDisplayManager(BL.IScanConfig config)
        {
            this.config = config;
        }

        /// <summary>
        /// Links the monitor to what the extended display list knows of its model, stored once a model.
        /// </summary>
        public void ExtendDisplayData(string model, string manufacturer, int monitorAssetId, IDbContext context)
        {
            // The model matches regardless of case. A list entry without a manufacturer matches
            // any manufacturer. When the cache is null, nothing is known.
            var known = config.ExtendedDisplayUniCache?.FirstOrDefault(d => string.Equals(d.Model, model, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(d.Manufacturer) || string.Equals(d.Manufacturer, manufacturer, StringComparison.OrdinalIgnoreCase)));
            // The old link is removed first, so a monitor whose model is no longer listed keeps no
            // link.
            DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblExtendedDisplay WHERE AssetID = @a", DB.Instance.NewDBParameter("@a", monitorAssetId));
            if (known == null)
            {
                return;
            }

            // A missing manufacturer is stored as an empty string, so the lookup by Manufacturer =
            // @f can find it again; = never matches NULL.
            var id = DB.Instance.GetUniqueKey(context.Connection, "SELECT ID FROM tblExtendedDisplayUni WHERE Manufacturer = @f AND Model = @m",
                "INSERT INTO tblExtendedDisplayUni (Manufacturer, Model, DisplayName, ScreenSize, Resolution, PanelType) VALUES (@f, @m, @n, @s, @r, @p)",
                DB.Instance.NewDBParameter("@f", known.Manufacturer ?? string.Empty), DB.Instance.NewDBParameter("@m", known.Model), DB.Instance.NewDBParameter("@n", known.DisplayName),
                DB.Instance.NewDBParameter("@s", known.ScreenSize), DB.Instance.NewDBParameter("@r", known.Resolution), DB.Instance.NewDBParameter("@p", known.PanelType));
            DB.Instance.ExecuteNonQuery(context.Connection, "INSERT INTO tblExtendedDisplay (AssetID, ExtendedDisplayUniID) VALUES (@a, @u)",
                DB.Instance.NewDBParameter("@a", monitorAssetId), DB.Instance.NewDBParameter("@u", id));
        }

        public void RemoveAllExtendedDisplayData(IDbContext context) =>
            DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblExtendedDisplay; DELETE FROM tblExtendedDisplayUni");

        public void RemoveUnlinkedExtendedDisplayUniData(IDbContext context) =>
            DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblExtendedDisplayUni WHERE ID NOT IN (SELECT ExtendedDisplayUniID FROM tblExtendedDisplay)");
    }
}
