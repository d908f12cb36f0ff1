/*
 * Resolves and stores identity data for scanned computers. It fills an empty domain from the WMI
 * Win32_NTDomain class, resolves IP addresses through DNS (FQDN first, asset name second), and
 * runs database steps that clear scan records, reactivate assets and fetch asset IDs. Each
 * duplicate check looks up other tblAssets rows that match the scanned asset, merges one record
 * into the other through assetMerger, writes a tblAssetComments note, and deletes the record
 * merged away by its AssetUnique. The Azure, Azure AD and Hyper-V checks call EnsureAssetId first
 * so the asset carries its database ID before matching. Database methods work on the connection
 * the caller passes in.
 */
using PrineMex.DL;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.Wmi;
using PrineMex.Interfaces;
using System;
using System.Data;
using System.Data.Common;
using System.Management;
using System.Net;
using System.Net.Sockets;

internal sealed partial class ComputerScanner : IComputerScanning
{
    /// <summary>
    /// Returns true only when asset.Domain was empty and gets filled. With checkWmi set and the
    /// domain empty, the WMI lookup may replace the passed DNS domain with a matching WMI domain
    /// name; otherwise the passed value is used as is. An asset that already has a domain is never
    /// changed, and the WMI query is skipped for it.
    /// </summary>
    private static bool FillDomainIfEmpty(IScanningAsset asset, string domain, bool checkWmi)
    {
        bool domainChanged = false;
        if (checkWmi && string.IsNullOrEmpty(asset.Domain))
        {
            domain = GetDomainFromWmi(asset, domain);
        }

        if (string.IsNullOrEmpty(asset.Domain) && !string.IsNullOrEmpty(domain))
        {
            Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, "Domain was empty, using domain retrieved from wmi");
            asset.Domain = domain;
            domainChanged = true;
        }

