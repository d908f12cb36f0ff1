using System;
using System.Linq;
using PrineMex.BL.DatabaseCache;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.Domain.vCenter;
using PrineMex.IBL.Vmware;
using PrineMex.IDL;
using PrineMex.Utilities.BaseClasses;
using Ralvorix.EF.Toolkit;

namespace PrineMex.BL.Vmware;

/// <summary>
/// An ESXi host's row in tblVmwareInfo (one per asset) and its own networks in tblVmwareNetwork.
/// </summary>
public class EsxiManager : IEsxiManager
{
    public void SaveOrUpdateData(Esxi esxi, IDbContext context)
    {
        var conn = context.Connection;
        // One parameter array serves the SELECT, INSERT and UPDATE, and each statement uses only
        // the names it needs. Null strings are stored as "" and a null uptime as 0.
        object[] values = { "@a", esxi.AssetId, "@v", esxi.Version ?? "", "@t", (int)AssetTypes.VMware, "@h", esxi.Hostname ?? "", "@m", esxi.Model ?? "",
            "@ma", esxi.Vendor ?? "", "@s", esxi.Serial ?? "", "@u", esxi.UpTime ?? 0 };
        // Null means the asset has no row yet. The key from the insert is used as HostID for the
        // networks below.
        var id = Sql.Value(conn, "SELECT VmwareID FROM tblVmwareInfo WHERE AssetID = @a", values);
        if (id == null)
        {
            id = Sql.Insert(conn, "INSERT INTO tblVmwareInfo (AssetID, Version, AssetType, Hostname, Model, Manufacturer, Serialnumber, Uptime) VALUES (@a, @v, @t, @h, @m, @ma, @s, @u)", values);
        }
        else
        {
            // AssetType is written only when the row is created.
            Sql.Run(conn, "UPDATE tblVmwareInfo SET Version = @v, Hostname = @h, Model = @m, Manufacturer = @ma, Serialnumber = @s, Uptime = @u WHERE AssetID = @a", values);
        }

        // The host's own networks are replaced wholesale, so networks no longer reported
        // disappear. Rows of this host with another NetworkType are kept.
        Sql.Run(conn, "DELETE FROM tblVmwareNetwork WHERE HostID = @h AND NetworkType = @n", "@h", id, "@n", (int)NetworkType.VMWareHost);
        // A null device list counts as empty, which leaves the host with no own networks.
        foreach (var network in esxi.NetworkDevices ?? new())
        {
            Sql.Run(conn, "INSERT INTO tblVmwareNetwork (HostID, NetworkType, IPAddress, Subnet, MAC) VALUES (@h, @n, @ip, @s, @mac)",
                "@h", id, "@n", (int)NetworkType.VMWareHost, "@ip", network.IpAddress ?? "", "@s", network.SubnetMask ?? "", "@mac", network.Mac ?? "");
        }
    }
}

/// <summary>
/// A vCenter's row in tblVmwareVcenters (one per asset) and its product in tblVmwareProductInfo.
/// </summary>
public class VCenterManager : IVCenterManager
{
    public void SaveOrUpdateData(VCenter vCenter, IDbContext context)
    {
        var conn = context.Connection;
        // Finds the vCenter's id, or creates a row for the asset and uses its key.
        var id = Sql.Value(conn, "SELECT VcenterID FROM tblVmwareVcenters WHERE AssetID = @a", "@a", vCenter.AssetId)
                 ?? Sql.Insert(conn, "INSERT INTO tblVmwareVcenters (AssetID) VALUES (@a)", "@a", vCenter.AssetId);
        // Product info is replaced. A null ProductInfo leaves the vCenter with none.
        Sql.Run(conn, "DELETE FROM tblVmwareProductInfo WHERE VcenterID = @v", "@v", id);
        if (vCenter.ProductInfo != null)
        {
            Sql.Run(conn, "INSERT INTO tblVmwareProductInfo (VcenterID, Vendor, FullName) VALUES (@v, @ve, @f)",
                "@v", id, "@ve", vCenter.ProductInfo.Vendor ?? "", "@f", vCenter.ProductInfo.FullName ?? "");
        }
    }
}

public class VmwareGuestManager : IVmwareGuestManager
{
    private readonly IScanConfig config;
    private readonly TsysIPLocationsCache locations;
    private readonly IAssetMacAddressRepository macAddresses;
    private readonly IAssetRepository assets;

    public VmwareGuestManager(IScanConfig config, TsysIPLocationsCache locations, IAssetMacAddressRepository macAddresses, IAssetRepository assets)
    {
        this.config = config;
        this.locations = locations;
        this.macAddresses = macAddresses;
        this.assets = assets;
    }

    /// <summary>
    /// Blacklisted MAC addresses and those of another asset are left out; a stored asset gets its rows at once,
    /// a new one when it is saved.
    /// </summary>
    public void UpdateVmMacAddresses(VirtualMachine virtualMachine, IDbContext context)
    {
        var asset = virtualMachine.Asset;
        if (asset == null) return;
        // MACs are trimmed and upper-cased, empty ones are dropped and each is taken once, so "
        // aa:bb " and "AA:BB" count as the same MAC.
        foreach (var mac in virtualMachine.NetworkDevices.Select(n => n.Mac?.Trim().ToUpperInvariant()).Where(m => !string.IsNullOrEmpty(m)).Distinct())
        {
            // A MAC is skipped if it is blacklisted, already on this asset (case-insensitive), or
            // held by any other asset.
            if (config.MacAddressBlackListFilter.IsMatch(mac) || asset.AssetMacAddresses.Any(a => string.Equals(a.Mac, mac, StringComparison.OrdinalIgnoreCase))
                || macAddresses.GetAllAssetIdsByMacAddress(mac, context).Any(id => id != asset.Id))
            {
                continue;
            }

            var row = new AssetMacAddress { AssetID = asset.Id, Mac = mac, LastChanged = DateTime.Now };
            asset.AssetMacAddresses.Add(row);
            // Id > 0 means the asset is stored. Otherwise the row only sits in the collection
            // until the asset is saved.
            if (asset.Id > 0) macAddresses.AddAndSave(row, context);
        }
    }
}
