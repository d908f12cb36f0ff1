using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PrineMex.Utilities.Collections.Chains;

namespace PrineMex.Utilities.MacAddresses;

/// <summary>
/// An asset's MAC addresses, each once, first the one the asset is known by. Each address added
/// passes the chain first (made uniform, blacklisted ones dropped); without a chain it is kept as given.
/// </summary>
public class MacAddressCollection : IEnumerable<string>
{
    private readonly IChain<string> chain;
    private readonly LinkedList<string> items = new LinkedList<string>();

    public MacAddressCollection(IChain<string> chain = null) => this.chain = chain;

    /// <summary>
    /// Puts the address first, moving it there when it is in the list already.
    /// </summary>
    public void AddFirst(string mac)
    {
        mac = Pass(mac);
        if (mac == null) return;
        items.Remove(mac);
        items.AddFirst(mac);
    }

    /// <summary>
    /// Puts the address last, unless it is in the list already.
    /// </summary>
    public void AddLast(string mac)
    {
        mac = Pass(mac);
        if (mac != null && !items.Contains(mac)) items.AddLast(mac);
    }

    public bool Remove(string mac) => items.Remove(Pass(mac) ?? mac);

    public string GetFirst() => items.First?.Value;

    private string Pass(string mac) => string.IsNullOrWhiteSpace(mac) ? null : chain == null ? mac : chain.Handle(mac);

    public IEnumerator<string> GetEnumerator() => items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// Writes a MAC address as six upper-case hex pairs joined by colons (00:15:5D:01:02:03), from
/// any separators or none; what is not twelve hex digits gives null.
/// </summary>
public class MacAddressConverter : IConverter<string>
{
    public string Convert(string item)
    {
        var hex = Regex.Replace(item ?? "", "[^0-9A-Fa-f]", "");
        if (hex.Length != 12 || Regex.Replace(item, "[0-9A-Fa-f:.\\-\\s]", "").Length > 0) return null;
        return string.Join(":", Enumerable.Range(0, 6).Select(i => hex.Substring(i * 2, 2))).ToUpperInvariant();
    }
}
