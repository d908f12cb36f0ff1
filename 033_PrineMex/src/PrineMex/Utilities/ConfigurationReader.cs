using System;
using System.Configuration;
using System.Globalization;

namespace PrineMex.Utilities;

/// <summary>
/// Numbers from the appSettings of PrineMex.exe.config, with the default when absent or unreadable;
/// an int below the minimum given is raised to it.
/// </summary>
public static class ConfigurationReader
{
    public static int GetIntSetting(string name, int defaultValue, int minimum = int.MinValue) =>
        Math.Max(minimum, int.TryParse(ConfigurationManager.AppSettings[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue);

    public static double GetDoubleSetting(string name, double defaultValue) =>
        double.TryParse(ConfigurationManager.AppSettings[name], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
}
