/*
 * Builds a lookup from six-character MAC prefixes to vendor names once, in the static constructor,
 * by parsing a text resource, and answers lookups from it. A parse error is logged and the entries
 * read so far are kept; the field is assigned either way, so TryGetValue always has a dictionary
 * to query.
 */
namespace PrineMex.Helper;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PrineMex.Logging;

/// <summary>
/// Contains the list of known binary Ouis (Organizationally Unique Identifier)(https://maclookup.app/downloads/csv-database)
/// </summary>
public static class MacVendors
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<string, string> _macVendors;

    static MacVendors()
    {
        var newMacVendors = new Dictionary<string, string>();

        try
        {
            var localFile = LicenseHashes.GetResourceManager().GetObject("MacVendors");

            if (localFile != null)
            {
                var data = localFile.ToString();
                // Drops a fixed-length leading block of the resource text before it is split into
                // lines.
                data = data.Substring(323, data.Length - 323);

                foreach (var line in data.Split('\n'))
                {
                    // Skips blank lines, lines starting with four tabs and lines whose third
                    // character is a dash.
                    if (string.IsNullOrWhiteSpace(line) || line.StartsWith("\t\t\t\t") || line.Substring(2, 1) == "-")
                    {
                        continue;
                    }

                    if (newMacVendors.ContainsKey(line.Substring(0, 6)))
                    {
                        var oldVendor = string.Empty;
                        // For a repeated prefix the longer or equal-length name wins, e.g. an
                        // existing "Acme" is replaced by "Acme Corp"; an existing blank name is
                        // kept.
                        if (newMacVendors.TryGetValue(line.Substring(0, 6), out oldVendor) && 
                            !string.IsNullOrWhiteSpace(oldVendor) && 
                            oldVendor.Length <= line.Split('\t').Last().Trim().Length)
                        {
                            newMacVendors.Remove(line.Substring(0, 6));
                            newMacVendors.Add(line.Substring(0, 6), line.Split('\t').Last().Trim());
                        }
                    }
                    else
                    {
                        newMacVendors.Add(line.Substring(0, 6), line.Split('\t').Last().Trim());
                    }
                }
            }

            Logger.Info(string.Format("{0} vendor mac's loaded", newMacVendors.Count));
        }
        catch (Exception ex)
        {
            Logger.Info(ex, "Error during load mac vendors");
        }

        _macVendors = newMacVendors;
    }
    
    /// <summary>
    /// The lookup uses the default case-sensitive comparer, so mac must match the first six
    /// characters of a resource line exactly.
    /// </summary>
    public static bool TryGetValue(string mac, out string vendor)
    {
        return _macVendors.TryGetValue(mac, out vendor);
    }
}
