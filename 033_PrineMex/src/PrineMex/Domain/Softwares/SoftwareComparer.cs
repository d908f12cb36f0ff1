using System;
using System.Collections.Generic;

namespace PrineMex.Domain.Softwares;

/// <summary>
/// Software on an asset is the same when its title (name, whatever the case), version and user are.
/// </summary>
public class SoftwareComparer : IEqualityComparer<Software>
{
    public bool Equals(Software x, Software y) =>
        ReferenceEquals(x, y) || x != null && y != null && string.Equals(Name(x), Name(y), StringComparison.OrdinalIgnoreCase)
        && string.Equals(x.SoftwareVersion ?? "", y.SoftwareVersion ?? "", StringComparison.OrdinalIgnoreCase) && x.CurrentUser == y.CurrentUser;

    public int GetHashCode(Software obj) => Name(obj).ToLowerInvariant().GetHashCode() ^ (obj.SoftwareVersion ?? "").ToLowerInvariant().GetHashCode();

    private static string Name(Software software) => software.SoftwareUni?.SoftwareName ?? software.SoftwareUniId.ToString();
}
