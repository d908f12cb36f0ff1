/*
 * Finds the master of a Citrix pool and records the outcome through the Citrix manager.
 * FindCitrixPoolMaster walks every host, each host's physical interfaces and the Xen credentials
 * configured for each interface's IP and MAC. It tries each credential through
 * TryConnectCitrixUsingCredential until one logs in. A successful login marks that host as master
 * and saves the pool with the returned data. Otherwise the pool is marked as last tried, along
 * with the names of credentials that reported no policies. The constructor rejects any null
 * dependency.
 */
using System;
using System.Collections.Generic;
using Ralvorix.EF.Toolkit;
using PrineMex.BL;
using PrineMex.Domain.Citrix;
using PrineMex.Domain.Enums;
using PrineMex.Domain.Scanning;
using PrineMex.IBL;
using PrineMex.IBL.Citrix;
using PrineMex.IDL;
using PrineMex.ISA;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Filters;
using PrineMex.Utilities.Strings;

namespace PrineMex
{
    public sealed partial class CitrixScanning : ICitrixScanning
    {
        /// <summary>
        /// Supplies the credential manager that picks which credentials are tried per interface.
        /// </summary>
        private readonly IScanConfig _scanConfig;
        private readonly ICitrixManager _citrixManager;
        private readonly IDbContextFactory _dbContextFactory;
        private readonly ICitrixClient _citrixClient;

        public CitrixScanning(IScanConfig scanConfig, ICitrixManager citrixManager, IDbContextFactory dbContextFactory, ICitrixClient citrixClient)
        {
            _scanConfig = scanConfig ?? throw new ArgumentNullException("scanConfig");
            _citrixManager = citrixManager ?? throw new ArgumentNullException("citrixManager");
            _dbContextFactory = dbContextFactory ?? throw new ArgumentNullException("dbContextFactory");
            _citrixClient = citrixClient ?? throw new ArgumentNullException("citrixClient");
        }

        /// <summary>
        /// Pairs the connection result with the scanned pool only on Success; every other result
        /// carries a null pool, so a non-null Item2 always means a login succeeded.
        /// </summary>
        private Tuple<CitrixConnectionResult, CitrixPool> TryConnectCitrixUsingCredential(string pIp, string pCitrixUsername, string pCitrixPassword)
        {
            // The MAC blacklist comes from ServiceStart.ScanConfig, not from the injected
            // _scanConfig.
            CitrixPool citrixPool = _citrixClient.ScanCitrix(pIp, pCitrixUsername, pCitrixPassword, ServiceStart.ScanConfig.MacAddressBlackListFilter, out CitrixConnectionResult connectionResult);
            if (connectionResult != CitrixConnectionResult.Success)
                return Tuple.Create(connectionResult, (CitrixPool)null);
            return Tuple.Create(connectionResult, citrixPool);
        }

        /// <summary>
        /// The pool is saved with the citrixUsername and citrixPassword arguments; the credentials
        /// tried in the loop only decide which host is master and which IP is stored.
        /// </summary>
        private void FindCitrixPoolMaster(
          ICitrixManager citrixManager,
          CitrixPool citrixPool,
          IScanningAsset parentAsset,
          string citrixUsername,
          string citrixPassword,
          ITsysIpLocations ipLocation,
          bool checkPolicy,
          IDbContext dbContext)
        {

            Logger.LogSection(LogSection.XenAPI, LogLevel.Debug, parentAsset, "Xen Management API: looking for the pool master.", LoggingType.Verbose);
            // Starting from a failed result with a null pool means an empty host list, or hosts
            // with no interfaces or credentials, ends in SetPoolLastTried.
            Tuple<CitrixConnectionResult, CitrixPool> tuple = Tuple.Create(CitrixConnectionResult.WrongUserPass, (CitrixPool)null);
            string pIp = string.Empty;
            // Collects the display names of credentials that connected but got NoPolicies; they go
            // to SetPoolLastTried when no host succeeds.
            List<string> list = new List<string>();
            
            foreach (CitrixHost host in citrixPool.Hosts)
            {
                // A flag from an earlier scan is cleared and the host probed, the old master too; only
                // the host that now accepts a login is flagged.
                host.IsMaster = false;
                foreach (CitrixPhysicalInterface physicalInterface in host.PhysicalInterfaces)
                {
                    // Only credentials of type XendCredential that apply to this interface's IP
                    // and MAC are tried.
                    foreach (ICredential credential in _scanConfig.CredentialManager.GetAllCredentialsForIp(physicalInterface.Ip, physicalInterface.Mac).Get(CredentialType.XendCredential))
                    {
                        tuple = TryConnectCitrixUsingCredential(physicalInterface.Ip, credential.Username, credential.Password.SecureStringToString());
                        if (tuple.Item1 == CitrixConnectionResult.Success)
                        {
                            host.IsMaster = true;
                            pIp = physicalInterface.Ip;
                        }
                        if (tuple.Item1 == CitrixConnectionResult.NoPolicies)
                            list.Add(credential.DisplayName);
                        // HostIsSlave ends the credential loop and then the interface loop, so the
                        // scan moves on to the next host. Success also ends the host loop.
                        if (tuple.Item1 == CitrixConnectionResult.HostIsSlave)
                            break;
                        if (tuple.Item1 == CitrixConnectionResult.Success)
                            break;
                    }
                    if (tuple.Item1 == CitrixConnectionResult.HostIsSlave)
                        break;
                    if (tuple.Item1 == CitrixConnectionResult.Success)
                        break;
                }
                if (tuple.Item1 == CitrixConnectionResult.Success)
                    break;
            }
            if (tuple.Item2 != null)
                citrixManager.SavePool(citrixPool, tuple.Item2, pIp, citrixUsername, citrixPassword, ipLocation, checkPolicy, dbContext);
            else
                citrixManager.SetPoolLastTried(citrixPool, dbContext, list);
        }

        /// <summary>
        /// Marks the pool at this IP as last tried without scanning it, by passing straight to the
        /// manager.
        /// </summary>
        public void SetPoolLastTried(string ipAddress, IDbContext dbContext)
        {
            _citrixManager.SetPoolLastTried(ipAddress, dbContext);
        }
    }
}
