namespace LS.Enums
{
    /// <summary>
    /// The kinds of date format a user has.
    /// </summary>
    public enum DateTimeFormats
    {
        LongDateFormat,
        LongDateTimeFormat,
        DateShort,
        DateTimeShort
    }
}
