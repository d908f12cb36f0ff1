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

/// <summary>
/// An event log entry read from a Windows host (a Hyper-V host's or a cluster node's); its text is stored once as an
/// <see cref="NtlogMessage"/>.
/// </summary>
public abstract class NtlogEntry
{
    public int? HyperVGuestId { get; set; }
    public int EventCode { get; set; }
    public int EventType { get; set; }
    public string SourceName { get; set; }
    public System.DateTime TimeGenerated { get; set; }
    public string MessageContent { get; set; }
    public NtlogMessage NtlogMessage { get; set; }
}
