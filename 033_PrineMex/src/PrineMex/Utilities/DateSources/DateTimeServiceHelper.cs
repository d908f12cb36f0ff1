using System;

namespace PrineMex.Utilities.DateSources;

/// <summary>
/// The service's <see cref="IDateTimeService"/> for static code; ServiceStart sets it on start.
/// </summary>
public static class DateTimeServiceHelper
{
    private static IDateTimeService instance = new DateTimeService();

    public static void SetInstance(IDateTimeService dateTimeService) => instance = dateTimeService;

    public static DateTime GetDatabaseDateTime() => instance.GetDatabaseDateTime();
}
