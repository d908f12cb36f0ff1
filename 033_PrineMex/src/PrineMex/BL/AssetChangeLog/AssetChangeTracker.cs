using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Recognition;
using PrineMex.IBL.AssetChangeLog;
using PrineMex.Utilities;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.AssetChangeLog
{
    /// <summary>
    /// Logs the changes of an asset's tracked fields (AssetField) with where each new value came
    /// from (tblAssetChangeLog). A change is logged only once its save ran without error.
    /// </summary>
    public interface IAssetChangeTracker
    {
        void AddChangeLogForNewAsset(DataRow asset, int assetId, AssetChangeSource source, Dictionary<AssetField, AssetChangeSource> fieldSources);

        void AddChangeLogForNewAssetCustom(DataRow assetCustom, int assetId, AssetChangeSource source, Dictionary<AssetField, AssetChangeSource> fieldSources);

        void AddChangeLogForChangedAsset(DataRow asset, int assetId, AssetChangeSource source, Action save, Dictionary<AssetField, AssetChangeSource> fieldSources);

        void AddChangeLogForChangedAssetCustom(DataRow assetCustom, int assetId, AssetChangeSource source, Action save, Dictionary<AssetField, AssetChangeSource> fieldSources);

        /// <summary>
        /// Old and new values are read from the database around save, so only what save stored
        /// counts.
        /// </summary>
        void AddChangeLogForChangedAsset(int assetId, AssetChangeSource source, Func<Asset> save, Dictionary<AssetField, AssetChangeSource> fieldSources);

        void AddChangeLogForChangedAssetCustom(int assetId, AssetChangeSource source, Func<AssetCustom> save, Dictionary<AssetField, AssetChangeSource> fieldSources);

        /// <summary>
        /// Logs, as the scanner's, what changed in the asset since the snapshots taken before its scan.
        /// </summary>
        void AddChangeLogForChangedAsset(Asset before, AssetCustom customBefore);

        void CreateChangeLogsForExistingAsset(Asset asset, DeviceRecognition recognition, IDbContext context);

        bool IsAssetFieldUpdatedBySource(int assetId, AssetField field, AssetChangeSource source);
    }
}

namespace PrineMex.BL.AssetChangeLog
{
    public class AssetChangeTracker : IAssetChangeTracker
    {
        // The tracked fields and their columns, of tblAssets and of tblAssetCustom.
        private static readonly Dictionary<AssetField, string> AssetColumns = new()
        {
            { AssetField.AssetName, "AssetName" }, { AssetField.DeviceType, "Assettype" }, { AssetField.OsCode, "OScode" },
            { AssetField.Version, "Version" }, { AssetField.BuildNumber, "BuildNumber" }
        };

        private static readonly Dictionary<AssetField, string> CustomColumns = new()
        {
            { AssetField.Manufacturer, "Manufacturer" }, { AssetField.Model, "Model" }, { AssetField.SerialNumber, "Serialnumber" }
        };

        private readonly IDateTimeService dateTimeService;

