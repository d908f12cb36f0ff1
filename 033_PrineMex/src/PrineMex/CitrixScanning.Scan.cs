using System.Collections.Generic;
using PrineMex.Domain.Citrix;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;

namespace PrineMex
{
    public sealed partial class CitrixScanning
    {
        /// <summary>
        /// The Xen Management API scan of a host: its XenServer credentials are tried in turn; the pool of the first
        /// one that logs in is saved with this host as its master. Without one, the pool's last try is recorded.
        /// </summary>
        public void ScanXenserver(IScanningAsset asset, KeyRing credentials)
        {
            using (var context = _dbContextFactory.Create())
            {
                foreach (ICredential credential in credentials.Get(CredentialType.XendCredential))
                {
                    var password = credential.Password.SecureStringToString();
                    var result = TryConnectCitrixUsingCredential(asset.IpAddress, credential.Username, password);
                    Logger.LogSection(LogSection.XenAPI, LogLevel.Debug, asset, $"Xen Management API with {credential.DisplayName}: {result.Item1}", LoggingType.Verbose);
                    if (result.Item1 == CitrixConnectionResult.Success)
                    {
                        _citrixManager.SavePool(result.Item2, result.Item2, asset.IpAddress, credential.Username, password, _scanConfig.TsysIPLocations, true, context);
                        context.SaveChanges();
                        return;
                    }
                }

                SetPoolLastTried(asset.IpAddress, context);
                context.SaveChanges();
            }
        }
    }
}
