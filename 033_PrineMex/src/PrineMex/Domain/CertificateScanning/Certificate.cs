using System.Collections.Generic;

namespace PrineMex.Domain.CertificateScanning;

/// <summary>
/// A certificate found on a computer, and the stores it is in.
/// </summary>
public class Certificate
{
    public string Thumbprint { get; set; }
    public string Serial { get; set; }
    public string SubjectName { get; set; }
    public string IssuerName { get; set; }
    public List<CertificateLocation> Locations { get; set; } = new List<CertificateLocation>();
}

public class CertificateLocation
{
    public int AssetId { get; set; }
    public string Folder { get; set; }
}
