using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.DuplicateMerging;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.IBL.DuplicateMerging
{
    /// <summary>
    /// What the duplicate check found for an asset about to be saved from an IP scan.
    /// </summary>
    public enum DuplicateCheckResult
    {
        /// <summary>No other asset holds its MAC addresses.</summary>
        None,

        /// <summary>A Windows asset holds its MAC address: that one is kept, the IP scan's result dropped.</summary>
        Existing,

        /// <summary>Several other assets hold its MAC addresses; the asset's errors tell which.</summary>
        Invalid,

        /// <summary>One other asset holds its MAC address: the asset now carries that one's ID, so that row is updated.</summary>
        RelatedAssetIdInjected
    }

    public interface IDuplicateChecker
    {
        DuplicateCheckResult CheckForDuplicates(ScanningAsset asset, IDbConnection connection);
    }

    /// <summary>
    /// Joins two stored assets that turned out to be one.
    /// </summary>
    public interface IAssetMerger
    {
        /// <summary>
        /// Moves what the asset holds beyond its scan (comments, groups, relations, users, MAC
        /// addresses, warranty) to the other asset.
        /// </summary>
        void MergeAssets(int fromAssetId, int toAssetId, IDbConnection connection);

        void LogWindowsAssetsToMerge(IScanningAsset asset, DataRow assetToMerge);

        void AddMergeLoggingAndComment(IScanningAsset oldAsset, IScanningAsset newAsset, IDbConnection connection, string comment);
    }
}

namespace PrineMex.BL.DuplicateMerging
{
    public class DuplicateChecker : IDuplicateChecker
    {
        /// <summary>
        /// Looks for stored assets under another unique name that hold one of the asset's MAC addresses.
        /// </summary>
        public DuplicateCheckResult CheckForDuplicates(ScanningAsset asset, IDbConnection connection)
        {
            var macs = asset.MacAddresses.Where(m => !string.IsNullOrWhiteSpace(m)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (macs.Count == 0)
            {
                return DuplicateCheckResult.None;
            }

            try
            {
                var parameters = new List<object> { DB.Instance.NewDBParameter("@u", asset.AssetUnique ?? string.Empty) };
                var list = string.Join(", ", macs.Select((m, i) =>
                {
                    parameters.Add(DB.Instance.NewDBParameter("@m" + i, m));
                    return "@m" + i;
                }));
                var found = DB.Instance.ExecuteDataset(connection,
                    $"SELECT AssetID, AssetUnique, Assettype FROM tblAssets WHERE AssetUnique <> @u AND (Mac IN ({list}) OR AssetID IN (SELECT AssetID FROM tblAssetMacAddress WHERE Mac IN ({list})))",
                    parameters.ToArray()).Rows.Cast<DataRow>().ToList();
                if (found.Count == 0)
                {
                    return DuplicateCheckResult.None;
                }

                if (asset.AssetType != AssetTypes.Windows && found.Any(r => r["Assettype"].FixDbNullInt() == (int)AssetTypes.Windows))
                {
                    return DuplicateCheckResult.Existing;
                }

                if (found.Count > 1)
                {
                    asset.AssetErrors.Add(new AssetError
                    {
                        AssetId = asset.AssetIdNumeric, Errortype = AssetErrorType.Custom,
                        ErrorText = "Duplicate assets with the same MAC address: " + string.Join(", ", found.Select(r => r["AssetUnique"]))
                    });
                    return DuplicateCheckResult.Invalid;
                }

                asset.AssetID = found[0]["AssetID"].ToString();
                Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, $"Same MAC address as asset {asset.AssetID} ({found[0]["AssetUnique"]}), updating that one");
                return DuplicateCheckResult.RelatedAssetIdInjected;
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.IPScan, LogLevel.Error, asset, ex, "Error while checking duplicates");
                return DuplicateCheckResult.Invalid;
            }
        }
    }

    public class AssetMerger : IAssetMerger
    {
        public void MergeAssets(int fromAssetId, int toAssetId, IDbConnection connection)
        {
            if (fromAssetId <= 0 || toAssetId <= 0 || fromAssetId == toAssetId)
            {
                return;
            }

            var run = new Action<string>(sql => DB.Instance.ExecuteNonQuery(connection, sql, DB.Instance.NewDBParameter("@f", fromAssetId), DB.Instance.NewDBParameter("@t", toAssetId)));
            run("DELETE FROM tblAssetMacAddress WHERE AssetID = @f AND Mac IN (SELECT Mac FROM tblAssetMacAddress WHERE AssetID = @t)");
            run("DELETE FROM tblAssetGroupLink WHERE AssetID = @f AND AssetGroupID IN (SELECT AssetGroupID FROM tblAssetGroupLink WHERE AssetID = @t)");
            foreach (var table in new[] { "tblAssetComments", "tblAssetMacAddress", "tblAssetGroupLink", "tblAssetUserRelations", "tblWarranty" })
            {
                run($"UPDATE {table} SET AssetID = @t WHERE AssetID = @f");
            }

            run("UPDATE tblAssetRelations SET ParentAssetID = @t WHERE ParentAssetID = @f AND ChildAssetID <> @t");
            run("UPDATE tblAssetRelations SET ChildAssetID = @t WHERE ChildAssetID = @f AND ParentAssetID <> @t");
            Logger.Info($"[MERGE] Moved the data of asset {fromAssetId} to asset {toAssetId}");
        }

        public void LogWindowsAssetsToMerge(IScanningAsset asset, DataRow assetToMerge) =>
            Logger.Info($"[MERGE] Asset {asset.AssetID} ({asset.AssetUnique}) and asset {assetToMerge["AssetID"]} ({assetToMerge["AssetUnique"]}) are one asset");

        public void AddMergeLoggingAndComment(IScanningAsset oldAsset, IScanningAsset newAsset, IDbConnection connection, string comment)
        {
            Logger.Info($"[MERGE] Asset {oldAsset.AssetID} ({oldAsset.AssetUnique}) merged into asset {newAsset.AssetID} ({newAsset.AssetUnique})");
            DB.Instance.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetID, Comment, AddedBy) VALUES (@a, @c, 'Ralvorix')",
                DB.Instance.NewDBParameter("@a", newAsset.AssetIdNumeric), DB.Instance.NewDBParameter("@c", comment));
        }
    }
}
