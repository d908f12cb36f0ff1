using System;
using System.Data;
using PrineMex.DL.Infrastructure;

namespace PrineMex.BL.Licenses.Counters;

/// <summary>
/// Counts the assets a licence covers: all but those excluded.
/// </summary>
public class LicensedAssetCounter
{
    public int Count(IDbConnection conn) => Convert.ToInt32(DB.Instance.ExecuteScalar(conn, "SELECT COUNT(1) FROM tblAssets WHERE Exclude = 0"));
}
