using System;
using System.IO;
using PrineMex.BL.Echo.Enums;

namespace PrineMex.BL.Echo;

/// <summary>
/// An agent's request to the listener as EchoManager.FillVariables reads it.
/// </summary>
public class RequestVariable
{
    public RequestAction Action { get; set; }
    public Guid CompanyKey { get; set; }
    public Guid AssetKey { get; set; }
    public string ClientVersion { get; set; }
    public OperatingSystemFamily OperatingSystem { get; set; }
    public MemoryStream ScanFile { get; set; }
}
