using System.Data;
using System.Security;

namespace PrineMex.Domain.Deployment;

/// <summary>
/// How a package's steps run on the asset (tsysPackageSchedule.RunMode); the code names none of its values.
/// </summary>
public enum ExecutionMode
{
}

/// <summary>
/// Whether a deployment could reach an asset over WMI, and with which credential.
/// </summary>
public class DeploymentAccess
{
    public bool AccessOk { get; set; }
    public string UserName { get; set; }
    public SecureString Password { get; set; }
}

/// <summary>
/// The assets a schedule deploys to: its own, and the others of its report or group.
/// </summary>
public class DeploymentGetId
{
    public DataTable Ids { get; set; }
    public DataTable OtherIds { get; set; }

    /// <summary>
    /// False when the report the schedule uses gives no AssetID column.
    /// </summary>
    public bool HasAssetIdColumn { get; set; }
}
