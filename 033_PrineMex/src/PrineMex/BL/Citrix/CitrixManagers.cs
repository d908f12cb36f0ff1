using System;
using System.Collections.Generic;
using System.Linq;
using PrineMex.BL.DatabaseCache;
using PrineMex.DL;
using PrineMex.Domain.Citrix;
using PrineMex.IBL;
using PrineMex.IBL.Citrix;
using PrineMex.Logging;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.Citrix;

/// <summary>
/// A stand-in for the Xen Management API of XenServer hosts, a virtualization host program that is not
/// rebuilt here: every login reports that the host cannot be reached, and no pool is read.
/// </summary>
public class CitrixClient : ICitrixClient
{
    public CitrixPool ScanCitrix(string ip, string username, string password, IMacAddressBlackListFilter macAddressBlackListFilter, out CitrixConnectionResult connectionResult)
    {
        Logger.Warn($"The Xen Management API of {ip} cannot be reached from this machine.");
        connectionResult = CitrixConnectionResult.NotReachable;
        return null;
    }
}

/// <summary>
/// A pool is known by its hosts' addresses (tblCitrixHost); its row (tblCitrixPool) holds the master found, when it
/// was found and when it was last tried.
/// </summary>
public class CitrixManager : ICitrixManager
{
    public void SavePool(CitrixPool pool, CitrixPool connectedPool, string masterIp, string username, string password, ITsysIpLocations ipLocation, bool checkPolicy, IDbContext context)
    {
        var conn = context.Connection;
        var id = PoolId(pool, context) ?? Sql.Insert(conn, "INSERT INTO tblCitrixPool (MasterIp) VALUES (@m)", "@m", masterIp);
        Sql.Run(conn, "UPDATE tblCitrixPool SET MasterIp = @m, Lastchanged = GETDATE(), Lasttried = GETDATE(), Error = NULL WHERE PoolID = @p", "@m", masterIp, "@p", id);
        Sql.Run(conn, "DELETE FROM tblCitrixHost WHERE PoolID = @p", "@p", id);
        foreach (var host in connectedPool.Hosts)
        {
            foreach (var nic in host.PhysicalInterfaces)
            {
                Sql.Run(conn, "INSERT INTO tblCitrixHost (PoolID, IPAddress, Mac, IsMaster) VALUES (@p, @ip, @mac, @m)",
                    "@p", id, "@ip", nic.Ip ?? "", "@mac", nic.Mac ?? "", "@m", host.PhysicalInterfaces.Any(i => i.Ip == masterIp));
            }
        }
    }

    public void SetPoolLastTried(CitrixPool pool, IDbContext context, List<string> credentialsWithoutPolicies)
    {
        var id = PoolId(pool, context);
        var error = credentialsWithoutPolicies.Count == 0 ? null : "No policies for the credentials: " + string.Join(", ", credentialsWithoutPolicies);
        if (id != null) Sql.Run(context.Connection, "UPDATE tblCitrixPool SET Lasttried = GETDATE(), Error = @e WHERE PoolID = @p", "@e", error, "@p", id);
    }

    public void SetPoolLastTried(string ipAddress, IDbContext context) =>
        Sql.Run(context.Connection, "UPDATE tblCitrixPool SET Lasttried = GETDATE() WHERE PoolID IN (SELECT PoolID FROM tblCitrixHost WHERE IPAddress = @ip)", "@ip", ipAddress);

    private static int? PoolId(CitrixPool pool, IDbContext context)
    {
        var addresses = pool.Hosts.SelectMany(h => h.PhysicalInterfaces).Select(i => i.Ip).Where(ip => !string.IsNullOrEmpty(ip)).ToList();
        return addresses.Select(ip => Sql.Value(context.Connection, "SELECT PoolID FROM tblCitrixHost WHERE IPAddress = @ip", "@ip", ip))
            .Where(v => v != null).Select(Convert.ToInt32).Cast<int?>().FirstOrDefault();
    }
}
