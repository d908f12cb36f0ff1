using System;

namespace PrineMex.Utilities;

public static class DateTimeExtensions
{
    /// <summary>
    /// A clock difference as "+01:00" or "-05:30".
    /// </summary>
    public static string AddSignToInputValue(this TimeSpan difference) => (difference < TimeSpan.Zero ? "-" : "+") + difference.ToString(@"hh\:mm");
}
