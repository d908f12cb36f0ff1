namespace PrineMex.Logging;

/// <summary>
/// The kind of a service error that <see cref="DbLogging.LogToDB"/> keeps in tsyserrors.
/// </summary>
public enum ScanningErrorType
{
    Start, Warning, FatalError, Scanning, Credential, NoWindowsCredentialsDefined, BadWMI, Pushscan, ReadSchedule,
    AdConnection, LdapSearch, DomainControllers, ActiveDirectoryDomainControllerScan, ASWorkgroup
}
