using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Security;
using PrineMex.DL.Infrastructure;
using PrineMex.Domain.Scanning;
using PrineMex.IBL.Credentials;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Credentials;
using Ralvorix.EF.Toolkit;

namespace PrineMex.IBL.Credentials
{
    /// <summary>
    /// Which credentials a scan used on an asset (tblScannedCredentials).
    /// </summary>
    public interface IScannedCredentialsManager
    {
        void SaveScannedCredentials(IScanningAsset asset, IDbConnection connection);

        void SaveCustomScannedCredential(IScanningAsset asset, string username, IDbConnection connection);
    }
}

namespace PrineMex.BL.Credentials
{
    /// <summary>
    /// The credentials to try on a target, in order: the one that worked there last, then those of
    /// its domain or IP ranges.
    /// </summary>
    public interface ICredentialManager
    {
        KeyRing GetAllCredentialsForIp(string ipAddress, string macAddress = null);

        KeyRing GetAllCredentialsForDomain(string domain);

        KeyRing GetAllCredentialsForAsset(IScanningAsset asset, string oldIpAddress, bool skipLaps = false);

        void SetCorrectCredentialForIpMacAddress(string address, CredentialFamily family, int credentialId);

        void SetCorrectCredentialForAssetUnique(string assetUnique, CredentialFamily family, int credentialId);

        void SetCorrectCredentialForDomain(string domain, CredentialFamily family, int credentialId);
    }

    /// <summary>
    /// The local administrator passwords that LAPS keeps in Active Directory, as fetched for the
    /// assets (tblLapsCredentials, secrets encoded), until they expire.
    /// </summary>
    public interface ILapsCredentialManager
    {
        ICredential GetCredential(string assetUnique);

        void CleanupExpired(int days, IDbContext context);
    }

    /// <summary>
    /// A credential reached from several sources is kept once, at its earliest place.
    /// </summary>
    public class CredentialManager : ICredentialManager
    {
        private readonly BL.IScanConfig config;
        private readonly ILapsCredentialManager laps;

        public CredentialManager(BL.IScanConfig config, ILapsCredentialManager laps)
        {
            this.config = config;
            this.laps = laps;
        }

        public KeyRing GetAllCredentialsForIp(string ipAddress, string macAddress = null)
        {
            // MAC-specific credentials come before IP-specific ones; a null or blank MAC or IP
            // adds none.
            var ids = Unique(config.TsysUniqueIpCredentials, macAddress).Concat(Unique(config.TsysUniqueIpCredentials, ipAddress)).ToList();
            // An unparseable or null IP skips the ranges, leaving only the unique credentials.
            if (IPAddress.TryParse(ipAddress ?? string.Empty, out var ip))
            {
                // Every range that holds the IP adds its credentials, in range order; a range with
                // none adds nothing. Ring drops the repeats.
                foreach (var range in config.TsysIpScanRanges.GetData().Where(r => r.InRange(ip)))
                {
                    ids.AddRange(config.TsysIPRangeCredentials.GetData(range.RangeID)?.Relations ?? new List<int>());
                }
            }

            return Ring(ids);
        }

        public KeyRing GetAllCredentialsForDomain(string domain) => Ring(Unique(config.TsysDomainCredentials, domain));

        /// <summary>
        /// The asset's LAPS password (unless skipped), the credential that worked on it last, its
        /// domain's, then its address's and its former address's.
        /// </summary>
        public KeyRing GetAllCredentialsForAsset(IScanningAsset asset, string oldIpAddress, bool skipLaps = false)
        {
            var ring = new KeyRing();
            // skipLaps avoids the LAPS lookup entirely. A null result simply leaves the ring
            // without a LAPS entry.
            var lapsCredential = skipLaps ? null : laps.GetCredential(asset.AssetUnique);
            if (lapsCredential != null)
            {
                ring.Add(lapsCredential);
            }

            // The credential that worked on this asset before comes ahead of its domain's.
            var ids = Unique(config.TsysUniqueWindowsCredentials, asset.AssetUnique).Concat(Unique(config.TsysDomainCredentials, asset.Domain)).ToList();
            // Drops any credential already in the ring, such as the LAPS one, and keeps the first
            // of each ID, so the earlier source wins. The former IP is consulted only when it is
            // set and differs from the current one, and then without the MAC.
            ring.AddAll(Ring(ids).Concat(GetAllCredentialsForIp(asset.IpAddress, asset.Mac))
                .Concat(string.IsNullOrEmpty(oldIpAddress) || oldIpAddress == asset.IpAddress ? new KeyRing() : GetAllCredentialsForIp(oldIpAddress, null))
                .Where(c => ring.All(r => r.Id != c.Id)).GroupBy(c => c.Id).Select(g => g.First()));
            return ring;
        }

