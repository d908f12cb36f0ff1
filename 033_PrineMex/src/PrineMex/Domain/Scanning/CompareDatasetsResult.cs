using System;

namespace PrineMex.Domain.Scanning;

/// <summary>
/// How many rows a section's new scan added, changed and removed.
/// </summary>
public class CompareDatasetsResult
{
    public int Added { get; set; }
    public int Updated { get; set; }
    public int Deleted { get; set; }
}
