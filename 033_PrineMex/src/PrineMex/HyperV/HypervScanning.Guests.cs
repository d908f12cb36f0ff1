using PrineMex.Domain;
using PrineMex.Domain.HyperV;
using PrineMex.DL;
using Ralvorix.EF.Toolkit;

namespace PrineMex.HyperV
{
    public partial class HypervScanning
    {
        /// <summary>
        /// A guest found as a stored asset keeps what its own scans found; the host's scan gives it the guest's memory
        /// and the host's location only where it has none, and marks it seen.
        /// </summary>
        private Asset UpdateHyperVAsset(HyperVVmInfo vmInfo, Asset asset, string sysname, string hostingMacAddress, int locationid, decimal? totalMemory, IDbContext dbContext)
        {
            if (asset.Memory == 0 && totalMemory.HasValue) asset.Memory = totalMemory.Value;
            if (asset.LocationID <= 0) asset.LocationID = locationid;
            asset.Lastseen = _dateTimeService.GetDatabaseDateTime();
            Sql.Run(dbContext.Connection, "UPDATE tblAssets SET Memory = @m, LocationID = @l, Lastseen = @s WHERE AssetID = @a",
                "@m", asset.Memory, "@l", asset.LocationID, "@s", asset.Lastseen, "@a", asset.Id);
            return asset;
        }
    }
}
