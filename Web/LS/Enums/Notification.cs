namespace LS.Enums.Notification
{
    /// <summary>
    /// The topics that the installation's notifications are grouped in.
    /// </summary>
    public enum Category
    {
        General,
        Installation,
        License,
        Performance,
        Scanning
    }

    /// <summary>
    /// How serious a notification is.
    /// </summary>
    public enum Criticality
    {
        Error,
        Warning,
        Information
    }
}
