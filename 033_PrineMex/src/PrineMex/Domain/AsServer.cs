namespace PrineMex.Domain;

/// <summary>
/// A scanning server of the installation (tsysASServers).
/// </summary>
public class AsServer
{
    public string Servername { get; set; }

    /// <summary>
    /// From how many devices seen behind one switch port that port counts as an uplink; unset until set at start.
    /// </summary>
    public int? NumberOfDevicesToSetInterfaceAsUplink { get; set; }

    public bool? EnableAssetRecognition { get; set; }
    public PrineMex.Domain.Enums.AutoUpdateType AutoUpdateType { get; set; }
    public string Version { get; set; }
}

/// <summary>
/// A message text of the event logs, stored once (tblNtlogMessage).
/// </summary>
public class NtlogMessage
{
    public int Id { get; set; }
    public string Message { get; set; }
}
