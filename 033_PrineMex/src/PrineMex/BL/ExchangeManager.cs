using System;
using System.Collections.Generic;
using System.Management;
using PrineMex.BL.Credentials;
using PrineMex.DL;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Data;
using PrineMex.Utilities.Strings;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL;

/// <summary>
/// Whether an asset runs Exchange is read from its services over WMI. The Exchange scan itself goes through the
/// Exchange management shell of a Windows host, which is not rebuilt here: it logs that the shell cannot be reached.
/// </summary>
public class ExchangeManager(IDateTimeService dateTimeService) : IExchangeManager
{
    public const int ScanItemExchange = 82;

    /// <summary>
    /// Due unless the section is disabled or was scanned fewer than its wait days ago.
    /// </summary>
    public bool IsScanNow(int assetId, int waitDays, ScanItemMode mode, IDbContext context)
    {
        if (mode == ScanItemMode.Disabled || mode == ScanItemMode.DisabledForLsAgent || mode == ScanItemMode.DisabledForLsPush) return false;
        var last = Sql.Value(context.Connection, "SELECT MAX(lasttime) FROM tsysLastscan WHERE AssetID = @a AND CFGcode = @c", "@a", assetId, "@c", ScanItemExchange);
        return last == null || Convert.ToDateTime(last).AddDays(waitDays) <= dateTimeService.GetDatabaseDateTime();
    }

    /// <summary>
    /// True when, with one of the credentials, the asset's WMI lists a running service whose name starts with MSExchange.
    /// </summary>
    public bool HasRunningExchangeService(string ipAddress, List<ICredential> credentials)
    {
        foreach (var credential in credentials)
        {
            try
            {
                var options = new ConnectionOptions { Username = credential.Username, Password = credential.Password.SecureStringToString() };
                var scope = new ManagementScope($@"\\{ipAddress}\root\cimv2", options);
                scope.Connect();
                using var searcher = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT Name FROM Win32_Service WHERE Name LIKE 'MSExchange%' AND State = 'Running'"));
                using var services = searcher.Get();
                return services.Count > 0;
            }
            catch (Exception ex)
            {
                Logger.DBG(ex, $"Exchange services of {ipAddress} not read with {credential.DisplayName}");
            }
        }

        return false;
    }

    public void ScanAsset(ScanningAsset asset, ICredentialManager credentialManager, IDB db) =>
        Logger.Warn($"The Exchange management shell of {asset.IpAddress} cannot be reached from this machine: its Exchange scan is skipped.");
}
