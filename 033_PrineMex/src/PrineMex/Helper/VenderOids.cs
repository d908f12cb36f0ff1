/*
 * Parses a text resource of enterprise numbers once, in the static constructor, into a map from
 * number to organization name, and answers lookups from it. A line that parses as an integer
 * starts an entry, and each later line indented by exactly two spaces sets the name of the last
 * number added. Errors are logged and the entries read so far are kept.
 */
namespace PrineMex.Helper;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PrineMex.Logging;

/// <summary>
/// Contains the list of known vendor OIDs (enterprise numbers)
/// </summary>
public static class VenderOids
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly Dictionary<int, string> _venderOids;

    static VenderOids()
    {
        var venderOids = new Dictionary<int, string>();

        try
        {
            var localFile = LicenseHashes.GetResourceManager().GetObject("VendorOid");

            if (localFile != null)
            {
                var data = localFile.ToString();

                var firstRow = true;

                var last = 0;

                // Skips a fixed count of leading lines of the resource.
                foreach (var line in data.Split('\n').Skip(15))
                {
                    if (firstRow)
                    {
                        // A non-numeric first line is only logged; parsing goes on and the field
                        // is set again at the end of the constructor.
                        if (!int.TryParse(line, out var j))
                        {
                            Logger.DBG("First vendor oid was not a decimal");
                            _venderOids = venderOids;
                        }

                        firstRow = false;
                    }

                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }

                    if (line.Length > 0 && line[0] != ' ' && int.TryParse(line, out int i))
                    {
                        // A repeated number is not re-added and does not become the current one,
                        // so name lines after it go to the previous number; a name line before any
                        // number goes to key 0.
                        if (!venderOids.ContainsKey(i))
                        {
                            venderOids.Add(i, string.Empty);
                            last = i;
                        }
                    }
                    else if (line.Length>3 && line[0] == ' ' && line[1] == ' ' && line[2] != ' ')
                    {
                        // One known entry's full text is shortened to the plain company name.
                        if (line.Trim() == "IBM (https://w3.ibm.com/standards)")
                        {
                            venderOids[last] = "IBM";
                        }
                        else
                        {
                            // Trim also drops a trailing carriage return from CRLF text.
                            venderOids[last] = line.Trim();
                        }
                    }
                }
            }

            Logger.Info(string.Format("{0} vendor oid's loaded", venderOids.Count));
        }
        catch (Exception ex)
        {
            Logger.Info(ex, "Error during load vendor oids");
        }

        _venderOids = venderOids;
    }

    public static bool TryGetValue(int vendorCode, out string vendor)
    {
        return _venderOids.TryGetValue(vendorCode, out vendor);
    }
}
