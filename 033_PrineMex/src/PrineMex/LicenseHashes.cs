using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using PrineMex.Utilities.Hashing;

namespace PrineMex;

/// <summary>
/// The lists of hashes the licence checks compare with, and the service's resources. The lists
/// of licences known to this build (orders, volume licences, web-shop orders) are empty: no
/// licence is known beyond its key, and no key is verified.
/// </summary>
public static class LicenseHashes
{
    private static readonly ResourceManager Resources = new EmbeddedResourceManager(typeof(LicenseHashes).Assembly, "PrineMex.Resources.");

    public static IReadOnlyCollection<string> GetKnownHashes() => new string[0];

    public static IReadOnlyCollection<string> VolumeLicenses() => new string[0];

    public static IReadOnlyCollection<string> WebshopOrders() => new string[0];

    /// <summary>
    /// The hash of this machine's name, which a licence is bound to.
    /// </summary>
    public static string GetMachineHash() => Hash.Of(Environment.MachineName);

    /// <summary>
    /// The resources embedded in the service (the schema scripts tables, views, procedures and
    /// populatedata, the upgrade scripts, MacVendors and VendorOid), each a text.
    /// </summary>
    public static ResourceManager GetResourceManager() => Resources;

    /// <summary>
    /// Serves the files embedded as "PrefixName" (the project gives them that logical name) as the
    /// text resources "Name"; a name with no file gives null.
    /// </summary>
    private sealed class EmbeddedResourceManager : ResourceManager
    {
        private readonly Assembly assembly;
        private readonly string prefix;

        public EmbeddedResourceManager(Assembly assembly, string prefix)
        {
            this.assembly = assembly;
            this.prefix = prefix;
        }

        public override object GetObject(string name) => GetString(name, null);

        public override object GetObject(string name, CultureInfo culture) => GetString(name, culture);

        public override string GetString(string name) => GetString(name, null);

        public override string GetString(string name, CultureInfo culture)
        {
            using (Stream stream = assembly.GetManifestResourceStream(prefix + name))
            {
                return stream == null ? null : new StreamReader(stream).ReadToEnd();
            }
        }

        public override ResourceSet GetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            var all = new Hashtable();
            foreach (string name in assembly.GetManifestResourceNames().Where(n => n.StartsWith(prefix)))
            {
                all[name.Substring(prefix.Length)] = GetString(name.Substring(prefix.Length), culture);
            }

            return new ResourceSet(new Reader(all));
        }

        private sealed class Reader : IResourceReader
        {
            private readonly Hashtable entries;

            public Reader(Hashtable entries) => this.entries = entries;

            public IDictionaryEnumerator GetEnumerator() => entries.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public void Close()
            {
            }

            public void Dispose()
            {
            }
        }
    }
}
