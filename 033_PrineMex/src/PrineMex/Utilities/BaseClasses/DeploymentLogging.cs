namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// A deployment log entry (tsysdeploymentlogs): what ran where, and how it ended.
/// </summary>
public class DeploymentLogging
{
    public int AssetID { get; set; }
    public int PackageID { get; set; }
    public int PackageScheduleID { get; set; }
    public string ScheduleName { get; set; }
    public string Guid { get; set; }
    public string Version { get; set; }
    public int TypeID { get; set; }
    public int RunMode { get; set; }
    public string Executor { get; set; }
    public string Servername { get; set; }
    public string Ipaddress { get; set; }
    public string Destination { get; set; }
    public bool IsVisible { get; set; }

    /// <summary>
    /// The last step run: a number, or the step's value as the asset's registry gave it.
    /// </summary>
    public object LastStepID { get; set; }

    public bool Success { get; set; }
    public int Errorcode { get; set; }
    public string Errormessage { get; set; }
}
