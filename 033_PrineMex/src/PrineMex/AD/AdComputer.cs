using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using PrineMex.Domain.ActiveDirectory;
using PrineMex.Logging;

namespace PrineMex.AD
{
    /// <summary>
    /// A computer object (tblADComputers), linked to the asset it was read for, with the BitLocker
    /// recovery keys stored below it.
    /// </summary>
    public class AdComputer : ADObject
    {
        public AdComputer(DirectoryEntry directoryEntry, string domain, string assetId)
            : base(directoryEntry, domain)
        {
            // Empty when the entry has no managedBy.
            Manager = directoryEntry.Properties.Contains("managedBy") ? directoryEntry.Properties["managedBy"].Value.ToString() : string.Empty;
            // Only a numeric asset id is stored. Otherwise assetid is never set.
            if (int.TryParse(assetId, out var id)) _adValues["assetid"] = id;
            // A failure while reading the children is logged. The keys read so far are kept, and
            // the computer is still built.
            try
            {
                foreach (DirectoryEntry child in directoryEntry.Children)
                {
                    // Only BitLocker recovery entries among the children are read.
                    if (!child.SchemaClassName.Equals("msFVE-RecoveryInformation", StringComparison.OrdinalIgnoreCase)) continue;
                    _bitLockerRecoveryKeys.Add(new BitLockerRecoveryKey
                    {
                        RecoveryPassword = child.Properties["msFVE-RecoveryPassword"].Value?.ToString(),
                        RecoveryGuid = Guid(child, "msFVE-RecoveryGuid"),
                        VolumeGuid = Guid(child, "msFVE-VolumeGuid"),
                        Created = child.Properties["whenCreated"].Value as DateTime?
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.LogSection(LogSection.ScanADsiObject, ex, "Could not read the BitLocker recovery keys of " + DistinguishedName);
            }
        }

        private static readonly List<AdField> _subtypeDict = new List<AdField> { new AdField("assetid", "AssetID") };

        /// <summary>
        /// Only a 16-byte value is read as a GUID. Anything else gives null.
        /// </summary>
        private static string Guid(DirectoryEntry entry, string property) =>
            entry.Properties[property].Value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes).ToString() : null;

        protected override HashSet<string> PropertiesToLoad =>
            new HashSet<string> { "domain", "enabled", "distinguishedName", "sAMAccountName", "OU", "name", "description", "dNSHostName", "operatingSystem" };

        public override string SubtypeTableName => "tblADComputers";

        protected override List<AdField> SubtypeDict => _subtypeDict;

        public override string ToString() => "ADComputer: " + SAMAccountName;
    }
}
