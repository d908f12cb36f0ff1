namespace PrineMex.Domain.Deployment;

/// <summary>
/// A deployment package (tsysPackages): the packages the product ships have negative ids and are
/// changed by "Ralvorix" until a user edits them.
/// </summary>
public class SystemPackage
{
    public int PackageID { get; set; }
    public string Name { get; set; }
    public string Changedby { get; set; }
}

/// <summary>
/// A condition of a package's step (tsysPackageStepConditions), such as the version it needs.
/// </summary>
public class PackageStepCondition
{
    public int ConditionID { get; set; }
    public string Value { get; set; }
}

/// <summary>
/// A deployment schedule (tsysPackageSchedule), by its id.
/// </summary>
public class SystemPackageSchedule
{
    public int PackageScheduleID { get; set; }
}
