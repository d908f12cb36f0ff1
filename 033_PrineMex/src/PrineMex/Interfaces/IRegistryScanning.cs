using System.Data;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities;

namespace PrineMex.Interfaces
{
    /// <summary>
    /// Registry scanning
    /// </summary>
    public interface IRegistryScanning
    {
        /// <summary>
        /// Check if autorun is enabled
        /// </summary>
        bool CheckAutorun(ScanningAsset myScanningAsset);

        /// <summary>
        /// IE and mapped-drive registry sections all share the asset, section and connection
        /// signature.
        /// </summary>
        void LSIEActiveX(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);
        void LSIEExtensions(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);
        void LSIEBars(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);
        void LSIEBHO(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);
        void LSMappeddrives(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);
        /// <summary>
        /// This lookup takes a typed RegHive, while the DWORD and QWORD lookups below take a raw
        /// uint hive.
        /// </summary>
        string GetRemoteVariable(ScanningAsset myScanningAsset, RegHive hivekey, string key, string value);

        /// <summary>
        /// Registry scan for DWORD.
        /// </summary>
        /// <param name="myScanningAsset">Scanningasset</param>
        /// <param name="hivekey">Hive key e.g. 2147483650</param>
        /// <param name="key">Key e.g. 'SYSTEM\CurrentControlSet\Control'</param>
        /// <param name="value">Value e.g. CurrentUser</param>
        /// <returns>null if no DWORD found</returns>
        string GetRemoteVariableDWORD(ScanningAsset myScanningAsset, uint hivekey, string key, string value);
        /// <summary>
        /// Hive as a raw uint; the documented example 2147483650 is 0x80000002 in hex.
        /// </summary>
        string GetRemoteVariableQWORD(ScanningAsset myScanningAsset, uint hivekey, string key, string value);
        /// <summary>
        /// Registry section scan writing through the caller's connection.
        /// </summary>
        void LSRegistry(ScanningAsset myScanningAsset, string section, IDbConnection sqlcon);
    }
}
