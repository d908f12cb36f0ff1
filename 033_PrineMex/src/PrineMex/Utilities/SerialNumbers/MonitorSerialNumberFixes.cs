using System.Globalization;

namespace PrineMex.Utilities.SerialNumbers;

/// <summary>
/// The serial number of a monitor from its EDID.
/// </summary>
public static class MonitorSerialNumberFixes
{
    /// <summary>
    /// The text serial of the EDID's descriptor; without one, the EDID's numeric serial (hex of bytes 15..12) in
    /// decimal, unless that is 0 or unset (all ones). The manufacturer's id and the model are given for rules of a
    /// manufacturer, of which none is known here.
    /// </summary>
    public static string FixSerial(string serial, string serialHex, string manufacturerId, string model)
    {
        if (!string.IsNullOrWhiteSpace(serial)) return serial;
        return uint.TryParse(serialHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var number) && number != 0 && number != uint.MaxValue
            ? number.ToString(CultureInfo.InvariantCulture)
            : serial;
    }
}
