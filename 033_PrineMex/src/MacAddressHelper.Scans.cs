using System;
using System.Data;
using PrineMex.BL;
using PrineMex.BL.Credentials;
using PrineMex.BL.SNMP;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;

// The IP scanner's scans that go beyond a probe: a Unix host over SSH, a Dell remote access
// controller over SNMP, the record of a Windows host, and VMware hosts.
internal static partial class MacAddressHelper
{
    /// <summary>
    /// Logs in over SSH with the asset's SSH credentials, in their order, until one is taken; with
    /// it the host's kernel and release give the asset its type and description (UnixKernelClassifier),
    /// the login counts as succeeded, and the credential is remembered for the address (by MAC
    /// address on the same subnet). A refused or failed login is only tried.
    /// </summary>
    public static void ScanSshWithCredentials(IScanningAsset asset, IDbConnection connection, ICredentialManager credentialManager)
    {
        var port = asset.SshPort <= 0 ? 22 : asset.SshPort;
        foreach (var credential in asset.Credentials.Get(CredentialFamily.Ssh))
        {
            asset.CredentialsTried.Add(credential);
            using (var host = new SshSystemInfo(asset.IpAddress, port, credential))
            {
                var error = host.checkIfValid();
                if (error != null)
                {
                    Logger.LogSection(LogSection.Ssh, LogLevel.Normal, asset, $"SSH login as {credential.Username} ({credential.DisplayName}) failed: {error.Message}");
                    continue;
                }

                UnixKernelClassifier.ApplyKernelInfo(host, asset);
            }

            asset.LoginSucceeded = true;
            asset.CredentialsUsed.Add(credential);
            credentialManager.SetCorrectCredentialForIpMacAddress(asset.SameSubnet ? asset.Mac : asset.IpAddress, CredentialFamily.Ssh, credential.Id);
            return;
        }
    }

    /// <summary>
    /// A Dell remote access controller's own values (iDRAC MIB, 1.3.6.1.4.1.674.10892.5): maker,
    /// short name as the model, the server's service tag as serial number, and firmware; a value the
    /// device does not give leaves the asset's as it is.
    /// </summary>
    public static void GetDracInfo(SnmpProvider snmp, ScanningAsset asset, IDbConnection connection)
    {
        string Read(string oid, string old)
        {
            var value = snmp.Get("1.3.6.1.4.1.674.10892.5." + oid).GetSnmpString()?.Trim();
            return string.IsNullOrEmpty(value) ? old : value;
        }

        asset.Manufacturer = Read("1.1.4.0", asset.Manufacturer);
        asset.Model = Read("1.1.2.0", asset.Model);
        asset.SerialNumber = Read("1.3.2.0", asset.SerialNumber);
        asset.FirmwareVersion = Read("1.1.8.0", asset.FirmwareVersion);
    }

    /// <summary>
    /// The stored record of a Windows asset at the address (tblAssets, the last seen first): when
    /// there is one, the asset takes its name and domain, to be scanned as that Windows host.
    /// </summary>
    public static bool ScanForHostRecord(ScanningAsset asset, IDbConnection connection, IScanConfig scanConfig, IDB db)
    {
        var rows = db.ExecuteDataset(connection, "SELECT TOP 1 AssetName, Domain FROM tblAssets WHERE IPAddress = @ip AND Assettype = @windows AND AssetName <> '' AND Domain <> '' ORDER BY Lastseen DESC",
            db.NewDBParameter("@ip", asset.IpAddress), db.NewDBParameter("@windows", (int)PrineMex.Utilities.BaseClasses.AssetTypes.Windows)).Rows;
        if (rows.Count == 0) return false;
        asset.AssetName = rows[0]["AssetName"].ToString();
        asset.Domain = rows[0]["Domain"].ToString();
        Logger.LogSection(LogSection.IPScan, LogLevel.Normal, asset, $"Found the Windows host {asset.Domain}\\{asset.AssetName} at {asset.IpAddress}");
        return true;
    }

    // Stand-ins: VMware ESXi hosts and vCenter servers, which command virtual machines, are not
    // rebuilt and cannot be had here. A scan of one reports that it cannot be reached.
    public static void ScanEsxi(IScanningAsset asset, ICredential credential, out Exception exception) =>
        exception = new NotSupportedException($"The VMware ESXi host {asset.IpAddress} cannot be scanned from this installation.");

    public static void ScanVCenter(IScanningAsset asset, ICredential credential, out Exception exception) =>
        exception = new NotSupportedException($"The VMware vCenter server {asset.IpAddress} cannot be scanned from this installation.");
}
