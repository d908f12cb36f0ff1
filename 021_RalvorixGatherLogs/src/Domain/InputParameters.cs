/*
 * Defines the command-line switches the tool accepts. Each is an InputParameter with a name, a
 * switch key, help text and, for scan switches, the ScanItem it triggers. Every property is
 * expression-bodied, so each read builds a new object with IsSetToScan at its default of true.
 * Setting a flag on one instance therefore never changes what the next read returns.
 * GetAllInputParameters gathers all fourteen switches into one list in a fixed order.
 */
using Ralvorix.GatherLogs.Enums;
using System.Collections.Generic;

namespace Ralvorix.GatherLogs.Domain
{
    internal static class InputParameters
    {
        #region Script Input parameters

        /// <summary>
        /// Help, Destination and ConfigFile set no ScanItem, so they carry the enum's default value
        /// instead of a scan type.
        /// </summary>
        internal static InputParameter Help => new InputParameter
        {
            Name = "Help",
            InputKey = "-h",
            Description = "This will show the help screen (in case of input errors)",
        };

        /// <summary>
        /// The help text names a default destination folder, but no default value is set on this
        /// object.
        /// </summary>
        internal static InputParameter Destination => new InputParameter
        {
            Name = "LsLogFileLocation",
            InputKey = "-d",
            Description = "The destination folder were the logfile should be saved into (by default the C:\\temp folder is used)",
        };

        internal static InputParameter ConfigFile => new InputParameter
        {
            Name = "ConfigFileLocation",
            InputKey = "-c",
            Description = "Optional: Use a config file, format: (-c:'path') ",
        };

        /// <summary>
        /// Each scan switch maps to exactly one ScanItem, and Gatherer.PerformScans dispatches on
        /// that value.
        /// </summary>
        internal static InputParameter Service => new InputParameter
        {
            Name = "ServiceLog",
            InputKey = "-s",
            Description = "Fetch service log files",
            ScanItem = ScanItem.ServiceErrorLog,
        };

        internal static InputParameter Website => new InputParameter
        {
            Name = "WebsiteLog",
            InputKey = "-w",
            Description = "Fetch website log files",
            ScanItem = ScanItem.WebsiteErrorLog,
        };

        /// <summary>
        /// Some keys share a prefix: -log begins with -l (License), and -tt begins with -t
        /// (Tables).
        /// </summary>
        internal static InputParameter SyncLog => new InputParameter
        {
            Name = "SyncLog",
            InputKey = "-log",
            Description = "Fetch syncError logs",
            ScanItem = ScanItem.SyncErrorLog,
        };

        internal static InputParameter License => new InputParameter
        {
            Name = "License",
            InputKey = "-l",
            Description = "Get the license retrieved from the Ralvorix DB and all the limitations of this license",
            ScanItem = ScanItem.LicenseInformation,
        };

        internal static InputParameter Tables => new InputParameter
        {
            Name = "Tables",
            InputKey = "-t",
            Description = "Retrieves the top 10 largest tables",
            ScanItem = ScanItem.LargestTables,
        };

        internal static InputParameter LocalDb => new InputParameter
        {
            Name = "LocalDb",
            InputKey = "-ldb",
            Description = "Fetching the available LocalDB server logs",
            ScanItem = ScanItem.LocalDbLogs,
        };

        internal static InputParameter TestTools => new InputParameter
        {
            Name = "TestTools",
            InputKey = "-tt",
            Description = "Fetching the available test tools logs",
            ScanItem = ScanItem.TestToolsLog,
        };

        internal static InputParameter Install => new InputParameter
        {
            Name = "Install",
            InputKey = "-i",
            Description = "Fetching Installation logs",
            ScanItem = ScanItem.InstallLogs,
        };

        internal static InputParameter EventViewer => new InputParameter
        {
            Name = "EventViewers",
            InputKey = "-ev",
            Description = "Fetch the EventViewer logs",
            ScanItem = ScanItem.EventViewerLogs,
        };

        internal static InputParameter Configuration => new InputParameter
        {
            Name = "Configuration",
            InputKey = "-cf",
            Description = "Configuration values from Database",
            ScanItem = ScanItem.ConfigurationInformation,
        };

        internal static InputParameter LsAgent => new InputParameter
        {
            Name = "LsAgent",
            InputKey = "-a",
            Description = "Fetching the Ralvorix Agent (local) logs",
            ScanItem = ScanItem.LsAgentLogs,
        };

        #endregion

        /// <summary>
        /// Builds a fresh list of new instances on each call, so callers may flip IsSetToScan on
        /// its entries without affecting any other list.
        /// </summary>
        internal static List<InputParameter> GetAllInputParameters()
        {
            return new List<InputParameter>
            {
                Help,
                Destination,
                ConfigFile,
                Service,
                Website,
                SyncLog,
                License,
                Tables,
                LocalDb,
                TestTools,
                Install,
                EventViewer,
                Configuration,
                LsAgent,
            };
        }
    }
}
