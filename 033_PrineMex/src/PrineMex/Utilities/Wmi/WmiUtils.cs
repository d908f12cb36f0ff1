using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace PrineMex.Utilities.Wmi;

/// <summary>
/// WMI queries, scopes and the registry provider (StdRegProv) of a remote Windows machine.
/// </summary>
public static class WmiUtils
{
    /// <summary>
    /// The query timeout: the setting WmiQueryTimeoutMinutes, 15 minutes when absent.
    /// </summary>
    public static TimeSpan GetQueryTimeoutFromSettingsOrDefaultTo15Minutes() =>
        TimeSpan.FromMinutes(ConfigurationReader.GetDoubleSetting("WmiQueryTimeoutMinutes", 15));

    /// <summary>
    /// Another namespace on the machine of a connected scope, with the same credentials; packet
    /// privacy encrypts the traffic, which some namespaces demand. No caller asks for the WMI v2
    /// Linux agent, so that flag changes nothing.
    /// </summary>
    public static ManagementScope GetScope(string nameSpace, ManagementScope scope, ConnectionOptions options, bool packetPrivacy = false, bool queryOnWmiV2LinuxAgent = false)
    {
        var scopeOptions = (ConnectionOptions)options.Clone();
        if (packetPrivacy) scopeOptions.Authentication = AuthenticationLevel.PacketPrivacy;
        var result = new ManagementScope(@"\\" + scope.Path.Server + @"\" + nameSpace, scopeOptions);
        result.Connect();
        return result;
    }

    /// <summary>
    /// The query's objects, read once front to back; timeoutSeconds 0 means the default timeout.
    /// </summary>
    public static ManagementObjectCollection GetForwardOnlyObjectCollection(string query, ManagementScope scope, bool queryOnWmiV2LinuxAgent = false, double timeoutSeconds = 0)
    {
        var options = new EnumerationOptions
        {
            Rewindable = false,
            ReturnImmediately = true,
            Timeout = timeoutSeconds > 0 ? TimeSpan.FromSeconds(timeoutSeconds) : GetQueryTimeoutFromSettingsOrDefaultTo15Minutes()
        };
        using (var searcher = new ManagementObjectSearcher(scope, new ObjectQuery(query), options))
        {
            return searcher.Get();
        }
    }

    public static IEnumerable<Dictionary<string, object>> ManagementObjectToDictionary(ManagementObjectCollection objects) =>
        objects.Cast<ManagementBaseObject>().Select(o => o.Properties.Cast<PropertyData>().ToDictionary(p => p.Name, p => p.Value)).ToList();

    /// <summary>
    /// A WMI date (yyyymmddHHMMSS.mmmmmmsUUU).
    /// </summary>
    public static DateTime WmiDateToDate(string wmiDate) => ManagementDateTimeConverter.ToDateTime(wmiDate);

    // Win32_GroupUser gives its members as paths: \\PC\root\cimv2:Win32_UserAccount.Domain="PC",Name="Admin"
    public static string GetGroupName(string groupComponent) => PathValue(groupComponent, "Name");

    public static string GetUsername(string partComponent) => PathValue(partComponent, "Name");

    public static string GetDomainName(string partComponent) => PathValue(partComponent, "Domain");

    /// <summary>
    /// The member's class, such as Win32_UserAccount or Win32_Group.
    /// </summary>
    public static string GetAccountType(string partComponent) => Regex.Match(partComponent ?? "", @":(\w+)\.").Groups[1].Value;

    private static string PathValue(string path, string key) => Regex.Match(path ?? "", key + "=\"([^\"]*)\"").Groups[1].Value;

    public static string[] GetRegistryKeysWithWmi(string key, ManagementScope scope, ConnectionOptions options) =>
        Registry(scope, options, "EnumKey", key)?["sNames"] as string[] ?? new string[0];

    /// <summary>
    /// A value under HKEY_LOCAL_MACHINE, read with the method its type needs; null when absent.
    /// Errors are thrown on only when bubbleException is set.
    /// </summary>
    public static object GetRegistryValueWithWmi(string key, string valueName, ManagementScope scope, ConnectionOptions options, bool bubbleException = true)
    {
        try
        {
            var values = Registry(scope, options, "EnumValues", key);
            var names = values?["sNames"] as string[] ?? new string[0];
            var index = Array.FindIndex(names, n => string.Equals(n, valueName, StringComparison.OrdinalIgnoreCase));
            if (index < 0) return null;
            // The value types: 1 REG_SZ, 2 REG_EXPAND_SZ, 3 REG_BINARY, 4 REG_DWORD, 7 REG_MULTI_SZ, 11 REG_QWORD.
            var (method, result) = ((int[])values["Types"])[index] switch
            {
                2 => ("GetExpandedStringValue", "sValue"),
                3 => ("GetBinaryValue", "uValue"),
                4 => ("GetDWORDValue", "uValue"),
                7 => ("GetMultiStringValue", "sValue"),
                11 => ("GetQWORDValue", "uValue"),
                _ => ("GetStringValue", "sValue")
            };
            return Registry(scope, options, method, key, valueName)?[result];
        }
        catch (Exception) when (!bubbleException)
        {
            return null;
        }
    }

    private static ManagementBaseObject Registry(ManagementScope scope, ConnectionOptions options, string method, string key, string valueName = null)
    {
        using (var registry = new ManagementClass(GetScope(@"root\default", scope, options), new ManagementPath("StdRegProv"), null))
        {
            var input = registry.GetMethodParameters(method);
            input["hDefKey"] = (uint)RegHive.HKEY_LOCAL_MACHINE;
            input["sSubKeyName"] = key;
            if (valueName != null) input["sValueName"] = valueName;
            var output = registry.InvokeMethod(method, input, null);
            return Convert.ToUInt32(output?["ReturnValue"]) == 0 ? output : null;
        }
    }

    /// <summary>
    /// Releases the scope's connection to the remote machine now rather than at garbage collection;
    /// ManagementScope holds it in a private field and has no method for this.
    /// </summary>
    public static void CloseScopeConnection(ManagementScope scope)
    {
        var field = typeof(ManagementScope).GetField("wbemServices", BindingFlags.Instance | BindingFlags.NonPublic);
        if (scope != null && field?.GetValue(scope) is object services && Marshal.IsComObject(services))
        {
            Marshal.ReleaseComObject(services);
            field.SetValue(scope, null);
        }
    }
}
