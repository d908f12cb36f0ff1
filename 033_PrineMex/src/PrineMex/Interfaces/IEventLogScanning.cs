using System;
using System.Data;
using System.Management;
using PrineMex.Domain.Scanning;

namespace PrineMex.Interfaces
{
    /// <summary>
    /// Performs a scan that retrieves eventlogs from a windows asset.
    /// </summary>
    public interface IEventLogScanning
    {
        /// <summary>
        /// Sets all the required WMI stuff. Gets the computer ready for a schedule scan, and enqueues.
        /// </summary>
        void EventLogSchedule();

        /// <summary>
        /// Reports failure through the ref error string.
        /// </summary>
        void EnqueueEventLogAdsiPath(string adsiPath, string domainNetbiosname, ref string error);

        /// <summary>
        /// Conversion depends on the bias string passed in and on whether the target is Vista or
        /// later.
        /// </summary>
        DateTime EventLogToDateTime(string s, bool vistaOrLater, string bias);

        /// <summary>
        /// Get the eventlog information.
        /// </summary>
        void LsEventLog(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);

        /// <summary>
        /// Gets the bias for the asset
        /// </summary>
        /// <param name="myScanningAsset">Requested scanning asset</param>
        void GetBias(ScanningAsset myScanningAsset);

        /// <summary>
        /// Executes a query to get the event logs and stores them in the database. For Windows 2008 (nt6.0) and above.
        /// </summary>
        /// <param name="queryString">Query to be user to query the event logs</param>
        /// <param name="myScanningAsset">Asset to be scanned</param>
        /// <param name="section">section</param>
        /// <param name="sqlcon">database connection</param>
        void GetEventLog(string queryString, ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);

        /// <summary>
        /// Checks if logitem is in the lsalertevents listing, if true 
        /// an e-mail is mailed to all the specified e-mail addresses in lsalertevents table    
        /// </summary>
        /// <param name="myScanningAsset">Requested scanning asset</param>
        /// <param name="alertRow">Alert event info</param>
        void CheckAlertEvent(ScanningAsset myScanningAsset, EventLogScanning.EvAlert alertRow);

        /// <summary>
        /// Checks if comparissonstatement is true Operator: "=","<>","Like","Not like"
        /// </summary>
        /// <param name="theOperator">Operator value</param>
        /// <param name="compareValue">comparing value</param>
        /// <param name="compareTo">compare to value</param>
        /// <returns>True if operator matched</returns>
        bool CheckOperator(int theOperator, string compareValue, string compareTo);

        /// <summary>
        /// One overload takes a raw WMI event object and the other takes an event code and source,
        /// so both forms of input can be filtered.
        /// </summary>
        bool IgnoreEvent(ManagementObject objMgmt);

        bool IgnoreEvent(int eventCode, string sourceName);
    }
}
