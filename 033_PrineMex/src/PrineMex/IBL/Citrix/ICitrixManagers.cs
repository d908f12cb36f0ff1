using System.Collections.Generic;
using PrineMex.BL.DatabaseCache;
using PrineMex.Domain.Citrix;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Citrix;

/// <summary>
/// The Xen Management API of a XenServer host.
/// </summary>
public interface ICitrixClient
{
    /// <summary>
    /// The pool the host belongs to, as the host gives it with this login; null unless the result is Success.
    /// </summary>
    CitrixPool ScanCitrix(string ip, string username, string password, IMacAddressBlackListFilter macAddressBlackListFilter, out CitrixConnectionResult connectionResult);
}

/// <summary>
/// The XenServer pools found, their hosts and master (tblCitrixPool, tblCitrixHost).
/// </summary>
public interface ICitrixManager
{
    void SavePool(CitrixPool pool, CitrixPool connectedPool, string masterIp, string username, string password, ITsysIpLocations ipLocation, bool checkPolicy, IDbContext context);

    /// <summary>
    /// Records a try that found no master, naming the credentials that lacked the policies.
    /// </summary>
    void SetPoolLastTried(CitrixPool pool, IDbContext context, List<string> credentialsWithoutPolicies);

    void SetPoolLastTried(string ipAddress, IDbContext context);
}
