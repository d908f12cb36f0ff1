namespace PrineMex.Utilities.License.Permissions;

// What a licence allows, asked of LicenseInformation by the parts it concerns.

public interface IDeploymentPermission
{
    bool IsDeploymentAllowed();
}

public interface ISqlServerScanningPermission
{
    bool IsSqlServerScanningAllowed();
}

public interface IWindowsClusterScanningPermission
{
    bool IsWindowsClusterScanningAllowed();
}
