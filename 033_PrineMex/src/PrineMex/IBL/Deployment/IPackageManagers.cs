using System.Collections.Generic;
using PrineMex.Domain.Deployment;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Deployment;

public interface ISystemPackageManager
{
    /// <summary>
    /// The package, or null when there is none of that id.
    /// </summary>
    SystemPackage GetSystemPackage(int packageId, IDbContext dbContext);
}

public interface IPackageStepConditionManager
{
    /// <summary>
    /// The condition, or null when there is none of that id.
    /// </summary>
    PackageStepCondition GetPackageStepCondition(int conditionId, IDbContext dbContext);

    /// <summary>
    /// Stores the conditions' values.
    /// </summary>
    void UpdatePackageStepConditions(List<PackageStepCondition> conditions, IDbContext dbContext);
}
