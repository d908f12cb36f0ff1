namespace LS.Enums
{
    /// <summary>
    /// What a notice of a helpdesk calendar event tells its user (htblScheduleInfo.InfoType): the event
    /// was changed, is due (a reminder), was removed, or names a user who is no longer there.
    /// </summary>
    public enum EventInfoType
    {
        EventChanged = 0,
        Reminder = 1,
        EventRemoved = 2,
        EventWithMissingUser = 3,
    }
}
