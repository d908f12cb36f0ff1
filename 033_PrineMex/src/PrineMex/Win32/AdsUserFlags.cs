namespace PrineMex.Win32;

/// <summary>
/// Bits of a directory account's userAccountControl attribute.
/// </summary>
public enum ADS_UF_FLAG
{
    ADS_UF_ACCOUNTDISABLE = 0x2
}
