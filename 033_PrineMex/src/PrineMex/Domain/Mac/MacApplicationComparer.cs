using System;
using System.Collections.Generic;

namespace PrineMex.Domain.Mac;

/// <summary>
/// A Mac's applications are the same when their titles' names and their paths are (whatever the case); a new
/// version of one is the same application.
/// </summary>
public class MacApplicationComparer : IEqualityComparer<MacApplication>
{
    public bool Equals(MacApplication x, MacApplication y) =>
        ReferenceEquals(x, y) || x != null && y != null && string.Equals(Name(x), Name(y), StringComparison.OrdinalIgnoreCase)
        && string.Equals(x.Path ?? "", y.Path ?? "", StringComparison.OrdinalIgnoreCase);

    public int GetHashCode(MacApplication obj) => (Name(obj) + "\n" + obj.Path).ToLowerInvariant().GetHashCode();

    private static string Name(MacApplication app) => app.SoftwareUni?.SoftwareName ?? "";
}
