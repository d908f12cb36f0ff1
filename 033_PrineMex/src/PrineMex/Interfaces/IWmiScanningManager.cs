using System;
using System.Data;
using PrineMex.BL;
using PrineMex.Domain.HyperV;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities;

namespace PrineMex.Interfaces;

/// <summary>
/// Windows Management Interface methods
/// </summary>
public interface IWmiScanningManager
{
    #region scannings base on Selection
    /// <summary>
    /// Gets the local OS plus SP version.
    /// </summary>
    /// <returns>The local OS  SP version</returns>
    string GetLocalOSandSPVersionAsString();

    /// <summary>
    /// Gets the local os version.
    /// </summary>
    /// <returns>The local os version. e.g. 2003, or XP</returns>
    string GetLocalOsVersion();

    /// <summary>
    /// Gets the windows version.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="connection">The MySql connection</param>
    /// <param name="deployment">Called for a deployment</param>
    void GetWindowsVersion(ScanningAsset myScanningAsset, IDbConnection connection, bool deployment = false);

    /// <summary>
    /// Updates the tsys os list.
    /// </summary>
    /// <param name="osCode">The os code.</param>
    /// <param name="sqlConnection">My SQL connection.</param>
    void UpdateTsysOsList(string osCode, IDbConnection sqlConnection, IScanningAsset asset = null);

    /// <summary>
    /// Gets the runnings processes on the computer.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSProcess(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the running DCOM applications on the computer.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">My SQL connection.</param>
    void LSDCOMApplication(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the memory information.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSMemory(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the memory array information.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">My SQL connection.</param>
    void LSMemoryArray(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the system enclosure.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">My SQL connection.</param>
    void LSSystemEnclosure(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the installed services on the computer.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSServices(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the system driver on the computer.
    /// </summary>
    /// <param name="myScanningAsset">The ms scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSCodec(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the installed monitor information.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSDesktopMonitor(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the desktop items.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSDesktop(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the baseboard from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSBaseboard(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets information about the battery of the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSBattery(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the CDROM drives attached to the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSCDrom(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets a list of all installed applications.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSCOMApplication(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the component categories.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSComponentcat(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the main computer receiving computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSCompsysprod(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the BIOS details.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSBios(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the boot configuration of the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSBootconfiguration(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the bus configuration of the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSBus(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gathers network information from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSNetwork(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gathers information from the networkadapters of the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSNetworkAdapter(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the system information from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSCompSystem(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the local groups from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSGroups(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the OS information from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSOperatingSystem(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the local users from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSUsers(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the proxy information from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSProxy(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the floppy drives attached to the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSFloppy(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the shares avaible on the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSShares(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the autoruns programs from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSAutorun(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the harddisk information from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSHarddisk(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the printers from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPrinters(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the video controller from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSVideoController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the USB controllers from the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSUSBController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the tape drives attached to the computer.
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSTapeDrive(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets wmi sound device value
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSSoundDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets serial port value
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset.</param>
    /// <param name="section">The section.</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSSerialPort(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets scsi controller values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSSCSIController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets quick fix enigneering values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSQuickFixEngineering(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets POTS modem values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPOTSModem(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets processor values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSProcessor(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets port connector values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPortConnector(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets port able batteries values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPortableBattery(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets pointing device values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPointingDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets PCMCIA controller values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPCMCIAController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets parallel port values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSParallelPort(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets page file values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSPageFile(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets OS recovery configurations
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSOSRecoveryConfiguration(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets on board device values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSOnBoardDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets Network client values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSNetworkClient(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets keyboard values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSKeyboard(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets infrared device values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSInfraredDevice(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets IDE controller values
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSIDEController(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets environment
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSEnvironment(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets display controller configuration
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSDisplaycontrconf(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets display configuration
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSDisplayconf(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets Disk partition data
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSDiskPartition(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gets users in group data (group containging users)
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSUsersInGroup(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Logical diskdrive data (volume serial numbers)
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="section">Section</param>
    /// <param name="sqlConnection">The MySql connection</param>
    void LSVolume(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Get owner and domain role
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    void UpdateAssetCustomFromCSP(IDbConnection sqlConnection, ScanningAsset myScanningAsset, DateTime dbDateTime);

    /// <summary>
    /// Updates asset custom with CS info
    /// </summary>
    /// <param name="sqlConnection">The MySql connection</param>
    /// <param name="model">Model for asset custom</param>
    /// <param name="manufacturer">Manufacturer for asset custom</param>
    /// <param name="assetId">Asset custom id, not in scanningasset because it is not approved yet.</param>
    void UpdateAssetCustomFromCS(IDbConnection sqlConnection, string model, string manufacturer, string assetId);

    /// <summary>
    /// Get the uptime
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="sqlConnection">Sql connection</param>
    void LSUptime(ScanningAsset myScanningAsset, IDbConnection sqlConnection);

    /// <summary>
    /// Gets ALL encryptable volume wmi values, since there is no query filter for this wmi value
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="sqlConnection">Sql connection</param>
    void GetWmiEncryptableVolume(ScanningAsset myScanningAsset, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the tpm wmi
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="sqlConnection">Sql connection</param>
    void GetWmiTpm(ScanningAsset myScanningAsset, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the antivirus wmi
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="sqlConnection">Sql connection</param>
    void GetWmiAntivirus(ScanningAsset myScanningAsset, IDbConnection sqlConnection);

    /// <summary>
    /// Gets the winsat wmi
    /// </summary>
    /// <param name="myScanningAsset">My scanning asset</param>
    /// <param name="sqlConnection">Sql connection</param>
    void GetWmiWinSat(ScanningAsset myScanningAsset, IDbConnection sqlConnection);

    /// <summary>
    /// Converts filetime to correct date
    /// </summary>
    /// <param name="date">The date that needs to be converted</param>
    string GetDateFromFileTime(string date);

    /// <summary>
    /// Removes beginning of hexadecimal serial
    /// </summary>
    string FixHexadecimalSerial(string serial);

    /// <summary>
    /// Reads system information through WMI and stores it for the asset.
    /// </summary>
    void GetWmiMsSystemInformation(ScanningAsset scanningAsset, IDbConnection sqlConnection);

    /// <summary>
    /// Windows feature section scan, with the same signature as the other LS methods.
    /// </summary>
    void LSFeature(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Gathers USB devices information of the computer
    /// </summary>
    void LSUSBDevices(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// SQL Server Scan
    /// </summary>
    void LSSQLServer(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    /// <summary>
    /// Windows cluster section scan.
    /// </summary>
    void LSWindowsCluster(ScanningAsset myScanningAsset, string section, IDbConnection sqlConnection);

    #endregion
}
