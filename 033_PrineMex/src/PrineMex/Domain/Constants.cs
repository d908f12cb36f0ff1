namespace PrineMex.Domain;

/// <summary>
/// Names and texts that several scanners share: scan sections (wait-time rows), a column, the
/// user names that agent and push scans are credited to, and asset error texts.
/// </summary>
public static class Constants
{
    public const string CertificatesSection = "CERTIFICATES";
    public const string PnpSignedDriversSection = "PNPSIGNEDDRIVERS";
    public const string PrinterDriversSection = "PRINTERDRIVERS";
    public const string SystemDriversSection = "SYSTEMDRIVERS";
    public const string MsStoreAppSection = "SOFTWAREMSSTOREAPPS";
    public const string MsStoreColumn = "MsStore";
    public const string LsAgentUser = "LsAgent";
    public const string LsPushUser = "LsPush";
    public const string CloudAbbreviation = "LEC";

    /// <summary>
    /// The Windows service's name (ServiceHost registers it so).
    /// </summary>
    public const string ServiceName = "PrineMex";
    public const string SnmpErrorMessage = "No SNMP answer with the SNMP credentials tried";
    public const string SnmpCiscoErrorMessage = "Cisco device found, but no SNMP object ID could be read";
}