        public AssetChangeTracker(IDateTimeService dateTimeService)
        {
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Every non-empty tracked value is logged with NULL as its old value.
        /// </summary>
        public void AddChangeLogForNewAsset(DataRow asset, int assetId, AssetChangeSource source, Dictionary<AssetField, AssetChangeSource> fieldSources) =>
            Log(assetId, Empty(AssetColumns), Values(asset, AssetColumns, DataRowVersion.Current), source, fieldSources);

        public void AddChangeLogForNewAssetCustom(DataRow assetCustom, int assetId, AssetChangeSource source, Dictionary<AssetField, AssetChangeSource> fieldSources) =>
            Log(assetId, Empty(CustomColumns), Values(assetCustom, CustomColumns, DataRowVersion.Current), source, fieldSources);

        public void AddChangeLogForChangedAsset(DataRow asset, int assetId, AssetChangeSource source, Action save, Dictionary<AssetField, AssetChangeSource> fieldSources) =>
            Changed(asset, AssetColumns, assetId, source, save, fieldSources);

        public void AddChangeLogForChangedAssetCustom(DataRow assetCustom, int assetId, AssetChangeSource source, Action save, Dictionary<AssetField, AssetChangeSource> fieldSources) =>
            Changed(assetCustom, CustomColumns, assetId, source, save, fieldSources);

        /// <summary>
        /// The saved entity returned by save is not used. Only the stored rows before and after it
        /// count.
        /// </summary>
        public void AddChangeLogForChangedAsset(int assetId, AssetChangeSource source, Func<Asset> save, Dictionary<AssetField, AssetChangeSource> fieldSources) =>
            Stored(assetId, AssetColumns, source, () => save(), fieldSources);

        public void AddChangeLogForChangedAssetCustom(int assetId, AssetChangeSource source, Func<AssetCustom> save, Dictionary<AssetField, AssetChangeSource> fieldSources) =>
            Stored(assetId, CustomColumns, source, () => save(), fieldSources);

        public void AddChangeLogForChangedAsset(Asset before, AssetCustom customBefore)
        {
            // Without a snapshot there is nothing to compare, so nothing is logged.
            if (before == null)
            {
                return;
            }

            var old = Of(before, customBefore);
            // Old values come from the snapshots, new ones from both tables as stored now. Every
            // change is logged as the scanner's.
            Log(before.Id, old, Read(before.Id, AssetColumns.Concat(CustomColumns)), AssetChangeSource.Scanner, null);
        }

        /// <summary>
        /// The first entries of an asset stored before its changes were logged: a value that
        /// recognition gives too is recognition's, the others the scanner's. They are saved with the context.
        /// </summary>
        public void CreateChangeLogsForExistingAsset(Asset asset, DeviceRecognition recognition, IDbContext context)
        {
            // Recognition's values as text. DeviceType is the enum's number, so it compares with
            // Of's value.
            var recognized = new Dictionary<AssetField, string>
            {
                { AssetField.DeviceType, recognition == null ? null : ((int)recognition.Type).ToString() }, { AssetField.Manufacturer, recognition?.Brand },
                { AssetField.Model, recognition?.Model }, { AssetField.SerialNumber, recognition?.Serial }, { AssetField.OsCode, recognition?.OsName },
                { AssetField.Version, recognition?.OsVersion }, { AssetField.BuildNumber, recognition?.OsBuild }
            };
            // Empty values get no entry. Without a custom row, manufacturer, model and serial are
            // null and skipped.
            foreach (var value in Of(asset, asset.AssetCustom.FirstOrDefault()).Where(v => !string.IsNullOrEmpty(v.Value)))
            {
                var source = recognized.TryGetValue(value.Key, out var r) && r == value.Value ? AssetChangeSource.Recognition : AssetChangeSource.Scanner;
                // Queued on the context, not run here. As the first entry, OldValue is NULL.
                context.Add("INSERT INTO tblAssetChangeLog (AssetID, Field, OldValue, NewValue, Source, Changed) VALUES (@a, @f, NULL, @n, @s, @d)",
                    P("@a", asset.Id), P("@f", value.Key), P("@n", value.Value), P("@s", source), P("@d", dateTimeService.GetDatabaseDateTime()));
            }
        }

        /// <summary>
        /// Whether the field's last logged change came from the source.
        /// </summary>
        public bool IsAssetFieldUpdatedBySource(int assetId, AssetField field, AssetChangeSource source) =>
            DB.Instance.ExecuteScalar("SELECT TOP 1 Source FROM tblAssetChangeLog WHERE AssetID = @a AND Field = @f ORDER BY Changed DESC, ID DESC", P("@a", assetId), P("@f", field)) is var s
            && s != null && s != DBNull.Value && Convert.ToInt32(s) == (int)source;

        private void Changed(DataRow row, Dictionary<AssetField, string> columns, int assetId, AssetChangeSource source, Action save, Dictionary<AssetField, AssetChangeSource> fieldSources)
        {
            // A row added since its last AcceptChanges has no original version, so every value
            // counts as new.
            var old = row.HasVersion(DataRowVersion.Original) ? Values(row, columns, DataRowVersion.Original) : Empty(columns);
            // Both versions are read before save, which may accept the row's changes.
            var current = Values(row, columns, DataRowVersion.Current);
            // If save throws, nothing is logged.
            save();
            Log(assetId, old, current, source, fieldSources);
        }

        private void Stored(int assetId, Dictionary<AssetField, string> columns, AssetChangeSource source, Action save, Dictionary<AssetField, AssetChangeSource> fieldSources)
        {
            var old = Read(assetId, columns);
            save();
            Log(assetId, old, Read(assetId, columns), source, fieldSources);
        }

        private void Log(int assetId, Dictionary<AssetField, string> old, Dictionary<AssetField, string> current, AssetChangeSource source, Dictionary<AssetField, AssetChangeSource> fieldSources)
        {
            // Null and empty count as equal, so a change from NULL to "" is not logged. A field
            // missing from old counts as empty.
            foreach (var field in current.Keys.Where(f => (old.TryGetValue(f, out var o) ? o ?? string.Empty : string.Empty) != (current[f] ?? string.Empty)))
            {
                DB.Instance.ExecuteNonQuery("INSERT INTO tblAssetChangeLog (AssetID, Field, OldValue, NewValue, Source, Changed) VALUES (@a, @f, @o, @n, @s, @d)",
                    P("@a", assetId), P("@f", field), P("@o", old.TryGetValue(field, out var o) ? o : null), P("@n", current[field]),
                    P("@s", fieldSources != null && fieldSources.TryGetValue(field, out var s) ? s : source), P("@d", dateTimeService.GetDatabaseDateTime()));
            }
        }

        private static Dictionary<AssetField, string> Values(DataRow row, Dictionary<AssetField, string> columns, DataRowVersion version) =>
            columns.Where(c => row.Table.Columns.Contains(c.Value)).ToDictionary(c => c.Key, c => Text(row[c.Value, version]));

        private static Dictionary<AssetField, string> Empty(Dictionary<AssetField, string> columns) => columns.ToDictionary(c => c.Key, c => (string)null);

        private static Dictionary<AssetField, string> Read(int assetId, IEnumerable<KeyValuePair<AssetField, string>> columns)
        {
            // One joined row holds both tables' columns. With no asset row every value is null.
            // With several custom rows only the first is used.
            var row = DB.Instance.ExecuteDataset("SELECT * FROM tblAssets a LEFT JOIN tblAssetCustom c ON c.AssetID = a.AssetID WHERE a.AssetID = @a", P("@a", assetId)).Rows.Cast<DataRow>().FirstOrDefault();
            return columns.ToDictionary(c => c.Key, c => row == null ? null : Text(row[c.Value]));
        }

        private static Dictionary<AssetField, string> Of(Asset asset, AssetCustom custom) => new()
        {
            { AssetField.AssetName, asset.AssetName }, { AssetField.DeviceType, ((int)asset.Assettype).ToString() }, { AssetField.OsCode, asset.OScode },
            { AssetField.Version, asset.Version }, { AssetField.BuildNumber, asset.BuildNumber }, { AssetField.Manufacturer, custom?.Manufacturer },
            { AssetField.Model, custom?.Model }, { AssetField.SerialNumber, custom?.Serialnumber }
        };

        /// <summary>
        /// An enum gives its number, so a value of 3 reads "3", the same text Of builds for
        /// DeviceType.
        /// </summary>
        private static string Text(object value) => value == null || value is DBNull ? null : value is Enum e ? Convert.ToInt32(e).ToString() : Convert.ToString(value);

        private static System.Data.Common.DbParameter P(string name, object value) => DB.Instance.NewDBParameter(name, value);
    }
}