        public void SetCorrectCredentialForIpMacAddress(string address, CredentialFamily family, int credentialId) =>
            SetUnique("tsysUniqueIpCredentials", "IpAddress", address, family, credentialId);

        public void SetCorrectCredentialForAssetUnique(string assetUnique, CredentialFamily family, int credentialId) =>
            SetUnique("tsysUniqueWindowsCredentials", "AssetUnique", assetUnique, family, credentialId);

        /// <summary>
        /// Moves the credential first among its domain's, so the next search tries it first.
        /// </summary>
        public void SetCorrectCredentialForDomain(string domain, CredentialFamily family, int credentialId) =>
            DB.Instance.ExecuteNonQuery("UPDATE tsysDomainCredentials SET Priority = (SELECT MIN(Priority) FROM tsysDomainCredentials WHERE Domain = @d) - 1 WHERE Domain = @d AND CredID = @c",
                DB.Instance.NewDBParameter("@d", domain), DB.Instance.NewDBParameter("@c", credentialId));

        /// <summary>
        /// Keeps one credential of the family as the one that worked for the target.
        /// </summary>
        private void SetUnique(string table, string keyColumn, string key, CredentialFamily family, int credentialId)
        {
            // A blank address or asset unique is ignored rather than stored.
            if (string.IsNullOrWhiteSpace(key))
            {
                return;
            }

            // Every credential of the same family, whatever its target, goes into the IN list, so
            // each key keeps one remembered credential per family.
            var sameFamily = config.TsysCredentials.GetData().Where(c => KeyRing.FamilyOf((CredentialType)c.Credtype) == family).Select(c => (object)c.Id).ToList();
            var parameters = new List<object> { DB.Instance.NewDBParameter("@k", key), DB.Instance.NewDBParameter("@c", credentialId) };
            // Each ID gets its own parameter: @f0, @f1 and so on. With no credential in the family
            // the list becomes "@c", avoiding an empty IN (), which SQL rejects. Only the table
            // and column names are interpolated, and both come from fixed literals in the two
            // callers.
            var list = string.Join(", ", sameFamily.Select((id, i) =>
            {
                parameters.Add(DB.Instance.NewDBParameter("@f" + i, id));
                return "@f" + i;
            }).DefaultIfEmpty("@c"));
            // The DELETE and INSERT go in one command. With three family IDs the text reads CredID
            // IN (@f0, @f1, @f2), and one row for the key remains.
            DB.Instance.ExecuteNonQuery($"DELETE FROM {table} WHERE {keyColumn} = @k AND CredID IN ({list}); INSERT INTO {table} ({keyColumn}, CredID) VALUES (@k, @c)", parameters.ToArray());
        }

        /// <summary>
        /// A blank key and a missing cache entry both give an empty sequence.
        /// </summary>
        private static IEnumerable<int> Unique(BL.DatabaseCache.RelationsCache<string, int> cache, string key) =>
            string.IsNullOrWhiteSpace(key) ? Enumerable.Empty<int>() : cache.GetData(key)?.Relations ?? Enumerable.Empty<int>();

        private KeyRing Ring(IEnumerable<int> ids)
        {
            var ring = new KeyRing();
            // Repeated IDs are dropped, and IDs missing from the cache are skipped.
            foreach (var row in ids.Distinct().Select(id => config.TsysCredentials.GetData(id)).Where(r => r != null))
            {
                // An SSH key marks the credential as key-based; without one it is treated as
                // password-based.
                ring.Add(new SystemCredential
                {
                    Id = row.Id, DisplayName = row.Credname, Type = (CredentialType)row.Credtype, Username = row.Username, Password = row.Password,
                    Password2 = row.Password2, SSHKey = row.SSHKey, SshSubType = row.SSHKey != null ? SshCredentialSubType.SshKey : SshCredentialSubType.Password
                });
            }

            return ring;
        }
    }

    public class LapsCredentialManager : ILapsCredentialManager
    {
        private readonly IDateTimeService dateTimeService;
        private readonly Utilities.Encryption.ICredentialEncryptionManager encryption;

