using System;

namespace PrineMex.Utilities;

/// <summary>
/// A recurring time: from a start, every interval (none: once), only on the days of the week
/// (bit 0 Sunday ... bit 6 Saturday) and of the month (bit 0 the 1st ... bit 30 the 31st) whose
/// bits are set, when any are. Times are ticks or DateTimes.
/// </summary>
public class Schedule
{
    private readonly long start;
    private readonly long interval;
    private readonly byte weekDays;
    private readonly uint monthDays;

    private Schedule(long start, long interval, byte weekDays, uint monthDays)
    {
        this.start = start;
        this.interval = interval;
        this.weekDays = weekDays;
        this.monthDays = monthDays;
    }

    public static Schedule CreateSchedule(long start, long interval, byte weekDays = 0, uint monthDays = 0) => new Schedule(start, interval, weekDays, monthDays);

    /// <summary>
    /// The first time after the last one; DateTime.MaxValue when a one-off schedule has run.
    /// </summary>
    public DateTime GetNextSchedule(DateTime lastRun) => new DateTime(GetNextSchedule(lastRun.Ticks));

    /// <summary>
    /// As <see cref="GetNextSchedule(DateTime)"/>, but of the times missed until now only the last is kept.
    /// </summary>
    public DateTime GetNextSchedule(DateTime lastRun, DateTime now)
    {
        var next = GetNextSchedule(lastRun.Ticks);
        for (var later = next; later <= now.Ticks && later != DateTime.MaxValue.Ticks; later = GetNextSchedule(later))
        {
            next = later;
        }

        return new DateTime(next);
    }

    public long GetNextSchedule(long last)
    {
        if (interval <= 0)
        {
            return last < start ? start : DateTime.MaxValue.Ticks;
        }

        // The first slot after the last time, then on to a day that is allowed (at most about a year of slots).
        var slot = last < start ? start : start + ((last - start) / interval + 1) * interval;
        for (var i = 0; i < 100000 && !Allowed(new DateTime(slot)); i++)
        {
            slot += interval;
        }

        return slot;
    }

    private bool Allowed(DateTime time) =>
        (weekDays == 0 || (weekDays & (1 << (int)time.DayOfWeek)) != 0) && (monthDays == 0 || (monthDays & (1u << (time.Day - 1))) != 0);
}
