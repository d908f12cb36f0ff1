using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.IDL.ActiveDirectory;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories.ActiveDirectory;

/// <summary>
/// tblADObjectProperties (one value per object and type) and the types, tsysADObjectPropertyTypes.
/// </summary>
public class AdPropertyRepository
{
    private readonly IDbContextFactory contextFactory;

    public AdPropertyRepository(IDbContextFactory contextFactory) => this.contextFactory = contextFactory;

    /// <summary>
    /// The attribute name of each type, by type id.
    /// </summary>
    public Dictionary<int, string> GetTypes(IDbContext context) =>
        Sql.Rows(context.Connection, "SELECT TypeID, Name FROM tsysADObjectPropertyTypes").Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r[0]), r => (string)r[1]);

    public List<AdProperty> GetAllByAdObjectId(int adObjectId, IDbContext context) =>
        Sql.Rows(context.Connection, "SELECT ADObjectID, TypeID, Value, LastChanged FROM tblADObjectProperties WHERE ADObjectID = @id", "@id", adObjectId).Rows.Cast<DataRow>()
            .Select(r => new AdProperty { AdObjectId = Convert.ToInt32(r[0]), TypeId = Convert.ToInt32(r[1]), Value = r[2] as string, LastChanged = Convert.ToDateTime(r[3]) }).ToList();

    /// <summary>
    /// Insert, update and delete share one parameter list. Update and delete match on object and
    /// type, the pair that identifies a row.
    /// </summary>
    public void AddAndSave(AdProperty p, IDbContext context) =>
        Sql.Run(context.Connection, "INSERT INTO tblADObjectProperties (ADObjectID, TypeID, Value, LastChanged) VALUES (@id, @t, @v, @c)", Values(p));

    public void UpdateAndSave(AdProperty p, IDbContext context) =>
        Sql.Run(context.Connection, "UPDATE tblADObjectProperties SET Value = @v, LastChanged = @c WHERE ADObjectID = @id AND TypeID = @t", Values(p));

    public void RemoveAndSave(AdProperty p, IDbContext context) =>
        Sql.Run(context.Connection, "DELETE FROM tblADObjectProperties WHERE ADObjectID = @id AND TypeID = @t", Values(p));

    private static object[] Values(AdProperty p) => new object[] { "@id", p.AdObjectId, "@t", p.TypeId, "@v", p.Value, "@c", p.LastChanged };
}

/// <summary>
/// The BitLocker recovery keys read from computer objects (tblBitLockerRecoveryKeys).
/// </summary>
public class BitLockerRecoveryKeyRepository
{
    public BitLockerRecoveryKeyRepository(IDbContextFactory contextFactory)
    {
    }

    /// <summary>
    /// The object's keys are not replaced by AddAndSave, which only inserts, so this runs first to
    /// replace them.
    /// </summary>
    public void RemoveByAdObjectId(int adObjectId, IDbContext context) =>
        Sql.Run(context.Connection, "DELETE FROM tblBitLockerRecoveryKeys WHERE ADObjectID = @id", "@id", adObjectId);

    public void AddAndSave(List<BitLockerRecoveryKey> keys, IDbContext context) => keys.ForEach(k =>
        Sql.Run(context.Connection, "INSERT INTO tblBitLockerRecoveryKeys (ADObjectID, RecoveryGuid, VolumeGuid, RecoveryPassword, Created) VALUES (@id, @g, @v, @p, @c)",
            "@id", k.AdObjectId, "@g", k.RecoveryGuid, "@v", k.VolumeGuid, "@p", k.RecoveryPassword, "@c", k.Created));
}

/// <summary>
/// The directory groups whose members may use the website (tblWebsiteAdGroups), by group name.
/// </summary>
public class WebsiteAdGroupRepository : Base.RepositoryBase<WebsiteAdGroup>, IWebsiteAdGroupRepository
{
    protected override string Table => "tblWebsiteAdGroups";

    protected override string Key => "GroupName";

    public void AddOrUpdateAndSave(List<WebsiteAdGroup> groups, IDbContext context) => groups.ForEach(g =>
    {
        object[] values = { "@n", g.GroupName, "@u", g.UacIssues, "@w", g.WebsiteAccess, "@f", g.FoundDuringLastScan, "@c", g.LastChanged };
        // The update runs first; only when it changes no row is the group inserted. Each group
        // name thus ends up with a single row.
        if (Sql.Run(context.Connection, "UPDATE tblWebsiteAdGroups SET UacIssues = @u, WebsiteAccess = @w, FoundDuringLastScan = @f, LastChanged = @c WHERE GroupName = @n", values) == 0)
        {
            Sql.Run(context.Connection, "INSERT INTO tblWebsiteAdGroups (GroupName, UacIssues, WebsiteAccess, FoundDuringLastScan, LastChanged) VALUES (@n, @u, @w, @f, @c)", values);
        }
    });
}
