using System;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Utilities;

/// <summary>
/// Which of the two forms a Linux scan is read and saved in: the current one (the Linux scanning
/// manager), or the deprecated one (LinuxScanningRepository).
/// </summary>
public static class LinuxDetector
{
    /// <summary>
    /// Whether the asset's scan is a Linux host's, saved by the Linux scanning manager; Unix and
    /// other hosts scanned over SSH keep the deprecated form.
    /// </summary>
    public static bool IsLinux(IScanningAsset asset) => asset.AssetType == AssetTypes.Linux;

    /// <summary>
    /// Whether the agent that sent the asset's scan sends the current form: an agent that reports
    /// its version (LsAgentVersion) does; a scan without one is in the deprecated form.
    /// </summary>
    public static bool IsCurrentScanFormat(ScanningAsset asset) => Version.TryParse(asset.LsAgentVersion?.Trim() ?? string.Empty, out _);
}
