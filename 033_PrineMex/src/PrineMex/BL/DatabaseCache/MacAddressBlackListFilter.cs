using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PrineMex.Logging;
using PrineMex.Utilities.Filters;

namespace PrineMex.BL.DatabaseCache;

/// <summary>
/// Tells the MAC addresses that name no single device (tsysMacBlacklist) from those that do.
/// </summary>
public interface IMacAddressBlackListFilter : IFilter<string>
{
    /// <summary>
    /// True when every address is blacklisted, so none of them can name the device.
    /// </summary>
    bool IsMatch(IEnumerable<string> macAddresses);

    /// <summary>
    /// The address, or empty when it is blacklisted.
    /// </summary>
    string Filter(string macAddress);
}

/// <summary>
/// The blacklist's patterns compiled once: a row is a regular expression (a plain address matches
/// itself) that must match the whole address, in any case. A row that is no valid pattern is
/// logged and left out.
/// </summary>
public class MacAddressBlackListFilter : IMacAddressBlackListFilter
{
    private readonly List<Regex> patterns = new List<Regex>();

    public MacAddressBlackListFilter(FileLogger logger, TsysMacBlacklistCache blacklist)
    {
        foreach (string mac in blacklist.GetData().Select(r => r.Mac?.Trim()).Where(m => !string.IsNullOrEmpty(m)))
        {
            try
            {
                patterns.Add(new Regex("^(?:" + mac + ")$", RegexOptions.IgnoreCase | RegexOptions.Compiled));
            }
            catch (ArgumentException ex)
            {
                logger.Log(LogLevel.Error, $"MAC blacklist entry '{mac}' is no valid pattern: {ex.Message}");
            }
        }
    }

    public bool IsMatch(string macAddress) => !string.IsNullOrWhiteSpace(macAddress) && patterns.Any(p => p.IsMatch(macAddress.Trim()));

    public bool IsMatch(IEnumerable<string> macAddresses) => macAddresses.All(IsMatch);

    public string Filter(string macAddress) => IsMatch(macAddress) ? string.Empty : macAddress;
}
