using System.Data;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;

// The asset's row, found or made before a Windows scan.
internal sealed partial class ComputerScanner
{
    /// <summary>
    /// Finds the asset's row by its AssetUnique, or adds it (a Windows asset, type -1, scanned by
    /// this server, active) with its custom row, and sets AssetID; it stays empty when neither works.
    /// </summary>
    public ScanningAsset InitAsset(ScanningAsset myScanningAsset, IDbConnection sqlcon)
    {
        EnsureAssetId(myScanningAsset, sqlcon);
        if (!string.IsNullOrWhiteSpace(myScanningAsset.AssetID)) return myScanningAsset;
        try
        {
            var id = database.GetUniqueKey(sqlcon, "SELECT AssetID FROM tblAssets WHERE AssetUnique = @unique",
                "INSERT INTO tblAssets (AssetUnique, AssetName, Domain, IPAddress, Assettype, Scanserver, Firstseen, Lastseen) VALUES (@unique, @name, @domain, @ip, -1, @server, GETDATE(), GETDATE())",
                database.NewDBParameter("@unique", myScanningAsset.AssetUnique), database.NewDBParameter("@name", myScanningAsset.AssetName ?? ""),
                database.NewDBParameter("@domain", myScanningAsset.Domain ?? ""), database.NewDBParameter("@ip", myScanningAsset.IpAddress ?? ""),
                database.NewDBParameter("@server", scanConfig.ThisServer));
            database.ExecuteNonQuery(sqlcon, "INSERT INTO tblAssetCustom (AssetID, State) SELECT @id, 1 WHERE NOT EXISTS (SELECT 1 FROM tblAssetCustom WHERE AssetID = @id)",
                database.NewDBParameter("@id", id));
            myScanningAsset.AssetID = id > 0 ? id.ToString() : string.Empty;
        }
        catch (System.Exception ex)
        {
            Logger.Info(myScanningAsset, ex, "Could not add the asset " + myScanningAsset.AssetUnique);
        }

        return myScanningAsset;
    }
}

// The route that GetBestRoute (iphlpapi) gives: a MIB_IPFORWARDROW, its fields in order.
internal sealed partial class ComputerScanner
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    internal struct BestRouteResult
    {
        public uint ForwardDest, ForwardMask, ForwardPolicy, ForwardNextHop, ForwardIfIndex, ForwardType, ForwardProto, ForwardAge,
            ForwardNextHopAS, ForwardMetric1, ForwardMetric2, ForwardMetric3, ForwardMetric4, ForwardMetric5;
    }
}
