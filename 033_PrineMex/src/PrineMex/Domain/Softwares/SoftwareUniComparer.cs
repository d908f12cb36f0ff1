using System;
using System.Collections.Generic;

namespace PrineMex.Domain.Softwares;

/// <summary>
/// Software titles are the same when their names (whatever the case) and systems are.
/// </summary>
public class SoftwareUniComparer : IEqualityComparer<SoftwareUni>
{
    public bool Equals(SoftwareUni x, SoftwareUni y) =>
        ReferenceEquals(x, y) || x != null && y != null && x.OSType == y.OSType && string.Equals(x.SoftwareName, y.SoftwareName, StringComparison.OrdinalIgnoreCase);

    public int GetHashCode(SoftwareUni obj) => (obj.SoftwareName ?? "").ToLowerInvariant().GetHashCode() ^ obj.OSType;
}
