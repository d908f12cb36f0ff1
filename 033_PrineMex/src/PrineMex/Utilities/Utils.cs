using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace PrineMex.Utilities;

/// <summary>
/// Reads of database and WMI values where null and DBNull mean "not set".
/// </summary>
public static class Utils
{
    private static bool IsNull(object value) => value == null || value is DBNull;

    public static T FixDbNull<T>(this object value)
    {
        if (IsNull(value)) return default;
        if (value is T typed) return typed;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return (T)(type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
    }

    public static int FixDbNullInt(this object value, int defaultValue = 0) =>
        IsNull(value) ? defaultValue : value is string text ? (int.TryParse(text, out var n) ? n : defaultValue) : Convert.ToInt32(value);

    public static DateTime FixDbNullDateTime(object value) => IsNull(value) ? DateTime.MinValue : Convert.ToDateTime(value);

    public static DateTime? FixDbNullNullableDateTime(this object value) => IsNull(value) ? null : Convert.ToDateTime(value);

    /// <summary>
    /// A lock column: a field whose lock is set keeps the value a user entered.
    /// </summary>
    public static bool Locked(this object value) => !IsNull(value) && Convert.ToBoolean(value);

    /// <summary>
    /// A directory property holds one value or an array of them.
    /// </summary>
    public static IEnumerable<T> ObjectToEnumerable<T>(this object value) =>
        IsNull(value) ? Enumerable.Empty<T>() : value is IEnumerable items && !(value is string) ? items.Cast<T>() : new[] { (T)value };

    public static DateTime? ConvertStringToDateTime(string text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;

    /// <summary>
    /// "6.1.7601" gives <see cref="WinOsVersion.WinServer2008r2"/> (61): major times ten plus minor.
    /// </summary>
    public static WinOsVersion GetWindowsVersion(string version)
    {
        var parts = (version ?? "").Split('.');
        int.TryParse(parts[0], out var major);
        var minor = parts.Length > 1 && int.TryParse(parts[1], out var m) ? m : 0;
        return (WinOsVersion)(major * 10 + minor);
    }

    /// <summary>
    /// Runs the call and gives its result, or throws TimeoutException when it takes longer than the
    /// milliseconds given; the call is then left to finish on its own.
    /// </summary>
    public static T DoWithTimeout<T>(Func<T> call, int milliseconds)
    {
        var task = Task.Run(call);
        if (!task.Wait(milliseconds)) throw new TimeoutException();
        return task.Result;
    }
}
