using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL.Repositories.Base;
using PrineMex.Domain.ChromeOs;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Mac;
using PrineMex.Domain.Softwares;
using PrineMex.IDL;
using PrineMex.IDL.ChromeOs;
using PrineMex.IDL.Linux;
using PrineMex.IDL.Mac;
using IWindowsOsRepository = PrineMex.IDL.IWindowsOsRepository;
using Ralvorix.EF.Toolkit;

namespace PrineMex.DL.Repositories;

public abstract class AssetDataRepository<T> : RepositoryBase<T>
    where T : class
{
    /// <summary>
    /// Opens its own context, loads every row and filters in memory.
    /// </summary>
    public bool Any(Func<T, bool> predicate) => AssetRepository.Own(null, c => GetAll(c).Any(predicate));

    public T FirstOrDefault(Func<T, bool> predicate, IDbContext context) => GetAll(context).FirstOrDefault(predicate);

    /// <summary>
    /// T must have an int property named Id; 0 means the entity is not stored yet and is added,
    /// anything else is updated.
    /// </summary>
    public T AddOrUpdateAndSave(T entity, IDbContext context) =>
        (int)typeof(T).GetProperty("Id").GetValue(entity) == 0 ? AddAndSave(entity, context) : UpdateAndSave(entity, context);
}

public class LinuxSystemRepository : AssetDataRepository<LinuxSystem>, ILinuxSystemRepository;

public class MacOsInfoRepository : AssetDataRepository<MacOsInfo>, IMacOsInfoRepository
{
    protected override string Table => "tblMacOSInfo";
}

public class ChromeOsRepository : AssetDataRepository<ChromeOs>, IChromeOsRepository
{
    protected override string Key => "ChromeOsId";
}

public class MacApplicationRepository : RepositoryBase<MacApplication>, IMacApplicationRepository
{
    protected override string Table => "tblMacApplications";

    /// <summary>
    /// The column SoftID is read into the property SoftwareUniId.
    /// </summary>
    protected override string[] Renames => new[] { "SoftID=SoftwareUniId" };

    /// <summary>
    /// The asset's applications, each with its title's name and system.
    /// </summary>
    public List<MacApplication> GetByAssetId(int assetId, IDbContext context)
    {
        // An inner join, so an application whose title is missing from tblSoftwareUni is left out.
        var rows = Sql.Rows(context.Connection, "SELECT m.*, u.softwareName, u.OSType FROM tblMacApplications m JOIN tblSoftwareUni u ON u.SoftID = m.SoftID WHERE m.AssetID = @a", "@a", assetId);
        return rows.Rows.Cast<DataRow>().Select(r =>
        {
            var app = ToEntity(r);
            app.SoftwareUni = new SoftwareUni { Id = app.SoftwareUniId, SoftwareName = r["softwareName"] as string, OSType = Convert.ToInt32(r["OSType"]) };
            return app;
        }).ToList();
    }

    /// <summary>
    /// Each application is deleted, inserted or updated one row at a time.
    /// </summary>
    public void BulkDeleteAndSave(IEnumerable<MacApplication> applications, IDbContext context) => applications.ToList().ForEach(a => RemoveAndSave(a, context));

    public void BulkInsertAndSave(IEnumerable<MacApplication> applications, IDbContext context) => applications.ToList().ForEach(a => AddAndSave(a, context));

    public void BulkUpdateAndSave(IEnumerable<MacApplication> applications, IDbContext context) => UpdateAndSaveMultiple(applications.ToList(), context);
}

/// <summary>
/// The Windows versions by OS code (tsysOS).
/// </summary>
public class WindowsOsRepository : RepositoryBase<PrineMex.Domain.Wmi.WindowsOs>, IWindowsOsRepository
{
    protected override string Table => "tsysOS";

    protected override string Key => "OScode";
}
