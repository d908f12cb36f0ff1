using System;
using System.Data;
using System.Linq;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.SNMP;

/// <summary>
/// The custom OIDs (tsysCustomOidScanning, kept on the web console's configuration page): each whose
/// asset type, manufacturer and model are blank or the asset's is read from the device, and a value
/// it gives is written to the asset's custom field of the OID's number (tblAssetCustom.Custom1-20).
/// </summary>
public class OidManager : IOidManager
{
    public bool Process(int assetId, AssetTypes assetType, string manufacturer, string model, int snmpVersion, SnmpProvider snmp,
        string ipAddress, bool isSqlServer, string serverName, IDbContext dbContext)
    {
        var found = false;
        var oids = DB.Instance.ExecuteDataset(dbContext.Connection, "SELECT Name, Oid, AssetType, Manufacturer, Model, CustomField FROM tsysCustomOidScanning").Rows.Cast<DataRow>()
            .Where(r => (r["AssetType"] is DBNull || Convert.ToInt32(r["AssetType"]) == (int)assetType) && Matches(r["Manufacturer"], manufacturer) && Matches(r["Model"], model));
        foreach (var oid in oids)
        {
            var field = Convert.ToInt32(oid["CustomField"]);
            var value = field >= 1 && field <= 20 ? snmp.Get(oid["Oid"].ToString().TrimStart('.')).GetSnmpString() : null;
            Logger.LogSection(LogSection.SNMP, LogLevel.Debug, $"Custom OID {oid["Name"]} ({oid["Oid"]}) of {ipAddress}, SNMP v{snmpVersion}: {value ?? "no value"}");
            if (string.IsNullOrWhiteSpace(value)) continue;
            dbContext.Add($"UPDATE tblAssetCustom SET Custom{field} = @v WHERE AssetID = @a", DB.Instance.NewDBParameter("@v", value), DB.Instance.NewDBParameter("@a", assetId));
            found = true;
        }

        return found;
    }

    private static bool Matches(object wanted, string value) =>
        wanted is DBNull || string.IsNullOrWhiteSpace(wanted as string) || string.Equals(((string)wanted).Trim(), value?.Trim(), StringComparison.OrdinalIgnoreCase);
}
