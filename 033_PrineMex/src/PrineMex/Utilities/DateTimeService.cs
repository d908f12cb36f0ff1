using System;
using PrineMex.DL.Infrastructure;

namespace PrineMex.Utilities;

/// <summary>
/// Database time is this machine's time shifted by the offset to the database server's clock
/// (<see cref="DB.Instance"/>), measured on <see cref="Reset"/>; until then this machine's clock.
/// </summary>
public class DateTimeService : IDateTimeService
{
    private TimeSpan databaseOffset;
    private TimeSpan? databaseUtcDifference;

    public DateTime GetDatabaseDateTime() => DateTime.Now + databaseOffset;

    public DateTime GetServiceDateTime() => DateTime.Now;

    public DateTime GetUtcDateTime() => DateTime.UtcNow;

    public DateTime DatabaseToUtcDateTime(DateTime databaseDateTime) => databaseDateTime - GetDatabaseAndUtcTimeDifference();

    public TimeSpan GetCurrentServiceAndUtcTimeDifference() => Round(DateTime.Now - DateTime.UtcNow);

    public TimeSpan GetDatabaseAndUtcTimeDifference() => databaseUtcDifference ?? GetCurrentServiceAndUtcTimeDifference();

    public void Reset()
    {
        var row = DB.Instance.ExecuteDataset("SELECT GETDATE(), GETUTCDATE()").Rows[0];
        var now = Convert.ToDateTime(row[0]);
        databaseOffset = now - DateTime.Now;
        databaseUtcDifference = Round(now - Convert.ToDateTime(row[1]));
    }

    /// <summary>
    /// Clock differences count in whole quarters of an hour, the steps time zones take.
    /// </summary>
    private static TimeSpan Round(TimeSpan difference) => TimeSpan.FromMinutes(Math.Round(difference.TotalMinutes / 15) * 15);
}
