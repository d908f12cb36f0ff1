using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using PrineMex.BL.Credentials;
using PrineMex.Domain.Linux;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
using Renci.SshNet;

/// <summary>
/// The probes of the IP scan that log in or ask a host further: SSH with the credentials for the address (over
/// SSH.NET), and the ones whose peers cannot be had here.
/// </summary>
internal static partial class MacAddressHelper
{
    /// <summary>
    /// Logs in over SSH with the address's SSH credentials in turn; the first that logs in is recorded for the
    /// address, and the host's uname tells its system for the Linux save.
    /// </summary>
    public static void ScanSshWithCredentials(IScanningAsset asset, IDbConnection connection, ICredentialManager credentialManager)
    {
        foreach (ICredential credential in credentialManager.GetAllCredentialsForIp(asset.IpAddress, asset.Mac).Get(CredentialType.Ssh))
        {
            asset.CredentialsTried.Add(credential);
            try
            {
                using (var ssh = new SshClient(asset.IpAddress, asset.SshPort > 0 ? asset.SshPort : 22, credential.Username, credential.Password.SecureStringToString()))
                {
                    ssh.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                    ssh.Connect();
                    var uname = ssh.RunCommand("uname -snrvmo").Result.Trim().Split(new[] { ' ' }, 4);
                    asset.LoginSucceeded = true;
                    if (asset is ScanningAsset scanned)
                    {
                        scanned.DeprecatedLinuxScanResult ??= new DeprecatedLinuxScanResult();
                        var system = scanned.DeprecatedLinuxScanResult.System;
                        system.KernelName = uname.ElementAtOrDefault(0);
                        system.NetworkNodeHostname = uname.ElementAtOrDefault(1);
                        system.KernelRelease = uname.ElementAtOrDefault(2);
                        system.KernelVersion = uname.ElementAtOrDefault(3);
                    }
                    credentialManager.SetCorrectCredentialForIpMacAddress(asset.IpAddress, CredentialFamily.Ssh, credential.Id);
                    Logger.LogSection(LogSection.Ssh, LogLevel.Normal, asset, "SSH login with " + credential.DisplayName);
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.Ssh, LogLevel.Normal, asset, $"SSH login with {credential.DisplayName} failed: {ex.Message}");
            }
        }
    }

    /// <summary>
    /// The scripts that read more of a device of an SNMP object id are in no file of the first commit: none runs.
    /// </summary>
    public static void ExecuteSnmpScript(string objectId, IScanningAsset asset)
    {
    }

    /// <summary>
    /// Whether the directory holds a computer record for the address. The directory (Active Directory) is not to be
    /// had here, so none is found.
    /// </summary>
    public static bool ScanForHostRecord(IScanningAsset asset, IDbConnection connection, PrineMex.BL.IScanConfig scanConfig, PrineMex.Utilities.Data.IDB db) => false;

    /// <summary>
    /// Stand-in: the API of a VMware ESXi host, outside this machine; the attempt ends in the exception given back.
    /// </summary>
    public static void ScanEsxi(IScanningAsset asset, ICredential credential, out Exception exception) =>
        exception = new WebException("The VMware ESXi API of " + asset.IpAddress + " cannot be reached from this installation.");

    /// <summary>
    /// Stand-in: the API of a VMware vCenter, outside this machine; the attempt ends in the exception given back.
    /// </summary>
    public static void ScanVCenter(IScanningAsset asset, ICredential credential, out Exception exception) =>
        exception = new WebException("The VMware vCenter API of " + asset.IpAddress + " cannot be reached from this installation.");

    /// <summary>
    /// A Dell iDRAC's system, as its SNMP agent tells it (Dell's iDRAC MIB): the service tag, the model and the
    /// maker.
    /// </summary>
    public static void GetDracInfo(PrineMex.Domain.SnmpProvider snmp, IScanningAsset asset, IDbConnection connection)
    {
        var serviceTag = snmp.Get("1.3.6.1.4.1.674.10892.5.1.3.2.0")?.ToString();
        var model = snmp.Get("1.3.6.1.4.1.674.10892.5.1.3.12.0")?.ToString();
        if (!string.IsNullOrWhiteSpace(serviceTag)) asset.SerialNumber = serviceTag.Trim();
        if (!string.IsNullOrWhiteSpace(model)) asset.Model = model.Trim();
        asset.Manufacturer = "Dell";
    }
}
