namespace Ralvorix.GatherLogs.Enums
{
    /// <summary>
    /// The scans the gatherer can perform, one for each scan switch
    /// </summary>
    internal enum ScanItem
    {
        None,
        ServiceErrorLog,
        WebsiteErrorLog,
        SyncErrorLog,
        LicenseInformation,
        LargestTables,
        LocalDbLogs,
        TestToolsLog,
        InstallLogs,
        EventViewerLogs,
        ConfigurationInformation,
        LsAgentLogs,
    }
}
