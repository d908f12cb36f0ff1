namespace PrineMex.BL.Echo.Enums;

/// <summary>
/// The system an agent runs on, as its requests name it.
/// </summary>
public enum OperatingSystemFamily
{
    Windows, Linux, Mac
}