        return domainChanged;
    }

    /// <summary>
    /// Finds the Win32_NTDomain record whose DNS forest name equals dnsDomain, ignoring case, and
    /// returns its domain name; the first such record with a non-empty domain name wins. Example:
    /// dnsDomain "ad.lan" and a record with dnsforestname "AD.LAN" and domainname "AD" gives "AD".
    /// With no match, or on any query error, dnsDomain is returned unchanged.
    /// </summary>
    private static string GetDomainFromWmi(IScanningAsset asset, string dnsDomain)
    {
        ManagementObjectCollection domains;
        string wmiDomain;
        string result = dnsDomain;
        Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, "Domain joined asset: Getting WMI data...");
        string dnsForestName;
        // The query timeout comes from the GetWmiDomainForDomainJoinedAssetQueryTimeout setting,
        // with 60.0 as the default.
        double timeout = ConfigurationReader.GetDoubleSetting("GetWmiDomainForDomainJoinedAssetQueryTimeout", 60.0);
        try
        {
            // Runs over the asset's existing WMI connection. If this call throws, control jumps
            // straight to the outer catch, so the finally block below only runs once a collection
            // exists.
            domains = WmiUtils.GetForwardOnlyObjectCollection("Select domainname, dnsforestname, domaincontrollername from Win32_NTDomain where domainname is not null", asset.WmiInfo.OmsWMI, queryOnWmiV2LinuxAgent: false, timeout);
            try
            {
                foreach (ManagementBaseObject domainObject in domains)
                {
                    Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, "Domain joined asset: Getting WMI data record...");
                    wmiDomain = MyStrings.Trim(domainObject["domainname"]);
                    dnsForestName = MyStrings.Trim(domainObject["dnsforestname"]);
                    string domainControllerName = MyStrings.Trim(domainObject["domaincontrollername"]);
                    Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, "Domain joined asset: WMIDomain: " + wmiDomain);
                    Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, "Domain joined asset: DNSForestName: " + dnsForestName);
                    Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, "Domain joined asset: DomainControllerName: " + domainControllerName);
                    // Each record is compared against the dnsDomain passed in, so a record from
                    // another forest is skipped even if it has a domain name.
                    if (!string.IsNullOrEmpty(wmiDomain) && string.Compare(dnsDomain, dnsForestName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        result = wmiDomain;
                        break;
                    }
                }
            }
            finally
            {
                // The collection is disposed even when the loop breaks early or reading a record
                // throws.
                if (domains != null)
                {
                    domains.Dispose();
                }
            }
        }
        catch (Exception exception)
        {
            // Errors are only logged at Debug level, so callers get dnsDomain back instead of an
            // exception.
            Logger.LogSection(LogSection.NtActiveDirSchema, LogLevel.Debug, asset, exception, "Error during check wmi initial access ok - domain joined asset");
        }

        return result;
    }

    public void DeleteOldScanErrors(IScanningAsset asset, IDbConnection connection)
    {
        // Delegates to assetErrorManager with the numeric asset ID and this scanner's database.
        assetErrorManager.DeleteOldScanErrors(asset.AssetIdNumeric, database, connection);
    }
    public void DeleteLastScanned(IScanningAsset asset, IDbConnection connection)
    {
        // Removes every TsysLastscan row for the asset, keyed by its numeric ID.
        database.ExecuteNonQuery(connection, "DELETE FROM TsysLastscan WHERE AssetID = @AssetId", database.NewDBParameter("@AssetId", asset.AssetIdNumeric));
    }

    public bool CompareIpAddressFromFQDNAndName(string fqdn, string name)
    {
        IPAddress[] hostAddresses;
        string ipv4OfFqdn = string.Empty;
        string ipv4OfName = string.Empty;
        string ipv6OfFqdn = string.Empty;
        string ipv6OfName = string.Empty;
        try
        {
            hostAddresses = Dns.GetHostAddresses(fqdn);
            foreach (IPAddress hostAddress in hostAddresses)
            {
                // The first address that is not IPv6 is taken as the IPv4 address; later ones are
                // ignored.
                if (!hostAddress.IsIPv6LinkLocal && hostAddress.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    ipv4OfFqdn = hostAddress.ToString();
                    break;
                }
            }

            // A second pass takes the first IPv6 address, link-local included, since this loop
            // tests only the address family.
            foreach (IPAddress hostAddress in hostAddresses)
            {
                if (hostAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ipv6OfFqdn = hostAddress.ToString();
                    break;
                }
            }
        }
        catch
        {
            return false;
        }

        try
        {
            hostAddresses = Dns.GetHostAddresses(name);
            foreach (IPAddress hostAddress in hostAddresses)
            {
                if (!hostAddress.IsIPv6LinkLocal && hostAddress.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    ipv4OfName = hostAddress.ToString();
                    break;
                }
            }

            foreach (IPAddress hostAddress in hostAddresses)
            {
                if (hostAddress.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    ipv6OfName = hostAddress.ToString();
                    break;
                }
            }
        }
        catch
        {
            return false;
        }

        // The non-empty test keeps two empty results from counting as a match.
        if (ipv4OfName.Equals(ipv4OfFqdn) && ipv4OfName != string.Empty)
        {
            return true;
        }

        return ipv6OfName.Equals(ipv6OfFqdn) && ipv6OfName != string.Empty;
    }

    /// <summary>
    /// Sets asset.IpAddress to the first non-IPv6 address and asset.IpAddressV6 to the first IPv6
    /// address. The FQDN is resolved first; the asset name is resolved only when both fields are
    /// still empty afterwards. An empty resolve result or a DNS exception clears both fields. When
    /// the FQDN is empty the first lookup is skipped, so addresses already on the asset cause an
    /// early return with no lookup at all.
    /// </summary>
    public void GetIpAddress(ScanningAsset asset)
    {
        if (asset.FQDN != string.Empty)
        {
            try
            {
                IPAddress[] hostAddresses = Dns.GetHostAddresses(asset.FQDN);
                if (hostAddresses.Length != 0)
                {
                    foreach (IPAddress address in hostAddresses)
                    {
                        // If the FQDN resolves only to IPv6 addresses, IpAddress keeps whatever
                        // value it had before.
                        if (!address.IsIPv6LinkLocal && address.AddressFamily != AddressFamily.InterNetworkV6)
                        {
                            asset.IpAddress = address.ToString();
                            break;
                        }
                    }

                    foreach (IPAddress address in hostAddresses)
                    {
                        if (address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            asset.IpAddressV6 = address.ToString();
                            break;
                        }
                    }
                }
                else
                {
                    asset.IpAddress = string.Empty;
                    asset.IpAddressV6 = string.Empty;
                }
            }
            catch
            {
                asset.IpAddress = string.Empty;
                asset.IpAddressV6 = string.Empty;
            }
        }

        // Stops as soon as either address is known; only when both are empty is the asset name
        // resolved.
        if (!(asset.IpAddress == string.Empty) || !(asset.IpAddressV6 == string.Empty))
        {
            return;
        }

        try
        {
            // Same selection as for the FQDN, applied to the asset name.
            IPAddress[] nameAddresses = Dns.GetHostAddresses(asset.AssetName);
            if (nameAddresses.Length != 0)
            {
                foreach (IPAddress address in nameAddresses)
                {
                    if (!address.IsIPv6LinkLocal && address.AddressFamily != AddressFamily.InterNetworkV6)
                    {
                        asset.IpAddress = address.ToString();
                        break;
                    }
                }

                foreach (IPAddress address in nameAddresses)
                {
                    if (address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        asset.IpAddressV6 = address.ToString();
                        break;
                    }
                }
            }
            else
            {
                asset.IpAddress = string.Empty;
                asset.IpAddressV6 = string.Empty;
            }
        }
        catch
        {
            asset.IpAddress = string.Empty;
            asset.IpAddressV6 = string.Empty;
        }
    }

    /// <summary>
    /// Returns the first non-IPv6 address of the FQDN, or of the asset name when the FQDN is empty
    /// or gives no such address. The asset itself is not modified. Returns an empty string when
    /// neither lookup yields an address or both throw.
    /// </summary>
    public string RefreshIpAddress(ScanningAsset asset)
    {
        string result = string.Empty;
        if (asset.FQDN != string.Empty)
        {
            try
            {
                IPAddress[] hostAddresses = Dns.GetHostAddresses(asset.FQDN);
                if (hostAddresses.Length != 0)
                {
                    foreach (IPAddress address in hostAddresses)
                    {
                        if (!address.IsIPv6LinkLocal && address.AddressFamily != AddressFamily.InterNetworkV6)
                        {
                            result = address.ToString();
                            break;
                        }
                    }
                }
                else
                {
                    result = string.Empty;
                }
            }
            catch
            {
                result = string.Empty;
            }
        }

        // Also reached when the FQDN resolved only to IPv6 addresses, because result stays empty
        // in that case.
        if (result == string.Empty)
        {
            try
            {
                IPAddress[] nameAddresses = Dns.GetHostAddresses(asset.AssetName);
                if (nameAddresses.Length != 0)
                {
                    foreach (IPAddress address in nameAddresses)
                    {
                        if (!address.IsIPv6LinkLocal && address.AddressFamily != AddressFamily.InterNetworkV6)
                        {
                            result = address.ToString();
                            break;
                        }
                    }
                }
                else
                {
                    return result;
                }

                return result;
            }
            catch
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Writes a fixed error row for the asset into tblerrors with an empty CFGname. Errors from the
    /// insert are only logged through Logger.DBG. A failure in OpenConn, which runs before the try,
    /// reaches the caller.
    /// </summary>
    public void WritePremiumOnly(IScanningAsset asset, IDbConnection connection)
    {
        database.OpenConn(connection);
        try
        {
            // The message goes into the SQL text as a literal after passing through
            // Logger.UnQuote, while the asset ID is passed as a parameter.
            using (DbCommand dbCommand = database.NewDbCommand("INSERT INTO tblerrors (AssetID, CFGname, Errortext) SELECT @AssetID, '', '" + Logger.UnQuote("Scanning multiple domains requires the premium version") + "'", connection))
            {
                dbCommand.CommandType = CommandType.Text;
                dbCommand.Parameters.Add(database.NewDBParameter("@AssetID", asset.AssetID));
                dbCommand.ExecuteNonQuery();
            }
        }
        catch (Exception exception)
        {
            Logger.DBG(exception, "Error writing premium only");
        }
    }

    public void MakeAssetActive(IScanningAsset asset, IDbConnection connection)
    {
        // Sets State to 1 and stamps Lastchanged only when the tblAssetCustom row's State is 2;
        // rows in any other state are left alone.
        database.ExecuteNonQuery(connection, "UPDATE tblAssetCustom SET State = 1, Lastchanged = GETDATE() WHERE AssetID = @AssetID AND State=2", database.NewDBParameter("@AssetID", asset.AssetIdNumeric));
    }

    /// <summary>
    /// Copies AssetID from the first tblAssets row with the asset's AssetUnique. When none is
    /// found, the existing AssetID is kept and an Info line is logged.
    /// </summary>
    public void GetAssetIDFromAssetUnique(IScanningAsset asset, IDbConnection connection)
    {
        using (DataTable dataTable = database.ExecuteDataset(connection, "select AssetID from tblAssets where AssetUnique=@AssetUnique", database.NewDBParameter("@AssetUnique", asset.AssetUnique)))
        {
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                asset.AssetID = dataTable.Rows[0]["AssetID"].ToString();
            }
            else
            {
                Logger.Info(asset.AssetUnique + ": Could not retrieve AssetID from Assetunique");
            }
        }
    }

    /// <summary>
    /// Looks for other tblAssets rows with the same MAC and with the host and asset types fixed in
    /// the query. Exactly one match is merged into the scanned asset: its tblAzureVirtualMachine
    /// links move to the scanned asset, a comment is added, and the old row is deleted by
    /// AssetUnique. Two or more matches are only logged and nothing is merged. Assets without a MAC
    /// return at once.
    /// </summary>
    public void CheckAndMergeAzureAssetIntoWindowsAsset(ScanningAsset asset, IDbConnection connection)
    {
        if (string.IsNullOrWhiteSpace(asset.Mac))
        {
            return;
        }

        // Built before the try so the catch block can still report what was matched.
        string matchDescription = $" same MAC '{asset.Mac}' and HostTypeId {3}" + $" and AssetType {74}";
        try
        {
            // EnsureAssetId fills a blank AssetID from the database on this same object, so the
            // AssetId exclusion in the query has the asset's real ID to work with.
            asset = EnsureAssetId(asset, connection);
            using (DataTable dataTable = database.ExecuteDataset(connection, "SELECT * FROM tblAssets WHERE Mac = @mac AND HostTypeId = @hostType AND AssetType = @assetType AND AssetId != @assetId", database.NewDBParameter("@mac", asset.Mac), database.NewDBParameter("@hostType", 3), database.NewDBParameter("@assetType", 74), database.NewDBParameter("@assetId", asset.AssetIdNumeric)))
            {
                if (dataTable.Rows.Count == 1)
                {
                    Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, "Azure duplicate check: found 1 record with " + matchDescription);
                    assetMerger.LogWindowsAssetsToMerge(asset, dataTable.Rows[0]);
                    int assetIdWindowsAsset = Utils.FixDbNullInt(dataTable.Rows[0]["AssetID"]);
                    string assetUniqueWindowsAsset = Utils.FixDbNull<string>(dataTable.Rows[0]["AssetUnique"]);
                    // The merge runs before the old row is deleted, because MergeAssets and the
                    // tblAzureVirtualMachine update both still need the matched ID.
                    assetMerger.MergeAssets(assetIdWindowsAsset, asset.AssetIdNumeric, connection);
                    database.ExecuteNonQuery(connection, "UPDATE tblAzureVirtualMachine SET AssetId = @newAssetId WHERE AssetId = @oldAssetId", database.NewDBParameter("@oldAssetId", assetIdWindowsAsset), database.NewDBParameter("@newAssetId", asset.AssetIdNumeric));
                    database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@assetId, @comment, 'Ralvorix')", database.NewDBParameter("@assetId", asset.AssetIdNumeric), database.NewDBParameter("@comment", "Merged " + assetUniqueWindowsAsset + " into " + asset.AssetUnique + " as suspected Azure VM duplicate."));
                    Logger.Info("Azure duplicate check: deleting " + assetUniqueWindowsAsset);
                    // Deletes by AssetUnique, using the value read from the matched row.
                    int affectedRows = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@assetUnique", database.NewDBParameter("@assetUnique", assetUniqueWindowsAsset));
                    Logger.Info($"Azure duplicate check affected rows: {affectedRows}");
                }
                else if (dataTable.Rows.Count > 1)
                {
                    Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, $"Azure duplicate check: found {dataTable.Rows.Count} records with {matchDescription}. Cannot merge because of multiple matches.");
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure in the lookup, merge or delete is logged at Info and not rethrown. Steps
            // that already ran are not rolled back by this method.
            Logger.Info(asset, ex, "Error when checking for existing Azure assets with " + matchDescription + ".");
        }
    }

    /// <summary>
    /// Same merge pattern as the Azure check, but it matches one other tblAssets row with the same
    /// AssetName and with the host and asset types written into the query; no MAC is required. On a
    /// single match the old row is merged into the scanned asset, its tblAzureAdDevice links move
    /// to the scanned asset's numeric ID, a comment is added, and the old row is deleted. Multiple
    /// matches are only logged.
    /// </summary>
    public void CheckAndMergeAzureAdAssetIntoWindowsAsset(ScanningAsset asset, IDbConnection connection)
    {
        try
        {
            asset = EnsureAssetId(asset, connection);
            string commandText = $"SELECT * FROM tblAssets WHERE AssetName = @assetName AND HostTypeId = {7} AND Assettype = {-1} AND AssetId != @assetId";
            using (DataTable dataTable = database.ExecuteDataset(connection, commandText, database.NewDBParameter("@assetName", asset.AssetName), database.NewDBParameter("@assetId", asset.AssetID)))
            {
                if (dataTable.Rows.Count == 1)
                {
                    Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, "Azure AD duplicate check: found 1 record with same assetname as " + asset.AssetName);
                    assetMerger.LogWindowsAssetsToMerge(asset, dataTable.Rows[0]);
                    int assetIdWindowsAsset = Utils.FixDbNullInt(dataTable.Rows[0]["AssetID"]);
                    string assetUniqueWindowsAsset = Utils.FixDbNull<string>(dataTable.Rows[0]["AssetUnique"]);
                    assetMerger.MergeAssets(Utils.FixDbNullInt(assetIdWindowsAsset), asset.AssetIdNumeric, connection);
                    // Both IDs are integers, so they are written straight into the SQL text rather
                    // than passed as parameters.
                    commandText = $"UPDATE tblAzureAdDevice SET AssetId = {asset.AssetIdNumeric} WHERE AssetId = {Utils.FixDbNullInt(assetIdWindowsAsset)}";
                    database.ExecuteNonQuery(connection, commandText);
                    database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@AssetId, @comment, 'Ralvorix')", database.NewDBParameter("@AssetId", asset.AssetIdNumeric), database.NewDBParameter("@comment", "Merged " + assetUniqueWindowsAsset + " into " + asset.AssetUnique));
                    Logger.Info("Azure AD duplicate check: deleting " + assetUniqueWindowsAsset);
                    int affectedRows = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@assetUnique", database.NewDBParameter("@assetUnique", assetUniqueWindowsAsset));
                    Logger.Info($"Azure AD duplicate check affected rows: {affectedRows}");
                }
                else if (dataTable.Rows.Count > 1)
                {
                    Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, $"Azure AD duplicate check: found {dataTable.Rows.Count} records with same assetname as {asset.AssetName}. Cannot merge because of multiple matches.");
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Info(asset, ex, "Error when checking for existing Azure AD assets with the same assetname");
        }
    }

    /// <summary>
    /// Fills a blank AssetID by looking up tblAssets with the asset's AssetUnique, then returns the
    /// same object. A null scalar becomes an empty string, so AssetID stays blank when no row
    /// exists and nothing is logged. An AssetID that is already set is never re-read.
    /// </summary>
    private ScanningAsset EnsureAssetId(ScanningAsset inputAsset, IDbConnection connectionOpenedByActiveScanning)
    {
        if (string.IsNullOrWhiteSpace(inputAsset.AssetID))
        {
            inputAsset.AssetID = (database.ExecuteScalar(connectionOpenedByActiveScanning, "SELECT AssetId FROM tblAssets WHERE AssetUnique=@unique", database.NewDBParameter("@unique", inputAsset.AssetUnique)) ?? string.Empty).ToString();
            if (!string.IsNullOrWhiteSpace(inputAsset.AssetID))
            {
                Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, "AssetID was empty... set AssetID with '" + inputAsset.AssetID + "' based on db lookup for " + inputAsset.AssetUnique);
            }
        }

        return inputAsset;
    }

    /// <summary>
    /// Runs only when the asset has a MAC and a serial number and the current scan server has
    /// renamedComputerDetection enabled. It matches Hyper-V guest records that share the MAC,
    /// manufacturer and model under another AssetUnique, or whose AssetUnique is the MAC itself.
    /// With one match, the guest record is kept and takes over the scanned asset's identity. With
    /// several, each is merged into the scanned asset once its comment insert succeeds.
    /// Last-scanned times are then reloaded.
    /// </summary>
    public void CheckAndMergeHyperVGuestVmIntoWindowsAsset(ScanningAsset asset, IDbConnection connection)
    {
        if (string.IsNullOrWhiteSpace(asset.Mac) || string.IsNullOrWhiteSpace(asset.SerialNumber) || !scanConfig.TsysAsServersCache.ThisServer.renamedComputerDetection)
        {
            return;
        }

        try
        {
            asset = EnsureAssetId(asset, connection);
            using (DataTable dataTable = database.ExecuteDataset(connection, "SELECT a.AssetID, a.AssetUnique, m.Mac, c.Manufacturer, c.Serialnumber, c.Model, a.Assettype\r\n                                FROM tblAssets a JOIN tblAssetCustom c ON a.AssetID = c.AssetID JOIN tblAssetMacAddress m ON a.AssetID = m.AssetID \r\n                                WHERE (m.Mac=@mac AND \r\n                                Manufacturer=@manufacturer AND c.Model=@model AND a.AssetUnique <> @assetUnique AND a.AssetType=@typehypervguest)\r\n                                OR (AssetUnique=@mac AND AssetType=@typehypervguest)", database.NewDBParameter("@mac", asset.Mac), database.NewDBParameter("@manufacturer", asset.Manufacturer), database.NewDBParameter("@model", asset.Model), database.NewDBParameter("@assetUnique", asset.AssetUnique), database.NewDBParameter("@typehypervguest", AssetTypes.HyperVGuestComputer)))
            {
                // No matching guest, so there is nothing to merge.
                if (dataTable.Rows.Count <= 0)
                {
                    return;
                }

                int index;
                object guestAssetUnique;
                int guestAssetId;
                string guestUnique;
                if (dataTable.Rows.Count == 1)
                {
                    Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, "Hyper-V guest computer check: found 1 record with same mac address as " + asset.AssetUnique);
                    assetMerger.LogWindowsAssetsToMerge(asset, dataTable.Rows[0]);
                    guestAssetId = Utils.FixDbNullInt(dataTable.Rows[0]["AssetID"]);
                    guestUnique = Utils.FixDbNull<string>(dataTable.Rows[0]["AssetUnique"]);
                    // The comment goes onto the guest record, and the merge proceeds only when
                    // that insert reports an affected row.
                    if (database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@AssetId, @comment, 'Ralvorix')", database.NewDBParameter("@AssetId", guestAssetId), database.NewDBParameter("@comment", "Renamed Hyper-V guest " + guestUnique + " to " + asset.AssetUnique)) > 0)
                    {
                        Logger.Info("[MERGE] Hyper-V guest computer check: merging " + asset.AssetUnique + " into " + guestUnique);
                        // Here the direction is reversed: the scanned asset is merged into the
                        // guest record, which is the one that survives.
                        assetMerger.MergeAssets(asset.AssetIdNumeric, Utils.FixDbNullInt(guestAssetId), connection);
                        Logger.Info("Hyper-V guest computer check: deleting " + asset.AssetUnique + ", renaming " + guestUnique + " to " + asset.AssetUnique);
                        // The scanned asset's row must be deleted before the guest row below is
                        // given the same AssetUnique. In the other order, this delete by
                        // AssetUnique would also remove the guest row.
                        int deletedRows = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@AssetUnique", database.NewDBParameter("@AssetUnique", asset.AssetUnique));
                        Logger.Info($"Hyper-V guest computer check: affected rows: {deletedRows}");
                        Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, $"Converting the Hyper-V guest record in the db to a directly scanned asset of type {asset.AssetType}");
                        // Overwrites the guest row's identity columns with the scanned values, so
                        // the guest row becomes the record for this computer.
                        database.ExecuteNonQuery(connection, "UPDATE tblAssets SET AssetUnique=@assetUnique, AssetName=@assetName, FQDN = @fqdn, Domain=@domain, Mac = @mac, \r\n                                        AssetType = @assettype, IPAddress = @ipaddress, \r\n                                        Username = @username, Userdomain = @userdomain, \r\n                                        OScode = @oscode, Description = @description\r\n                                        WHERE AssetID=@assetId", database.NewDBParameter("@assetUnique", asset.AssetUnique), database.NewDBParameter("@assetName", asset.AssetName), database.NewDBParameter("@fqdn", asset.FQDN), database.NewDBParameter("@domain", asset.Domain), database.NewDBParameter("@mac", asset.Mac), database.NewDBParameter("@assettype", asset.AssetType), database.NewDBParameter("@ipaddress", asset.IpAddress), database.NewDBParameter("@username", asset.UserName), database.NewDBParameter("@userdomain", asset.UserDomain), database.NewDBParameter("@oscode", asset.OScode), database.NewDBParameter("@description", asset.Description), database.NewDBParameter("@assetId", guestAssetId));
                        using (DatabaseContext databaseContext = new DatabaseContext(connection))
                        {
                            // Still called with the scanned asset's own ID, because AssetID is
                            // only switched to the guest's ID below.
                            hyperVGuestManager.UpdateGuestAssetId(asset.AssetIdNumeric, guestAssetId, databaseContext);
                        }

                        // From here on the scan works with the guest's ID, and the last-scanned
                        // times are read for that ID.
                        asset.AssetID = guestAssetId.ToString();
                        using (DatabaseContext lastScannedContext = new DatabaseContext(connection))
                        {
                            asset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(asset.AssetIdNumeric, lastScannedContext);
                        }
                    }

                    return;
                }

                // Several matches: each row is merged into the scanned asset and then deleted, one
                // at a time.
                Logger.LogSection(LogSection.AdminDatabaseUpdater, LogLevel.Debug, "Hyper-V guest computer check: found multiple records with same mac address as " + asset.AssetUnique);
                for (index = 0; index < dataTable.Rows.Count; index++)
                {
                    assetMerger.LogWindowsAssetsToMerge(asset, dataTable.Rows[index]);
                    object duplicateAssetId = dataTable.Rows[index]["AssetID"];
                    guestAssetUnique = dataTable.Rows[index]["AssetUnique"];
                    object duplicateMac = dataTable.Rows[index]["Mac"];
                    // Unlike the single-match case, the comment is written on the scanned asset,
                    // which is the record kept.
                    if (database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@AssetId, @comment, 'Ralvorix')", database.NewDBParameter("@AssetId", asset.AssetIdNumeric), database.NewDBParameter("@comment", "Merged Hyper-V guest " + guestAssetUnique + " into " + asset.AssetUnique)) > 0)
                    {
                        Logger.Info("[MERGE] Renamed Hyper-V guest check: merging " + guestAssetUnique + " into " + asset.AssetUnique);
                        assetMerger.MergeAssets(Utils.FixDbNullInt(duplicateAssetId), asset.AssetIdNumeric, connection);
                        // The progress count starts at 1, so the second of three rows logs
                        // "deleting 2/3".
                        Logger.Info("Renamed Hyper-V guest check: deleting " + (index + 1) + "/" + dataTable.Rows.Count + " " + guestAssetUnique + " " + duplicateMac);
                        int deletedRows = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@AssetUnique", database.NewDBParameter("@AssetUnique", guestAssetUnique));
                        Logger.Info($"Renamed Hyper-V guest check: affected rows: {deletedRows}");
                    }
                }

                // Reloaded once after the loop, however many rows were merged.
                using (DatabaseContext mergedContext = new DatabaseContext(connection))
                {
                    asset.SectionLastScannedTimes = assetManager.GetLastScannedTimes(asset.AssetIdNumeric, mergedContext);
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged at Info and not rethrown. Merges already done in the loop are not
            // rolled back by this method.
            Logger.Info(asset, ex, "Error when checking for renamed Hyper-V guest");
        }
    }

    /// <summary>
    /// After an active scan, finds other tblAssets rows with the same FQDN, AssetName and Domain,
    /// plus the same Mac when the asset has one, and merges the first of them into the scanned
    /// asset. That row's cluster node links are moved through windowsClusterNodeManager, and the
    /// row is deleted by AssetUnique. Any further matching rows are left as they are. This check
    /// has no try/catch, so database errors reach the caller.
    /// </summary>
    public void CheckDuplicatesAfterActiveScan(ScanningAsset asset, IDbConnection connection)
    {
        Logger.DBG(asset, "Checking for duplicates after active scanning.");
        string query = "SELECT AssetID, AssetUnique FROM tblAssets WHERE FQDN=@fqdn AND AssetName=@assetName AND Domain=@domain AND AssetID<>@assetID";
        string matchDescription = "AssetName='" + asset.AssetName + "', FQDN='" + asset.FQDN + "', Domain='" + asset.Domain + "'";
        if (!string.IsNullOrEmpty(asset.Mac))
        {
            // The MAC filter is added only when a MAC is known, so a blank MAC does not narrow the
            // match. The @mac parameter is passed either way.
            query += " AND Mac=@mac";
            matchDescription = matchDescription + ", Mac='" + asset.Mac + "'";
        }

        DataTable duplicates = database.ExecuteDataset(connection, query, database.NewDBParameter("@fqdn", asset.FQDN), database.NewDBParameter("@assetName", asset.AssetName), database.NewDBParameter("@domain", asset.Domain), database.NewDBParameter("@assetID", asset.AssetID), database.NewDBParameter("@mac", asset.Mac));
        using (duplicates)
        {
            // Even with several duplicates, only row 0 is merged.
            if (duplicates.Rows.Count >= 1)
            {
                Logger.DBG(asset, "Duplicate record found with " + matchDescription + ".");
                object duplicateAssetId = duplicates.Rows[0]["AssetID"];
                object duplicateAssetUnique = duplicates.Rows[0]["AssetUnique"];
                Logger.Info($"[MERGE] Active scanning computer check: merging {duplicateAssetUnique} into {asset.AssetUnique})");
                assetMerger.LogWindowsAssetsToMerge(asset, duplicates.Rows[0]);
                assetMerger.MergeAssets(Utils.FixDbNullInt(duplicateAssetId), asset.AssetIdNumeric, connection);
                database.ExecuteNonQuery(connection, "INSERT INTO tblAssetComments (AssetId, Comment, AddedBy) VALUES (@AssetId, @comment, 'Ralvorix')", database.NewDBParameter("@AssetId", asset.AssetIdNumeric), database.NewDBParameter("@comment", $"Merged {duplicateAssetUnique} into {asset.AssetUnique}"));
                using (DatabaseContext databaseContext = new DatabaseContext(connection))
                {
                    // Cluster node records are moved to the surviving ID before the duplicate row
                    // is deleted.
                    windowsClusterNodeManager.UpdateAssetId(Utils.FixDbNullInt(duplicateAssetId), asset.AssetIdNumeric, databaseContext);
                }

                Logger.Info($"Active scanning computer check: deleting {duplicateAssetUnique}");
                int affectedRows = database.ExecuteNonQuery(connection, "DELETE FROM tblAssets WHERE AssetUnique=@assetUnique", database.NewDBParameter("@assetUnique", duplicateAssetUnique));
                Logger.Info($"Active scanning computer check: affected rows: {affectedRows}");
            }
            else
            {
                Logger.DBG(asset, "NO duplicate record found with " + matchDescription + ".");
            }
        }
    }
}
