namespace PrineMex.Domain.Linux.Enums;

/// <summary>
/// How a Linux package is known to the asset.
/// </summary>
public enum LinuxSoftwareType
{
    Installed
}
