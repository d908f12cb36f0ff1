using System;
using System.Linq;
using System.Security;

namespace PrineMex.Utilities.Strings;

/// <summary>
/// Basic-style string helpers that take null as empty. Positions are 0-based; <see cref="InStr"/>
/// gives -1 when the text is not found.
/// </summary>
public static class MyStrings
{
    /// <summary>
    /// length is clamped to 0..text.Length, so "abc".Left(5) is "abc" and "abc".Left(-1) is "".
    /// </summary>
    public static string Left(this string text, int length) => text == null ? "" : text.Substring(0, Math.Min(Math.Max(length, 0), text.Length));

    /// <summary>
    /// The same clamp applies, counted from the end: "abcdef".Right(2) is "ef".
    /// </summary>
    public static string Right(this string text, int length) => text == null ? "" : text.Substring(text.Length - Math.Min(Math.Max(length, 0), text.Length));

    public static string Mid(string text, int start, int length = int.MaxValue)
    {
        text ??= "";
        // A start past the end gives "" rather than throwing. Mid("abc", 5) is "", and
        // Mid("abcdef", 2, 3) is "cde".
        start = Math.Min(Math.Max(start, 0), text.Length);
        return text.Substring(start, Math.Min(Math.Max(length, 0), text.Length - start));
    }

    public static string LCase(this string text) => (text ?? "").ToLower();

    public static string Trim(object value) => value == null || value is DBNull ? "" : value.ToString().Trim();

    public static int Len(string text) => text?.Length ?? 0;

    /// <summary>
    /// The match is ordinal and case-sensitive. A null or empty value is found at 0.
    /// </summary>
    public static int InStr(this string text, string value) => (text ?? "").IndexOf(value ?? "", StringComparison.Ordinal);

    /// <summary>
    /// A null value becomes "" and is not numeric. Parsing follows the current culture, so "1,5"
    /// may or may not count depending on the machine.
    /// </summary>
    public static bool IsNumeric(object value) => double.TryParse(Convert.ToString(value), out _);

    public static string Replace(string text, string oldValue, string newValue) =>
        string.IsNullOrEmpty(text) || string.IsNullOrEmpty(oldValue) ? text ?? "" : text.Replace(oldValue, newValue ?? "");

    public static string ReplaceFirst(string text, string oldValue, string newValue, StringComparison comparison)
    {
        // Only the first match is replaced. An empty oldValue, or a null text, leaves the text as
        // it is (null becomes "").
        var index = string.IsNullOrEmpty(oldValue) ? -1 : (text ?? "").IndexOf(oldValue, comparison);
        return index < 0 ? text ?? "" : text.Substring(0, index) + newValue + text.Substring(index + oldValue.Length);
    }

    /// <summary>
    /// Compares dotted versions part by part as numbers (a missing or non-numeric part counts as 0):
    /// 1 when the first is newer, -1 when it is older, else 0.
    /// </summary>
    public static int CompareVersions(string first, string second)
    {
        // Each part is compared as a number. "1.10" against "1.9" compares 10 with 9 and gives 1,
        // and "1.0" equals "1".
        long[] Parts(string v) => (v ?? "").Split('.').Select(p => long.TryParse(p.Trim(), out var n) ? n : 0).ToArray();
        var a = Parts(first);
        var b = Parts(second);
        for (var i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            var c = (i < a.Length ? a[i] : 0).CompareTo(i < b.Length ? b[i] : 0);
            if (c != 0) return c;
        }

        return 0;
    }

    public static SecureString StringToSecureString(this string text)
    {
        var secure = new SecureString();
        foreach (var c in text ?? "") secure.AppendChar(c);
        // The string is read-only once built, so a receiver cannot append to it.
        secure.MakeReadOnly();
        return secure;
    }
}
