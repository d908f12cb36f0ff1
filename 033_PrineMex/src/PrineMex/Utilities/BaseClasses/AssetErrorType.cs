namespace PrineMex.Utilities.BaseClasses;

/// <summary>
/// Why an asset's last scan fell short; kept per asset in tblAssetErrors.
/// </summary>
public enum AssetErrorType
{
    Custom, Critical, Wmi, AccessDenied, FirewallBlocked, FileCorrupt, OldScanClient, NoDataFound, ScanIssueFound,
    IpUnresolvable, PingAssetFailed, RpcUnavailable, RpcUnavailableBothTcpAndPingOnPortFail, NoValidCredentialsFound,
    CredentialsInvalid, CiscoDetectedButNoOid, VmWareError, VmWareNoCredential, VmWareWrongCredential,
    LinuxAuthentication, UnixAuthentication, MacAuthentication
}
