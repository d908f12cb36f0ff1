using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Deployment;
using PrineMex.IBL.Deployment;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.Deployment;

public class SystemPackageManager : ISystemPackageManager
{
    /// <summary>
    /// Returns null when no package has the id. PackageID is taken from the argument, not from the
    /// row.
    /// </summary>
    public SystemPackage GetSystemPackage(int packageId, IDbContext dbContext) =>
        DB.Instance.ExecuteDataset(dbContext.Connection, "SELECT PackageID, PackageName AS Name, Changedby FROM tsysPackages WHERE PackageID = @id", DB.Instance.NewDBParameter("@id", packageId))
            .Rows.Cast<DataRow>().Select(r => new SystemPackage { PackageID = packageId, Name = r["Name"] as string, Changedby = r["Changedby"] as string }).FirstOrDefault();
}

public class PackageStepConditionManager : IPackageStepConditionManager
{
    public PackageStepCondition GetPackageStepCondition(int conditionId, IDbContext dbContext) =>
        DB.Instance.ExecuteDataset(dbContext.Connection, "SELECT ConditionID, Value FROM tsysPackageStepConditions WHERE ConditionID = @id", DB.Instance.NewDBParameter("@id", conditionId))
            .Rows.Cast<DataRow>().Select(r => new PackageStepCondition { ConditionID = conditionId, Value = r["Value"] as string }).FirstOrDefault();

    /// <summary>
    /// One UPDATE per condition, each run on its own. An empty list runs nothing, and a condition
    /// without a row changes nothing.
    /// </summary>
    public void UpdatePackageStepConditions(List<PackageStepCondition> conditions, IDbContext dbContext) =>
        conditions.ForEach(c => DB.Instance.ExecuteNonQuery(dbContext.Connection, "UPDATE tsysPackageStepConditions SET Value = @value WHERE ConditionID = @id",
            DB.Instance.NewDBParameter("@value", c.Value), DB.Instance.NewDBParameter("@id", c.ConditionID)));
}
