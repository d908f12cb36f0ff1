using System;

namespace PrineMex.Utilities;

/// <summary>
/// The clocks the service works with: the database server's (what it stores), this machine's and UTC.
/// </summary>
public interface IDateTimeService
{
    DateTime GetDatabaseDateTime();

    DateTime GetServiceDateTime();

    DateTime GetUtcDateTime();

    DateTime DatabaseToUtcDateTime(DateTime databaseDateTime);

    TimeSpan GetCurrentServiceAndUtcTimeDifference();

    TimeSpan GetDatabaseAndUtcTimeDifference();

    /// <summary>
    /// Measures the database clock again.
    /// </summary>
    void Reset();
}
