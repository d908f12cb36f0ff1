using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.IBL.ActiveDirectory;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.IpAddresses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.ActiveDirectory;

public class AdUserManager : IAdUserManager
{
    /// <summary>
    /// Rows without a username or domain are skipped. Users of a domain in domainsNotAvailable
    /// (case ignored) are left out, and null means none are.
    /// </summary>
    public List<AdUser> GetAll(IDbContext context, List<string> domainsNotAvailable) =>
        Sql.Rows(context.Connection, "SELECT username, userdomain FROM tblADusers WHERE username IS NOT NULL AND userdomain IS NOT NULL").Rows.Cast<DataRow>()
            .Select(r => new AdUser { Username = (string)r["username"], Userdomain = (string)r["userdomain"] })
            .Where(u => !(domainsNotAvailable ?? new List<string>()).Contains(u.Userdomain, StringComparer.OrdinalIgnoreCase)).ToList();

    /// <summary>
    /// Removes the user's row and its directory object, with the object's relations and properties.
    /// </summary>
    public void RemoveBy(string username, string userdomain, IDbContext context)
    {
        // Every matching row is removed when there are several.
        var ids = Sql.Rows(context.Connection, "SELECT ADObjectID FROM tblADusers WHERE username = @u AND userdomain = @d", "@u", username, "@d", userdomain)
            .Rows.Cast<DataRow>().Select(r => r[0]).ToList();
        ids.ForEach(id => AdObjects.Remove(context, "tblADusers", id));
    }

    public List<string> GetAllUserDomains(IDbContext context) =>
        Sql.Rows(context.Connection, "SELECT DISTINCT userdomain FROM tblADusers WHERE userdomain IS NOT NULL").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToList();
}

public class AdGroupManager : IAdGroupManager
{
    public List<AdGroup> GetAll(IDbContext context) =>
        Sql.Rows(context.Connection, "SELECT g.Name, o.ADObjectID, o.Domain, o.sAMAccountName FROM tblADGroups g LEFT JOIN tblADObjects o ON o.ADObjectID = g.ADObjectID").Rows.Cast<DataRow>()
            .Select(r => new AdGroup
            {
                Name = r["Name"] as string,
                AdObject = r["ADObjectID"] is DBNull ? null : new AdObject { Domain = r["Domain"] as string, SamAccountName = r["sAMAccountName"] as string }
            }).ToList();

    public void Remove(AdGroup group, IDbContext context)
    {
        // A group is found through its directory object, by account name and domain.
        var id = Sql.Value(context.Connection, "SELECT ADObjectID FROM tblADObjects WHERE sAMAccountName = @s AND Domain = @d", "@s", group.AdObject?.SamAccountName, "@d", group.AdObject?.Domain);
        // Nothing is removed when no object matches.
        if (id != null) AdObjects.Remove(context, "tblADGroups", id);
    }
}

public class AdComputerManager : IAdComputerManager
{
    public int AddNonWindowsComputer(string ipAddress, string mac, string computerName, string domain, IDbContext context)
    {
        var conn = context.Connection;
        var now = DateTime.Now;
        // A blank MAC skips the MAC lookup. When several assets share a value, the lowest AssetID
        // wins.
        var id = string.IsNullOrWhiteSpace(mac) ? null : Sql.Value(conn, "SELECT MIN(AssetID) FROM tblAssets WHERE Mac = @m", "@m", mac);
        // Falls back to the IP address only when the MAC found nothing.
        id ??= Sql.Value(conn, "SELECT MIN(AssetID) FROM tblAssets WHERE IPAddress = @ip", "@ip", ipAddress);
        if (id != null)
        {
            // An existing asset gets only its domain and last-seen time updated. Its name and MAC
            // stay as they are.
            Sql.Run(conn, "UPDATE tblAssets SET Domain = @d, Lastseen = @now WHERE AssetID = @id", "@d", domain, "@now", now, "@id", id);
            return Convert.ToInt32(id);
        }

        // The IP address also serves as AssetUnique. A blank MAC is stored as NULL.
        return Sql.Insert(conn, "INSERT INTO tblAssets (AssetName, AssetUnique, Domain, IPAddress, IPNumeric, Mac, Assettype, Firstseen, Lastseen, Lastchanged) " +
                                "VALUES (@n, @u, @d, @ip, @num, @m, @t, @now, @now, @now)", "@n", computerName, "@u", ipAddress, "@d", domain, "@ip", ipAddress,
            "@num", IpTools.IPtoIPnumeric(ipAddress), "@m", string.IsNullOrWhiteSpace(mac) ? null : mac, "@t", (int)AssetTypes.Unknown, "@now", now);
    }
}

/// <summary>
/// A directory object's rows: its subtype row, relations, properties and BitLocker keys, then the object.
/// </summary>
internal static class AdObjects
{
    public static void Remove(IDbContext context, string subtypeTable, object id)
    {
        // The rows that refer to the object are deleted first, and the object row last.
        foreach (var sql in new[]
                 {
                     "DELETE FROM tblADMembership WHERE ChildAdObjectID = @id OR ParentAdObjectID = @id",
                     "DELETE FROM tblADObjectProperties WHERE ADObjectID = @id", "DELETE FROM tblBitLockerRecoveryKeys WHERE ADObjectID = @id",
                     $"DELETE FROM {subtypeTable} WHERE ADObjectID = @id", "DELETE FROM tblADObjects WHERE ADObjectID = @id"
                 })
        {
            Sql.Run(context.Connection, sql, "@id", id);
        }
    }
}