        public LapsCredentialManager(IDateTimeService dateTimeService, Utilities.Encryption.ICredentialEncryptionManager encryption)
        {
            this.dateTimeService = dateTimeService;
            this.encryption = encryption;
        }

        /// <summary>
        /// The asset's LAPS password that has not expired, or null.
        /// </summary>
        public ICredential GetCredential(string assetUnique)
        {
            // Only unexpired rows, compared with the database clock. A null asset unique is looked
            // up as the empty string, and the first row found wins.
            var row = DB.Instance.ExecuteDataset("SELECT CredID, Username, Password, KeyHash FROM tblLapsCredentials WHERE AssetUnique = @u AND Expiration > @n",
                DB.Instance.NewDBParameter("@u", assetUnique ?? string.Empty), DB.Instance.NewDBParameter("@n", dateTimeService.GetDatabaseDateTime())).Rows.Cast<DataRow>().FirstOrDefault();
            if (row == null)
            {
                return null;
            }

            var password = new SecureString();
            // KeyHash reaches the decoder as null when the column is NULL or not an int.
            foreach (var c in encryption.CredentialEncryption.DecodePassword(row["Password"].ToString(), row["KeyHash"] as int?))
            {
                // The decoded characters are copied one by one into the SecureString.
                password.AppendChar(c);
            }

            // Always typed Windows, with the display name built from the asset unique.
            return new SystemCredential { Id = row["CredID"].FixDbNullInt(), DisplayName = "LAPS " + assetUnique, Type = CredentialType.Windows, Username = row["Username"] as string, Password = password };
        }

        /// <summary>
        /// Removes the LAPS passwords that expired more than the days ago.
        /// </summary>
        public void CleanupExpired(int days, IDbContext context) =>
            DB.Instance.ExecuteNonQuery(context.Connection, "DELETE FROM tblLapsCredentials WHERE Expiration < @d",
                DB.Instance.NewDBParameter("@d", dateTimeService.GetDatabaseDateTime().AddDays(-days)));
    }

    public class ScannedCredentialsManager : IScannedCredentialsManager
    {
        private readonly IDateTimeService dateTimeService;

        public ScannedCredentialsManager(IDateTimeService dateTimeService)
        {
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Replaces the asset's scanned credentials with those this scan used; an asset not saved yet has none.
        /// </summary>
        public void SaveScannedCredentials(IScanningAsset asset, IDbConnection connection)
        {
            // Assets with an ID of zero or less have no row to tie credentials to, so they are
            // skipped.
            if (asset.AssetIdNumeric <= 0)
            {
                return;
            }

            // Clears all of the asset's rows, the custom one included, so
            // SaveCustomScannedCredential must run after this to keep it.
            DB.Instance.ExecuteNonQuery(connection, "DELETE FROM tblScannedCredentials WHERE AssetID = @a", DB.Instance.NewDBParameter("@a", asset.AssetIdNumeric));
            // Each credential ID is written once, however often the scan used it.
            foreach (var credential in asset.CredentialsUsed.GroupBy(c => c.Id).Select(g => g.First()))
            {
                Insert(asset, credential.Id, credential.Username, credential.Type.ToString(), connection);
            }
        }

        public void SaveCustomScannedCredential(IScanningAsset asset, string username, IDbConnection connection)
        {
            // Replaces only the custom row, the one with no CredID; rows written by
            // SaveScannedCredentials stay.
            if (asset.AssetIdNumeric > 0)
            {
                DB.Instance.ExecuteNonQuery(connection, "DELETE FROM tblScannedCredentials WHERE AssetID = @a AND CredID IS NULL", DB.Instance.NewDBParameter("@a", asset.AssetIdNumeric));
                Insert(asset, null, username, "Custom", connection);
            }
        }

        /// <summary>
        /// A null username is stored as empty, and LastUsed takes the database time.
        /// </summary>
        private void Insert(IScanningAsset asset, int? credentialId, string username, string type, IDbConnection connection) =>
            DB.Instance.ExecuteNonQuery(connection, "INSERT INTO tblScannedCredentials (AssetID, CredID, Username, Type, LastUsed) VALUES (@a, @c, @u, @t, @d)",
                DB.Instance.NewDBParameter("@a", asset.AssetIdNumeric), DB.Instance.NewDBParameter("@c", credentialId), DB.Instance.NewDBParameter("@u", username ?? string.Empty),
                DB.Instance.NewDBParameter("@t", type), DB.Instance.NewDBParameter("@d", dateTimeService.GetDatabaseDateTime()));
    }
}
