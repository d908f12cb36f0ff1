-- The database's tables, created by the service's UpgradeManager on a new database (resource "tables").
-- Batches are cut at lines holding only GO; the script ends with a GO line.

-- Settings, one row each (the licence key is the row 'license')
CREATE TABLE tblConfiguration (
    Setting nvarchar(100) NOT NULL PRIMARY KEY,
    Value nvarchar(max) NULL
)
GO

-- Helpdesk and website users: the signed-in name is userdomain\username
CREATE TABLE htblusers (
    userid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    username nvarchar(150) NOT NULL,
    userdomain nvarchar(150) NOT NULL,
    name nvarchar(250) NULL,
    roleid int NULL,
    languageid int NOT NULL DEFAULT 1,
    dateformat nvarchar(50) NULL,
    timeformat nvarchar(50) NULL,
    inactive bit NOT NULL DEFAULT 0,
    address nvarchar(500), telephone nvarchar(50), mobile nvarchar(50), fax nvarchar(50), company nvarchar(500),
    department nvarchar(500), description nvarchar(500), email nvarchar(300), nameLock bit, descriptionLock bit,
    addressLock bit, telephoneLock bit, mobileLock bit, faxLock bit, companyLock bit, departmentLock bit, emailLock bit
)
GO

-- Roles, their permissions (LS.Enums.Permission's numbers) and their members (user or group names,
-- which override a user's own roleid)
CREATE TABLE tsysRoles (
    RoleID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(250) NOT NULL
)
GO

CREATE TABLE tsysRolePermissions (
    RoleID int NOT NULL,
    PermissionID int NOT NULL
)
GO

CREATE TABLE tsysRoleMembers (
    RoleID int NOT NULL,
    Member nvarchar(250) NOT NULL
)
GO

-- Translations of the site's English texts, per language (LS.Enums.Language's numbers)
CREATE TABLE htbltranslations (
    languageid int NOT NULL,
    english nvarchar(400) NOT NULL,
    translation nvarchar(max) NOT NULL
)
GO

-- Scanning servers
CREATE TABLE tsysASServers (
    Servername nvarchar(150) NOT NULL PRIMARY KEY,
    Version nvarchar(50) NULL,
    AutoUpdateType int, EncryptionKeyHash nvarchar(100), NumberOfDevicesToSetInterfaceAsUplink int, EnableProxy bit,
    EnableProxyAuth bit, ProxyName nvarchar(250), ProxyPort int, ProxyTimeout int, ProxyDomain nvarchar(150),
    ProxyLogin nvarchar(150), ProxyPassword nvarchar(max), ProxyPasswordKeyHash nvarchar(100),
    ProxyPasswordEncryptionKeyHash nvarchar(100), MAKEACTIVE bit, SADDUSER bit, SADDCOMP bit, ClearQueue bit,
    DoFallbackScanning bit, EnableAssetRecognition bit, MergeAzureAdDevice bit, renamedComputerDetection bit,
    RenamedComputerDetectionWithoutMac bit, enableWarrantyScanning bit, ScanLastLogon bit, EVwarning bit, EVinfo bit,
    EVsuccess bit, EVfailure bit, DELCOMP bit, DELCOMPDAYS int, DELHIST bit, DELHISTDAYS int, DELEVENTDAYS int,
    DELSYSLOGDAYS int, DELLOGONINFO int, DELUptimeDays int, DELDEPLOYMENTLOGDAYS int, DELSCCMCOMP bit,
    DelSccmDataDays int, DelAssetRadarComp bit, DelAssetRadarCompUnknownOnly bit, DelAssetRadarCompUnknownOnlyDays int,
    DelAssetRadarDays int, DelAssetRadarLogDays int, DelConfigurationLogDays int, DelHyperVLogsDays int,
    DelLapsDays int, DelLoginLogDays int, DelPerformanceCounterDays int, DelWindowsClusterLogsDays int, NACOMP bit,
    NACOMPDAYS int, NAADCOMP bit, NADICOMP bit, NonActiveAssetRadarComp bit, NonActiveAssetRadarCompDays int,
    NonActiveAssetRadarCompUnknownOnly bit, NonActiveAssetRadarCompUnknownOnlyDays int, REFRADCOMP bit, REFRADUSERS bit,
    RMADCOMP bit, RMADUSER bit, RMDICOMP bit, RMDIUSER bit, RemoveNotFoundAdGroups bit, RefreshAzureAdDeviceDetails bit,
    RefreshAzureAdUserDetails bit, RemoveDisabledAzureAdDevices bit, RemoveDisabledAzureAdUsers bit,
    RemoveNotFoundAzureAdDevices bit, RemoveNotFoundAzureAdGroups bit, RemoveNotFoundAzureAdUsers bit,
    SetDisabledAzureAdDevicesToNonActive bit, SetNotFoundAzureAdDevicesToNonActive bit, ScanHistoryDays int,
    UniTableCleanupDays int
)
GO

-- The link with a cloud site, when there is one
CREATE TABLE tsysCloudConfiguration (
    SiteName nvarchar(250) NOT NULL
)
GO

-- Assets; an excluded asset does not count against the licence
CREATE TABLE tblAssets (
    AssetID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AssetName nvarchar(200) NOT NULL,
    Exclude bit NOT NULL DEFAULT 0,
    AssetUnique nvarchar(300), Domain nvarchar(150), Username nvarchar(150), Userdomain nvarchar(150),
    FQDN nvarchar(300), IPAddress nvarchar(200), IPNumeric bigint, Mac nvarchar(100), ManualMAC bit, Assettype int,
    AssetTypeLock bit, Assetnamelock bit, Description nvarchar(300), Descriptionlock bit, OScode nvarchar(100),
    SP nvarchar(50), Version nvarchar(100), BuildNumber nvarchar(100), Memory decimal(18, 2), NrProcessors int,
    Processor nvarchar(300), LocationID int, Scanserver nvarchar(150), ServiceVersion nvarchar(100),
    siteID nvarchar(100), CloudStatusId int, CreatedBy int, HostTypeId int, ScannedBy int, Uptime bigint,
    UserUpn nvarchar(300), Firstseen datetime, Lastseen datetime, Lasttried datetime, LastTriggered datetime,
    LastIPScan datetime, LastActiveScan datetime, LastPerformanceScan datetime, LastAssetRadarScan datetime,
    LastLsAgent datetime, LastLsAgentDirect datetime, LastLsAgentThroughRelay datetime, LsAgentVersion nvarchar(100),
    LsAgentVersionDirect nvarchar(100), LsAgentVersionThroughRelay nvarchar(100), Lastchanged datetime
)
GO

-- ===== Scanning service: the tables its jobs read and write, beside the web console's above. Columns are
-- the ones the service's SQL names and the types its code reads them as. =====
-- Assets: the asset row, its custom fields, MAC addresses, relations, comments and groups
CREATE TABLE tblAssetCustom (
    CustID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, State int, Manufacturer nvarchar(200),
    ManufacturerLock bit, Model nvarchar(200), ModelLock bit, Serialnumber nvarchar(100), SerialnumberLock bit,
    SerialNumberScanned nvarchar(100), SystemSKU nvarchar(200), LockSystemSKU bit, Location nvarchar(300),
    Locationlock bit, Contact nvarchar(200), Contactlock bit, HTTPTitle nvarchar(500), SnmpOID nvarchar(150),
    HttpServer nvarchar(500), HttpsServer nvarchar(500), FTPheader nvarchar(500), SMTPheader nvarchar(500),
    DNSName nvarchar(500), SSHServer nvarchar(255), DmidecodeError bit, Printerstatus nvarchar(100),
    HardwareVersion nvarchar(50), SoftwareVersion nvarchar(50), FirmwareVersion nvarchar(50),
    DeviceVersion nvarchar(50), Printedpages int, PrintedColorPages int, PrintedMonoPages int, PurchaseDate datetime,
    PurchaseDateLock bit, Warrantydate datetime, WarrantydateLock bit, PreventCleanup bit, Lastchanged datetime
)
GO
CREATE TABLE tblAssetMacAddress (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Mac nvarchar(100), LastChanged datetime
)
GO
CREATE TABLE tblAssetComments (
    CommentID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Comment nvarchar(max), AddedBy nvarchar(150)
)
GO
CREATE TABLE tblAssetRelations (
    RelationID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ParentAssetID int, ChildAssetID int, Type int,
    Comments nvarchar(max)
)
GO
CREATE TABLE tblAssetUserRelations (
    RelationID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Type int
)
GO
CREATE TABLE tsysAssetRelationTypes (
    RelationTypeID int IDENTITY(1,1) NOT NULL PRIMARY KEY, CloudId uniqueidentifier
)
GO
CREATE TABLE tblAssetGroups (
    AssetGroupID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE tblAssetGroupLink (
    AssetGroupID int NOT NULL DEFAULT 0, AssetID int
)
GO
CREATE TABLE tsysAssetTypes (
    AssetType int NOT NULL PRIMARY KEY, AssetTypename nvarchar(100), AssetTypeIcon10 nvarchar(100),
    CloudId uniqueidentifier
)
GO
CREATE TABLE tblState (
    State int NOT NULL PRIMARY KEY, CloudId uniqueidentifier
)
GO
CREATE TABLE tsysAssetTypeExclude (
    AssetType int NOT NULL PRIMARY KEY, Servername nvarchar(150)
)
GO
CREATE TABLE tblDeviceFingerPrint (
    MacAddress nvarchar(100) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE tblDeviceRecognition (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Type int
)
GO
CREATE TABLE tblAssetRadarDevice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MacAddress nvarchar(100), Ipv4Address nvarchar(50),
    Ipv6Address nvarchar(100), DetectedDuringFreshInstall bit
)
GO
CREATE TABLE tblNotification (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ExpirationDate datetime
)
GO

-- Scan bookkeeping: errors, last scans, the scan queue and the scans in progress
CREATE TABLE tblErrors (
    ErrorID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, CFGname nvarchar(150), Errortext nvarchar(max)
)
GO
CREATE TABLE tblAssetErrors (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Errortype int, Errortext nvarchar(max),
    Section nvarchar(150), Added datetime
)
GO
CREATE TABLE tsysErrors (
    Errorid int IDENTITY(1,1) NOT NULL PRIMARY KEY, Errortype int, Errortext nvarchar(max), Servername nvarchar(150),
    Added datetime
)
GO
CREATE TABLE tsysLastscan (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, CFGcode int, lasttime datetime, Scantime float
)
GO
CREATE TABLE tsysScanQueue (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150), Type int, Scantarget nvarchar(300)
)
GO
CREATE TABLE tsysCurrentScans (
    ScanID int IDENTITY(1,1) NOT NULL PRIMARY KEY, target nvarchar(300), scanserver nvarchar(150), priority int,
    scantype int, IPAddress nvarchar(100)
)
GO
CREATE TABLE tblScanHistory (
    ScanHistoryId int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanTime datetime
)
GO
CREATE TABLE tsysWarrantyQueue (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO
CREATE TABLE tblWarranty (
    WarrantyId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, LastWarrantyTry datetime,
    LastWarrantySuccess datetime, ForceUpdate bit NOT NULL DEFAULT 0, Error nvarchar(max), ShipDate datetime,
    PurchaseCountry nvarchar(150)
)
GO
CREATE TABLE tblWarrantyDetails (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, WarrantyId int, WarrantyStartDate datetime, WarrantyEndDate datetime,
    ServiceType nvarchar(1024), PurchaseCountry nvarchar(150), ShipDate datetime
)
GO

-- The scanning server's configuration (the settings row, the scanning servers, the wait times and update times the caches follow)
CREATE TABLE tsysConfig (
    Config int NOT NULL PRIMARY KEY, Schemaversion int, ServerCurrentlyUpdating nvarchar(150),
    MultipleServersUseDefaultEncryptionKey bit, UseFileEncryption bit, DefaultSharePassword nvarchar(max),
    DefaultShareKeyHash nvarchar(100), assetstate nvarchar(100), actionpath nvarchar(500),
    DefaultPackageShare nvarchar(500), InstallStatus int, InstallationMode int, FirstRun bit, DoNotShrinkLogFiles bit,
    IsExtendedDisplayScanningEnabled bit, LatestLsPushVersion nvarchar(50), LatestLsAgentClientVersion nvarchar(50),
    LastUpdateCheck datetime, NegotiatedTerms int, WolPort int, WebsiteAccess nvarchar(max)
)
GO
CREATE TABLE tsysWaitTime (
    ID int NOT NULL PRIMARY KEY, Name nvarchar(100), SDescriptor nvarchar(250), WaitDays int NOT NULL DEFAULT 0,
    Mode int NOT NULL DEFAULT 0, Trackchanges bit
)
GO
CREATE TABLE tsysUpdate (
    Config datetime, IPScanRanges datetime, RemoteConfiguration datetime, CloudConfiguration datetime,
    CloudEncryption datetime, Credentials datetime, WaitTime datetime, Files datetime, Registry datetime,
    Serials datetime, EventIgnore datetime, EventAlerts datetime, MacBlacklist datetime,
    ManufacturerTranslation datetime, ModelTranslation datetime, SerialTranslation datetime,
    SystemSkuTranslation datetime, AsServers datetime, AssetGroups datetime, AssetGroupScan datetime, AsOU datetime,
    AdsiSchedule datetime, UserSchedule datetime, DomainExclude datetime, IPExclude datetime, AssetTypeExclude datetime,
    AsWorkgroups datetime, LogSchedule datetime, OidLookup datetime, DoNotScan datetime, DomainControllers datetime,
    AsDomains datetime, AsSites datetime, MailConfig datetime, EmailAccounts datetime, EmailFilters datetime,
    EmailTemplates datetime, AgentOptions datetime, License datetime, IPLocations datetime, FooterAttachments datetime,
    Office365ScanningTargets datetime, Office365V2ScanningTargets datetime, AwsScanningRegions datetime,
    AzureScanningTargets datetime, AzureAdScanningTargets datetime, IntuneScanningTargets datetime,
    IntuneV2ScanningTargets datetime, ChromeOsScanningTargets datetime, PerformanceCounterTargets datetime,
    SccmScanningTargets datetime, AirWatchScanningTargets datetime, LdapConfiguration datetime,
    InitialNetworkInterfaces datetime, Deployment datetime, ScheduledComputerScanning datetime, proxy datetime
)
GO
CREATE TABLE tsysAutoUpdate (
    Version nvarchar(50) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE tsysAutoUpdateHistory (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanServer nvarchar(150)
)
GO
CREATE TABLE tsysOS (
    OScode nvarchar(100) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE tsysGatedMigrations (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, FeatureToggle nvarchar(250)
)
GO

-- What to scan and with which credentials (the scanning server's configuration caches)
CREATE TABLE tsysIPLocations (
    LocationID int IDENTITY(1,1) NOT NULL PRIMARY KEY, IPLocation nvarchar(250), StartIP nvarchar(50),
    EndIP nvarchar(50), SharePassword nvarchar(max), ShareKeyHash nvarchar(100)
)
GO
CREATE TABLE tsysIPScanRanges (
    RangeID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150), SshPort int, NoSsh bit
)
GO
CREATE TABLE tsysIPExclude (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Ipaddress nvarchar(100), Servername nvarchar(150)
)
GO
CREATE TABLE tsysDoNotScan (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ServerName nvarchar(150), Assetname nvarchar(150), Comment nvarchar(max)
)
GO
CREATE TABLE tsysDomainExclude (
    Domain nvarchar(150) NOT NULL PRIMARY KEY, Servername nvarchar(150)
)
GO
CREATE TABLE tsysAsDomains (
    NetBiosName nvarchar(150) NOT NULL PRIMARY KEY, DnsName nvarchar(250), Servername nvarchar(150)
)
GO
CREATE TABLE tsysAsSites (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Domain nvarchar(150), Site nvarchar(150), Servername nvarchar(150)
)
GO
CREATE TABLE tsysAsOU (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150)
)
GO
CREATE TABLE tsysAssetGroupScan (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150)
)
GO
CREATE TABLE tsysASWorkgroups (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ServerName nvarchar(150), Workgroup nvarchar(150), LastScanned datetime,
    ScanNow bit, ErrorText nvarchar(max)
)
GO
CREATE TABLE tsysAdsiSchedule (
    ScheduleID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150), NetbiosDomain nvarchar(150),
    ScanTarget nvarchar(max), ScanType int, Interval int, LastScanned datetime, ScanNow bit, ErrorText nvarchar(max)
)
GO
CREATE TABLE tsysUserSchedule (
    ScheduleID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150), NetbiosDomain nvarchar(150),
    ScanTarget nvarchar(max), ScanType int, Interval int, LastScanned datetime, ScanNow bit, ErrorText nvarchar(max)
)
GO
CREATE TABLE tsysLogSchedule (
    ScheduleID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Servername nvarchar(150), NetbiosDomain nvarchar(150),
    ScanTarget nvarchar(max), ScanType int, Interval int, LastScanned datetime, ScanNow bit, ErrorText nvarchar(max)
)
GO
CREATE TABLE tsysDomainControllers (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Domain nvarchar(150), DomainControllerDns nvarchar(250), Servername nvarchar(150)
)
GO
CREATE TABLE tsysCredentials (
    CredID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Credname nvarchar(250), Credtype int, Username nvarchar(250), Password nvarchar(max),
    Password2 nvarchar(max), SSHKey nvarchar(max), KeyHash nvarchar(100), KeyHashValid bit,
    CertificateThumbprint nvarchar(100), ApiKey nvarchar(max), JsonKey nvarchar(max)
)
GO
CREATE TABLE tsysIPRangeCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, RangeID int, CredID int, Priority int
)
GO
CREATE TABLE tsysDomainCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Domain nvarchar(150), CredID int, Priority int
)
GO
CREATE TABLE tsysUniqueWindowsCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetUnique nvarchar(300), CredID int
)
GO
CREATE TABLE tsysUniqueIpCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, IpAddress nvarchar(100), CredID int
)
GO
CREATE TABLE tsysO365ScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysO365V2ScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysAwsScanningRegionCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningRegionID int, CredID int
)
GO
CREATE TABLE tsysAzureScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysAzureAdScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysIntuneScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysIntuneV2ScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysChromeOsScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysSccmScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysAirWatchScanningTargetCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanningTargetID int, CredID int
)
GO
CREATE TABLE tsysFiles (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Path nvarchar(500)
)
GO
CREATE TABLE tsysRegistry (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, RootKey nvarchar(50), Path nvarchar(500), Value nvarchar(250)
)
GO
CREATE TABLE tsysSerials (
    SerialID int IDENTITY(1,1) NOT NULL PRIMARY KEY, RegKey nvarchar(500), Value nvarchar(250), Variations nvarchar(max)
)
GO
CREATE TABLE tsysMacBlacklist (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Mac nvarchar(100)
)
GO
CREATE TABLE tsysOidLookup (
    Oid nvarchar(250) NOT NULL PRIMARY KEY, ItemType int
)
GO
CREATE TABLE tsysManufacturerTranslation (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200), Regex nvarchar(500)
)
GO
CREATE TABLE tsysModelTranslation (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200), Regex nvarchar(500)
)
GO
CREATE TABLE tsysSerialTranslation (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200), Regex nvarchar(500)
)
GO
CREATE TABLE tsysSystemSkuTranslation (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(200), Regex nvarchar(500)
)
GO
CREATE TABLE tsysEventAlerts (
    AlertID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AlertName nvarchar(250), Recipients nvarchar(max)
)
GO
CREATE TABLE tsysEventfilter (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AlertID int, Compare int, Operator int, CompareValue nvarchar(500)
)
GO
CREATE TABLE tsysEventIgnore (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, EventCode int, SourceName nvarchar(250)
)
GO
CREATE TABLE tsysMailConfig (
    ConfigID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ServerName nvarchar(150), SMTPserver nvarchar(250), SMTPport int,
    SMTPFrom nvarchar(250), SMTPFromDisplay nvarchar(250), SMTPAuthenticate bit, SMTPUsername nvarchar(250),
    SMTPPassword nvarchar(max), SMTPPasswordKeyHash nvarchar(100), SendAlertReports bit, SendEventAlerts bit,
    SMTPUseSSL bit
)
GO
CREATE TABLE htblEmailAccounts (
    AccountID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Address nvarchar(250), DisplayName nvarchar(250),
    Aliases nvarchar(max), ServerIncoming nvarchar(250), ServerOutgoing nvarchar(250), PasswordIncoming nvarchar(max),
    PasswordOutgoing nvarchar(max), PasswordKeyHash nvarchar(100)
)
GO
CREATE TABLE htblEmailFilters (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE htblEmailTemplates (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE htblAgentOptions (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE htblFooterAttachments (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO

-- Deployment
CREATE TABLE tsysPackageSchedule (
    PackageScheduleID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScheduleID int, PackageID int, PackageName nvarchar(250),
    ScheduleName nvarchar(250), LinkType int, Reportquery nvarchar(max), ReportParams nvarchar(max),
    Filters nvarchar(max), AssetGroupID int, StartTime datetime, WeekDays tinyint, MonthDays int, Interval bigint,
    Timeout int, RetryTime int, Rescan bit, RunNow bit, Dynamic bit, Visible bit, DeployAfterScan bit,
    Executor nvarchar(250), ShutdownOption int, ShutdownTime int, WOL bit, WOLTime int, RunMode int, HasChanged bit,
    LastRun datetime
)
GO
CREATE TABLE tsysPackageScheduleAsset (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScheduleID int, AssetID int
)
GO
CREATE TABLE tsysPackageLogs (
    PackageLogID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, PackageID int, Success bit, Errorcode int,
    Errormessage nvarchar(max), LastStepID int, TypeID int, ServerName nvarchar(150), Ipaddress nvarchar(100),
    Guid nvarchar(100), Version nvarchar(50), Executor nvarchar(250), PackageScheduleID int, Destination nvarchar(max),
    Added datetime DEFAULT (GETDATE())
)
GO

-- Windows assets: what the WMI scan, the agents and the registry scan save per asset (first column the row's key, lastchanged the save time)
CREATE TABLE tblComputersystem (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Domainrole int, AssetID int, AdminPasswordStatus nvarchar(max),
    AutomaticResetBootOption nvarchar(max), AutomaticResetCapability nvarchar(max), BootOptionOnLimit nvarchar(max),
    BootRomSupported nvarchar(max), BootoptionOnWatchDog nvarchar(max), ChassisBootupState nvarchar(max),
    CurrentTimeZone nvarchar(max), DaylightInEffect nvarchar(max), EnableDaylightSavingsTime nvarchar(max),
    FrontPanelResetStatus nvarchar(max), Infraredsupported nvarchar(max), KeyboardPasswordStatus nvarchar(max),
    Manufacturer nvarchar(max), Model nvarchar(max), NetworkServerModeEnabled nvarchar(max),
    NumberOfLogicalProcessors nvarchar(max), NumberOfProcessors nvarchar(max), PartOfDomain nvarchar(max),
    PauseAfterReset nvarchar(max), PowerOnPasswordStatus nvarchar(max), PowerSupplyState nvarchar(max),
    Powerstate nvarchar(max), ResetCapability nvarchar(max), ResetCount nvarchar(max), Resetlimit nvarchar(max),
    Roles nvarchar(max), SystemStartupDelay nvarchar(max), SystemStartupSetting nvarchar(max), SystemType nvarchar(max),
    ThermalState nvarchar(max), TotalPhysicalMemory nvarchar(max), Wakeuptype nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblComputerSystemProduct (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, IdentifyingNumber nvarchar(max), UUID nvarchar(max),
    Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblOperatingsystem (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BuildType nvarchar(max), Caption nvarchar(max),
    Codeset nvarchar(max), Countrycode nvarchar(max), Currenttimezone nvarchar(max),
    DataExecutionPrevention_32BitApplications nvarchar(max), DataExecutionPrevention_Available nvarchar(max),
    DataExecutionPrevention_Drivers nvarchar(max), DataExecutionPrevention_Supportpolicy nvarchar(max),
    Debug nvarchar(max), EncryptionLevel nvarchar(max), ForegroundApplicationBoost nvarchar(max), InstallDate datetime,
    LargeSystemCache nvarchar(max), MaxProcessMemorySize nvarchar(max), NumberOfLicensedUsers nvarchar(max),
    OSLanguage nvarchar(max), OSProductSuite nvarchar(max), OSType nvarchar(max), Organization nvarchar(max),
    OtherTypeDescription nvarchar(max), PlusProductID nvarchar(max), PlusVersionNumber nvarchar(max),
    ProductType nvarchar(max), RegisteredUser nvarchar(max), SerialNumber nvarchar(max),
    ServicePackMajorVersion nvarchar(max), ServicePackMinorVersion nvarchar(max), SizeStoredInPagingFiles nvarchar(max),
    Suitemask nvarchar(max), SystemDevice nvarchar(max), SystemDrive nvarchar(max),
    TotalVirtualMemorysize nvarchar(max), TotalVisibleMemorySize nvarchar(max), Version nvarchar(max),
    WindowsDirectory nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblProcessor (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AddressWidth nvarchar(max), Architecture nvarchar(max),
    Availability nvarchar(max), Caption nvarchar(max), CpuStatus nvarchar(max), DataWidth nvarchar(max),
    DeviceID nvarchar(max), ExtClock nvarchar(max), Family nvarchar(max), L2CacheSize nvarchar(max),
    L2CacheSpeed nvarchar(max), Level nvarchar(max), Manufacturer nvarchar(max), MaxClockSpeed nvarchar(max),
    Name nvarchar(max), NumberOfCores nvarchar(max), NumberOfLogicalProcessors nvarchar(max), ProcessorId nvarchar(max),
    ProcessorType nvarchar(max), Revision nvarchar(max), SocketDesignation nvarchar(max), Stepping nvarchar(max),
    UniqueId nvarchar(max), UpgradeMethod nvarchar(max), Version nvarchar(max), VoltageCaps nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPhysicalMemory (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Capacity nvarchar(max), DataWidth nvarchar(max),
    DeviceLocator nvarchar(max), FormFactor nvarchar(max), InterleaveDataDepth nvarchar(max),
    InterleavePosition nvarchar(max), MemoryType nvarchar(max), PositionInRow nvarchar(max), Speed nvarchar(max),
    TotalWidth nvarchar(max), TypeDetail nvarchar(max), Manufacturer nvarchar(max), PartNumber nvarchar(max),
    SerialNumber nvarchar(max), SKU nvarchar(max), ConfiguredClockSpeed nvarchar(max), ConfiguredVoltage nvarchar(max),
    SMBIOSMemoryType nvarchar(max), AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPhysicalMemoryArray (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Location nvarchar(max), MaxCapacity nvarchar(max),
    MemoryDevices nvarchar(max), MemoryErrorCorrection nvarchar(max), Tag nvarchar(max), [Use] nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSystemEnclosure (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ChassisTypes nvarchar(max), LockPresent nvarchar(max),
    Manufacturer nvarchar(max), SMBIOSAssetTag nvarchar(max), SecurityStatus nvarchar(max), SerialNumber nvarchar(max),
    Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBaseboard (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, HostingBoard nvarchar(max), Manufacturer nvarchar(max),
    Product nvarchar(max), SerialNumber nvarchar(max), Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBattery (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max), BatteryStatus nvarchar(max),
    Chemistry nvarchar(max), DesignCapacity nvarchar(max), DeviceID nvarchar(max), Name nvarchar(max),
    PowerManagementCapabilities nvarchar(max), PowerManagementSupported nvarchar(max),
    SmartBatteryVersion nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPortableBattery (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, CapacityMultiplier nvarchar(max), Chemistry nvarchar(max),
    DesignCapacity nvarchar(max), DesignVoltage nvarchar(max), DeviceID nvarchar(max), Location nvarchar(max),
    ManufactureDate datetime, Manufacturer nvarchar(max), MaxBatteryError nvarchar(max), Name nvarchar(max),
    SmartBatteryVersion nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBIOS (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BiosCharacteristics nvarchar(max), Caption nvarchar(max),
    CurrentLanguage nvarchar(max), InstallableLanguages nvarchar(max), Manufacturer nvarchar(max),
    PrimaryBIOS nvarchar(max), ReleaseDate datetime, SMBIOSBIOSVersion nvarchar(max), SMBIOSMajorVersion nvarchar(max),
    SMBIOSMinorVersion nvarchar(max), SMBIOSPresent nvarchar(max), SerialNumber nvarchar(max), Version nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBus (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BusNum nvarchar(max), BusType nvarchar(max),
    DeviceID nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblCDROMDrive (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Capabilities nvarchar(max), Caption nvarchar(max),
    Drive nvarchar(max), Manufacturer nvarchar(max), SCSIBus nvarchar(max), SCSILogicalUnit nvarchar(max),
    SCSIPort nvarchar(max), SCSITargetId nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblCodecFile (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Archive nvarchar(max), Caption nvarchar(max),
    Compressed nvarchar(max), CompressionMethod nvarchar(max), Description nvarchar(max), Drive nvarchar(max),
    Encrypted nvarchar(max), EncryptionMethod nvarchar(max), Extension nvarchar(max), FSName nvarchar(max),
    FileName nvarchar(max), FileSize nvarchar(max), FileType nvarchar(max), [Group] nvarchar(max), Hidden nvarchar(max),
    InstallDate datetime, Manufacturer nvarchar(max), Status nvarchar(max), System nvarchar(max), Version nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblCOMApplication (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblComponentCategory (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, caption nvarchar(max), categoryID nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDCOMApplication (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AppID nvarchar(max), Caption nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDesktop (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BorderWidth nvarchar(max), CoolSwitch nvarchar(max),
    CursorBlinkRate nvarchar(max), DragFullWindows nvarchar(max), GridGranularity nvarchar(max),
    IconSpacing nvarchar(max), IconTitleFaceName nvarchar(max), IconTitleSize nvarchar(max),
    IconTitleWrap nvarchar(max), Name nvarchar(max), Pattern nvarchar(max), ScreenSaverActive nvarchar(max),
    ScreenSaverExecutable nvarchar(max), ScreenSaverSecure nvarchar(max), ScreenSaverTimeout nvarchar(max),
    Wallpaper nvarchar(max), WallpaperStretched nvarchar(max), WallpaperTiled nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDesktopMonitor (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max), Caption nvarchar(max),
    DeviceID nvarchar(max), MonitorManufacturer nvarchar(max), PNPDeviceID nvarchar(max),
    PixelsPerXLogicalInch nvarchar(max), PixelsPerYLogicalInch nvarchar(max), ScreenHeight nvarchar(max),
    ScreenWidth nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDiskdrives (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), Compressed nvarchar(max),
    Description nvarchar(max), DriveType nvarchar(max), FileSystem nvarchar(max), Freespace nvarchar(max),
    Size nvarchar(max), Volumename nvarchar(max), Volumeserialnumber nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDiskPartition (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BlockSize nvarchar(max), BootPartition nvarchar(max),
    Bootable nvarchar(max), DiskIndex nvarchar(max), [Index] nvarchar(max), NumberOfBlocks nvarchar(max),
    PrimaryPartition nvarchar(max), Size nvarchar(max), StartingOffset nvarchar(max), Type nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDisplayConfiguration (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BitsPerPel nvarchar(max), Caption nvarchar(max),
    DisplayFlags nvarchar(max), DisplayFrequency nvarchar(max), DriverVersion nvarchar(max), LogPixels nvarchar(max),
    PelsHeight nvarchar(max), PelsWidth nvarchar(max), SpecificationVersion nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDisplayControllerConfiguration (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BitsPerPixel nvarchar(max), Caption nvarchar(max),
    ColorPlanes nvarchar(max), DeviceEntriesInAColorTable nvarchar(max), DeviceSpecificPens nvarchar(max),
    HorizontalResolution nvarchar(max), RefreshRate nvarchar(max), VerticalResolution nvarchar(max),
    VideoMode nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblEnvironment (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), Name nvarchar(max),
    SystemVariable nvarchar(max), UserName nvarchar(max), VariableValue nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblFloppy (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, FirmwareRevision nvarchar(max), InterfaceType nvarchar(max),
    Manufacturer nvarchar(max), Model nvarchar(max), Name nvarchar(max), Partitions nvarchar(max),
    Sectorspertrack nvarchar(max), SerialNumber nvarchar(max), Size nvarchar(max), Status nvarchar(max),
    Totalcylinders nvarchar(max), Totalheads nvarchar(max), Totalsectors nvarchar(max), Totaltracks nvarchar(max),
    TracksperCylinder nvarchar(max), bytespersector nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIDEController (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), Manufacturer nvarchar(max),
    ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblInfraredDevice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max), Caption nvarchar(max),
    ConfigManagerErrorCode nvarchar(max), ConfigManagerUserConfig nvarchar(max), DeviceID nvarchar(max),
    Manufacturer nvarchar(max), ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblKeyboard (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ConfigManagerErrorCode nvarchar(max),
    ConfigManagerUserConfig nvarchar(max), Description nvarchar(max), Layout nvarchar(max),
    NumberOfFunctionKeys nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblNetwork (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, DHCPenabled nvarchar(max), DHCPserver nvarchar(max),
    DNSDomain nvarchar(max), DNSDomainSuffixSearchOrder nvarchar(max), DNSEnabledForWinsResolution nvarchar(max),
    DNSHostname nvarchar(max), DNSServerSearchOrder nvarchar(max), Databasepath nvarchar(max),
    DefaultIPGateway nvarchar(max), Description nvarchar(max), DomainDNSRegistrationEnabled nvarchar(max),
    FullDNSRegistrationEnabled nvarchar(max), GatewayCostMetric nvarchar(max), IPAddress nvarchar(max),
    IPConnectionMetric nvarchar(max), IPEnabled nvarchar(max), IPFiltersecurityEnabled nvarchar(max),
    IPPortSecurityEnabled nvarchar(max), IPSecPermitIPProtocols nvarchar(max), IPSecPermitTCPPorts nvarchar(max),
    IPSubnet nvarchar(max), [Index] nvarchar(max), MACaddress nvarchar(max), ServiceName nvarchar(max),
    TcpipNetbiosOptions nvarchar(max), WINSEnableLMHostsLookup nvarchar(max), WINSPrimaryserver nvarchar(max),
    WINSScopeID nvarchar(max), WINSSecondaryserver nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblNetworkAdapter (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, MACAddress nvarchar(max), Manufacturer nvarchar(max),
    Name nvarchar(max), NetConnectionID nvarchar(max), NetEnabled nvarchar(max), Speed nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblNetworkClient (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), Manufacturer nvarchar(max),
    Name nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblOnBoardDevice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Description nvarchar(max), DeviceType nvarchar(max),
    Enabled nvarchar(max), Tag nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblOSRecoveryConfiguration (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AutoReboot nvarchar(max), DebugFilePath nvarchar(max),
    DebugInfoType nvarchar(max), KernelDumpOnly nvarchar(max), MiniDumpDirectory nvarchar(max),
    OverwriteExistingDebugFile nvarchar(max), SendAdminAlert nvarchar(max), WriteDebugInfo nvarchar(max),
    WriteToSystemLog nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPageFile (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Archive nvarchar(max), Caption nvarchar(max),
    CreationDate datetime, FileSize nvarchar(max), Hidden nvarchar(max), InitialSize nvarchar(max),
    InstallDate datetime, MaximumSize nvarchar(max), Path nvarchar(max), Readable nvarchar(max), System nvarchar(max),
    Writeable nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblParallelPort (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max),
    ConfigManagerErrorCode nvarchar(max), ConfigManagerUserConfig nvarchar(max), OSAutoDiscovered nvarchar(max),
    PowerManagementSupported nvarchar(max), ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPCMCIAController (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), ConfigManagerErrorCode nvarchar(max),
    ConfigManagerUserConfig nvarchar(max), Manufacturer nvarchar(max), ProtocolSupported nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPointingDevice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), DeviceInterface nvarchar(max),
    DoubleSpeedThreshold nvarchar(max), Handedness nvarchar(max), Manufacturer nvarchar(max),
    NumberOfButtons nvarchar(max), PointingType nvarchar(max), QuadSpeedThreshold nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPortConnector (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ConnectorType nvarchar(max),
    ExternalReferenceDesignator nvarchar(max), InternalReferenceDesignator nvarchar(max), PortType nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPOTSModem (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AttachedTo nvarchar(max), Caption nvarchar(max),
    CountrySelected nvarchar(max), DeviceType nvarchar(max), MaxBaudRateToPhone nvarchar(max),
    MaxBaudRateToSerialPort nvarchar(max), ProviderName nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPrinters (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Capabilitydescriptions nvarchar(max), Caption nvarchar(max),
    Comment nvarchar(max), DeviceId nvarchar(max), EnableBIDI nvarchar(max), Horizontalresolution nvarchar(max),
    Local nvarchar(max), Location nvarchar(max), Network nvarchar(max), Portname nvarchar(max),
    Printjobdatatype nvarchar(max), Printprocessor nvarchar(max), Sharename nvarchar(max), Status nvarchar(max),
    verticalresolution nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblProcesses (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), ExecutablePath nvarchar(max),
    Priority nvarchar(max), Threadcount nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblProxy (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Proxyportnumber nvarchar(max), Proxyserver nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSCSIController (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max), Caption nvarchar(max),
    Manufacturer nvarchar(max), ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSerialPort (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max), Binary nvarchar(max),
    DeviceID nvarchar(max), MaxBaudRate nvarchar(max), MaximumInputBufferSize nvarchar(max),
    MaximumOutputBufferSize nvarchar(max), OSAutoDiscovered nvarchar(max), ProviderType nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSoundDevice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), Manufacturer nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblTapeDrive (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Availability nvarchar(max), Capabilities nvarchar(max),
    Caption nvarchar(max), Compression nvarchar(max), DefaultBlockSize nvarchar(max), DeviceID nvarchar(max),
    Manufacturer nvarchar(max), MaxBlockSize nvarchar(max), MaxMediaSize nvarchar(max), MaxPartitionCount nvarchar(max),
    MediaType nvarchar(max), MinBlockSize nvarchar(max), NeedsCleaning nvarchar(max),
    NumberOfMediaSupported nvarchar(max), Padding nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblUSBController (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Caption nvarchar(max), Manufacturer nvarchar(max),
    ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblVideoController (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AdapterCompatibility nvarchar(max),
    AdapterRAM nvarchar(max), Availability nvarchar(max), Caption nvarchar(max), CurrentBitsPerPixel nvarchar(max),
    CurrentHorizontalResolution nvarchar(max), CurrentNumberOfColors nvarchar(max), CurrentRefreshRate nvarchar(max),
    CurrentScanMode nvarchar(max), CurrentVerticalResolution nvarchar(max), DeviceID nvarchar(max),
    DeviceSpecificPens nvarchar(max), DriverVersion nvarchar(max), MaxRefreshRate nvarchar(max),
    MinRefreshRate nvarchar(max), Monochrome nvarchar(max), NumberOfColorPlanes nvarchar(max),
    PNPDeviceID nvarchar(max), VideoArchitecture nvarchar(max), VideoMemoryType nvarchar(max),
    VideoModeDescription nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblVolume (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Automount nvarchar(max), BlockSize nvarchar(max),
    Capacity nvarchar(max), Compressed nvarchar(max), DeviceID nvarchar(max), DirtyBitSet nvarchar(max),
    DriveLetter nvarchar(max), DriveType nvarchar(max), ErrorCleared nvarchar(max), ErrorDescription nvarchar(max),
    ErrorMethodology nvarchar(max), FileSystem nvarchar(max), FreeSpace nvarchar(max), IndexingEnabled nvarchar(max),
    Label nvarchar(max), Name nvarchar(max), PageFilePresent nvarchar(max), SupportsDiskQuotas nvarchar(max),
    SupportsFileBasedCompression nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblEncryptableVolume (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, DriveLetter nvarchar(max), ProtectionStatus nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblTpm (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblWinSAT (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblUsers (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Accounttype nvarchar(max), Disabled nvarchar(max),
    Fullname nvarchar(max), Lockout nvarchar(max), Name nvarchar(max), PasswordChangeable nvarchar(max),
    PasswordExpires nvarchar(max), PasswordRequired nvarchar(max), SID nvarchar(max), Status nvarchar(max),
    BuildInAdmin bit, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblAntivirus (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, DisplayName nvarchar(max), productState nvarchar(max),
    productUpToDate datetime, onAccessScanningEnabled bit, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblUptime (
    UptimeID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, EventTime datetime, EventType tinyint
)
GO
CREATE TABLE tblServices (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ServiceuniqueID int, Acceptpause bit, Acceptstop bit,
    Desktopinteract bit, Started bit, startid int, stateid int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblServicesUni (
    ServiceuniqueID int IDENTITY(1,1) NOT NULL PRIMARY KEY, hash nvarchar(100), Caption nvarchar(500),
    Name nvarchar(500), Pathname nvarchar(max), Startname nvarchar(500)
)
GO
CREATE TABLE tblGroups (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, GroupID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblGroupUni (
    GroupID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(500), SID nvarchar(250)
)
GO
CREATE TABLE tblUsersInGroup (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Groupname nvarchar(250), Domainname nvarchar(250),
    Username nvarchar(250), Accounttype nvarchar(100), Admingroup bit, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblAutorun (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AutorunUNI int, LocationID int, Username nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblAutorunUni (
    AutorunUNI int IDENTITY(1,1) NOT NULL PRIMARY KEY, Caption nvarchar(500), Command nvarchar(max)
)
GO
CREATE TABLE tblAutorunLoc (
    LocationID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Location nvarchar(500)
)
GO
CREATE TABLE tblBootConfiguration (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, BootConfigurationUniID int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBootConfigurationUni (
    BootConfigurationUniID int IDENTITY(1,1) NOT NULL PRIMARY KEY, hash nvarchar(100), BootDirectory nvarchar(500),
    Caption nvarchar(500), ConfigurationPath nvarchar(500), ScratchDirectory nvarchar(500), TempDirectory nvarchar(500)
)
GO
CREATE TABLE tblQuickFixEngineering (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, QFEID int, InstalledByID int, InstalledOn datetime,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblQuickFixEngineeringUni (
    QFEID int IDENTITY(1,1) NOT NULL PRIMARY KEY, hash nvarchar(100), Description nvarchar(500),
    FixComments nvarchar(500), HotFixID nvarchar(250), ServicePackInEffect nvarchar(250)
)
GO
CREATE TABLE tblQuickFixEngineeringInstalledBy (
    InstalledByID int IDENTITY(1,1) NOT NULL PRIMARY KEY, InstalledBy nvarchar(250)
)
GO
CREATE TABLE tblShares (
    ShareID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ShareUniqueID int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSharesUni (
    ShareUniqueID int IDENTITY(1,1) NOT NULL PRIMARY KEY, hash nvarchar(100), Caption nvarchar(500), Name nvarchar(250),
    Path nvarchar(500), Type bigint
)
GO
CREATE TABLE tblSharePermissions (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ShareID int, Trustee nvarchar(500), Name nvarchar(250), ReadAccess bit,
    WriteAccess bit, FullAccess bit, DenyAccess bit, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblFeature (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, featUniID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblFeatureUni (
    featUniID int IDENTITY(1,1) NOT NULL PRIMARY KEY, featureName nvarchar(500), featureCaption nvarchar(500)
)
GO
CREATE TABLE tblUSBDevices (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, DeviceID nvarchar(500), Manufacturer nvarchar(250),
    Name nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSoftware (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, softID int, softwareVersion nvarchar(250),
    InstallDate datetime, InstallLocation nvarchar(max), CurrentUser bit, MSI bit, MsStore bit, CatalogSoftwareId int,
    Is32Bit bit, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSoftwareUni (
    SoftID int IDENTITY(1,1) NOT NULL PRIMARY KEY, softwareName nvarchar(500), softwarePublisher nvarchar(500),
    Approved int, OSType int, CatalogSoftwareId int
)
GO
CREATE TABLE tblSerialnumber (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Product nvarchar(250), ProductKey nvarchar(250),
    ProductID nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMonitor (
    MonitorID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, PNPDeviceID nvarchar(250),
    MonitorManufacturer nvarchar(250), MonitorModel nvarchar(250), SerialNumber nvarchar(250),
    ManufacturedDate datetime, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblFileVersions (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, FilePathFull nvarchar(500), Found bit,
    FileVersion nvarchar(250), CompanyName nvarchar(250), Filesize bigint, CreationDate datetime, LastAccessed datetime,
    LastModified datetime, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblRegistry (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Regkey nvarchar(500), Valuename nvarchar(250),
    Value nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEActiveX (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Control nvarchar(500), CodeBase nvarchar(max),
    INF nvarchar(500), OSD nvarchar(500), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEExtensions (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Control nvarchar(500), ButtonText nvarchar(250),
    CLSID nvarchar(100), [Exec] nvarchar(max), MenuText nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEBars (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Control nvarchar(500),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEBHO (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Control nvarchar(500),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMappedDrives (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Driveletter nvarchar(10), RemotePath nvarchar(500),
    Username nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSqlServers (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, version nvarchar(100), spLevel nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO

-- Event logs (Windows, Hyper-V, clusters) and uptime
CREATE TABLE tblNtlog (
    EventlogID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, LogfileID int, LoguserID int, SourcenameID int,
    MessageID int, Eventcode int, Eventtype tinyint, TimeGenerated datetime
)
GO
CREATE TABLE tblNtlogFile (
    LogfileID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Logfile nvarchar(250)
)
GO
CREATE TABLE tblNtlogUser (
    LoguserID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Loguser nvarchar(250)
)
GO
CREATE TABLE tblNtlogSource (
    SourcenameID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Sourcename nvarchar(250)
)
GO
CREATE TABLE tblNtlogMessage (
    MessageID int IDENTITY(1,1) NOT NULL PRIMARY KEY, hash nvarchar(100), Message nvarchar(max)
)
GO
CREATE TABLE tblHyperVLog (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, HyperVHostScannedId int, EventMessageId int
)
GO
CREATE TABLE tblWindowsClusterNode (
    WindowsClusterNodeId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO
CREATE TABLE tblWindowsClusterLog (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, WindowsClusterNodeScannedId int, EventMessageId int
)
GO
CREATE TABLE tblHyperVGuest (
    HyperVGuestID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), Enabledstate int,
    Healthstate int, Memory nvarchar(50), InstanceID nvarchar(250), GuestAssetId int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblHyperVGuestNetwork (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, HyperVGuestID int, MacAddress nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO

-- Network devices: SNMP interfaces, printer toners, UPS, devices found by the IP scan
CREATE TABLE tblSNMPInfo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, IfIndex int, Uplink bit, IfDescription nvarchar(255),
    IfType int, IfMTU int, IfSpeed bigint, IfIPAddress nvarchar(50), IfMask nvarchar(50), IfName nvarchar(255),
    IfAlias nvarchar(255), Vlan nvarchar(2048), DefaultGateway nvarchar(50), IfMacaddress nvarchar(50),
    IfAdminstatus int, IfOperstatus int, PortName nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSNMPAssetMac (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, IfIndex int, AssetMacaddress nvarchar(50), Online bit,
    LastSeen datetime
)
GO
CREATE TABLE tblCustDevPrinter (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Tonernr int, Tonername nvarchar(250),
    TonerColorName nvarchar(100), TonerColorNr int, TonerMaximum int, TonerRemaining int
)
GO
CREATE TABLE tblUps (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO

-- Linux and Mac assets
CREATE TABLE tblLinuxSystem (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, HardwarePlatform nvarchar(250), KernelName nvarchar(250),
    KernelRelease nvarchar(250), KernelVersion nvarchar(250), MachineHardwareName nvarchar(250),
    Manufacturer nvarchar(250), NetworkNodeHostname nvarchar(250), OSRelease nvarchar(250),
    OperatingSystem nvarchar(250), ProcessorType nvarchar(250), Serial nvarchar(250), UUID nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxBios (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ReleaseDate nvarchar(100), ReleaseDateUtc datetime,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxBaseBoard (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxEnclosure (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxProcessors (
    ProcessorID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ID nvarchar(250), Status nvarchar(250),
    Manufacturer nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxMemoryController (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxMemoryModules (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Socket nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxMemoryDevices (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Locator nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxHardDisks (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Filesystem nvarchar(250), Size nvarchar(50),
    Used nvarchar(50), Available nvarchar(50), Percentage nvarchar(50), MountedOn nvarchar(500),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxSoftware (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, SoftwareUniID int, Version nvarchar(250),
    Release nvarchar(250), Architecture nvarchar(100), Type nvarchar(100), InstallDate nvarchar(100),
    InstallDateUtc datetime, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxVolumes (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Label nvarchar(250), MountPoint nvarchar(500),
    Mounted nvarchar(50), Path nvarchar(500), Size nvarchar(50), Type nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxSoundCards (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Card nvarchar(250), Parent nvarchar(250),
    Vendor nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxOpticalDrives (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Bus nvarchar(100), Mount nvarchar(250), Path nvarchar(500),
    Product nvarchar(250), Vendor nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxNetworkDetection (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), Mac nvarchar(100), Ipv4 nvarchar(50),
    Ipv6 nvarchar(100), Subnetmask nvarchar(50), Broadcast nvarchar(50), Gateway nvarchar(50), LinkEncap nvarchar(100),
    Scope nvarchar(100), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxGraphicsCards (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, DeviceID nvarchar(250), Manufacturer nvarchar(250),
    Name nvarchar(250), SubsystemManufacturer nvarchar(250), SubsystemName nvarchar(250), Type nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxPciCards (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, DeviceID nvarchar(250), Manufacturer nvarchar(250),
    Name nvarchar(250), SubsystemManufacturer nvarchar(250), SubsystemName nvarchar(250), Type nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblLinuxUserLogon (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, logontime datetime
)
GO
CREATE TABLE tblMacNetwork (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), BSDDeviceName nvarchar(100),
    Hardware nvarchar(250), Type nvarchar(100), Mac nvarchar(100), Ipv4 nvarchar(50), Ipv4Mask nvarchar(50),
    Ipv6 nvarchar(100), Ipv6Prefix nvarchar(50), Gateway nvarchar(50), ServiceOrder int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacNetworkVolumes (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), AutoMounted nvarchar(50),
    MountPoint nvarchar(500), MountedFrom nvarchar(500), Type nvarchar(100), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacFireWires (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), MaxSpeed nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacDisplays (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), BuiltIn nvarchar(50),
    CoreImage nvarchar(100), Depth nvarchar(100), DeviceType nvarchar(100), DisplayType nvarchar(100),
    Main nvarchar(50), Mirror nvarchar(50), Online nvarchar(50), QuartzExtreme nvarchar(50), Resolution nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacModems (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Model nvarchar(250), CountryInfo nvarchar(250),
    DriverInfo nvarchar(250), HwVersion nvarchar(100), InterfaceType nvarchar(100), Modulation nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacMemory (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), Size nvarchar(50), Speed nvarchar(50),
    Status nvarchar(100), Type nvarchar(100), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacDiscBurning (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Name nvarchar(250), BurnSupport nvarchar(100),
    BurnUnderrunProtection nvarchar(100), CDWrite nvarchar(250), Cache nvarchar(50), DVDWrite nvarchar(250),
    Firmware nvarchar(100), Interconnect nvarchar(100), Media nvarchar(250), ReadDVD nvarchar(50),
    WriteStrategies nvarchar(500), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacHwOverview (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, MachineName nvarchar(250), MachineModel nvarchar(250),
    CPUType nvarchar(250), CPUSpeed nvarchar(50), NrOfCPUs nvarchar(50), L2CachePerCPU nvarchar(50),
    Memory nvarchar(50), BusSpeed nvarchar(50), BootROMVersion nvarchar(100), SMCVersionSystem nvarchar(100),
    SerialNumber nvarchar(100), PlatformUUID nvarchar(100), Packages nvarchar(100),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacPartitions (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Filesystem nvarchar(250), Size nvarchar(50),
    Used nvarchar(50), Available nvarchar(50), Percentage nvarchar(50), MountedOn nvarchar(500),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacOSInfo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, SystemVersion nvarchar(250), KernelVersion nvarchar(250),
    BootVolume nvarchar(250), BootMode nvarchar(100), ComputerName nvarchar(250), UserName nvarchar(250),
    SecureVirtualMemory nvarchar(50), SixtyFourBitKernelAndExts nvarchar(50), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblMacApplications (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO

-- Active Directory
CREATE TABLE tblADObjects (
    ADObjectID int IDENTITY(1,1) NOT NULL PRIMARY KEY, sAMAccountName nvarchar(150), Domain nvarchar(150),
    LastScanned datetime
)
GO
CREATE TABLE tblADusers (
    ADObjectID int NOT NULL PRIMARY KEY, Displayname nvarchar(450), username nvarchar(150), userdomain nvarchar(150),
    name nvarchar(500), Firstname nvarchar(450), Lastname nvarchar(450), whenCreated datetime, whenChanged datetime,
    OU nvarchar(450), description nvarchar(500), Office nvarchar(500), Telephone nvarchar(50), Fax nvarchar(50),
    Mobile nvarchar(50), Street nvarchar(500), City nvarchar(500), C nvarchar(32), Zip nvarchar(32),
    Country nvarchar(300), Countrycode nvarchar(50), UPN nvarchar(300), Title nvarchar(500), Division nvarchar(500),
    Department nvarchar(500), Company nvarchar(500), Email nvarchar(300), Info nvarchar(500), HomePhone nvarchar(50),
    Pager nvarchar(50), IpPhone nvarchar(50), HomePage nvarchar(300), PostOfficeBox nvarchar(50), state nvarchar(300),
    ProfilePath nvarchar(500), LogonScript nvarchar(500), HomeDirectory nvarchar(500), Picture varbinary(max),
    EmployeeID nvarchar(50), EmployeeNumber nvarchar(50), EmployeeType nvarchar(50), IsEnabled bit,
    ExpirationDate datetime, LockoutDate datetime, PasswordNeverExpires bit, PasswordLastSet datetime,
    UserCannotChangePassword bit, PasswordRequired bit, PasswordExpirationDate datetime,
    PasswordChangeableDate datetime, Initials nvarchar(50), MiddleName nvarchar(500), LastLogon datetime,
    ObjectSid nvarchar(250), ManagerADObjectId int
)
GO
CREATE TABLE tblADGroups (
    ADObjectID int NOT NULL PRIMARY KEY, GroupType int, Description nvarchar(500), Name nvarchar(500),
    ManagerADObjectId int
)
GO
CREATE TABLE tblADComputers (
    ADObjectID int NOT NULL PRIMARY KEY, AssetID int, ManagerADObjectId int
)
GO
CREATE TABLE tblCPlogoninfo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, logontime datetime
)
GO
CREATE TABLE tblLoginLog (
    LogID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Date datetime
)
GO
CREATE TABLE tblConfigLog (
    LogID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Date datetime
)
GO
CREATE TABLE tblPerformanceCountersScan (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, ScanDateTime datetime
)
GO

-- Virtual machines and cloud assets: the rows the cleanup and the merge of duplicates name
CREATE TABLE tblVmwareInfo (
    VmwareID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, Version nvarchar(100), AssetType int
)
GO
CREATE TABLE tblVmwareGuest (
    GuestID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, HostID int, Name nvarchar(250),
    MacAddress nvarchar(100), AssetType int, Memory decimal(18, 2), lastchanged datetime
)
GO
CREATE TABLE tblVmwareGuestNetwork (
    GuestNetworkID int IDENTITY(1,1) NOT NULL PRIMARY KEY, GuestID int, MacAddress nvarchar(100)
)
GO
CREATE TABLE tblVmwareGuestSnapShots (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, GuestID int
)
GO
CREATE TABLE tblVmwareNetwork (
    NetworkID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, HostID int, NetworkType int, IPAddress nvarchar(100),
    Subnet nvarchar(100), MAC nvarchar(100)
)
GO
CREATE TABLE tblVmwareDisk (
    DiskID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, DatastoreID int
)
GO
CREATE TABLE tblVmwareDatastores (
    DatastoreID int IDENTITY(1,1) NOT NULL PRIMARY KEY, HostID int, Accessible bit, VcenterID int, DatacenterID int,
    DatastoreClusterID int
)
GO
CREATE TABLE tblVmwareProductInfo (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, HostID int, VcenterID int
)
GO
CREATE TABLE tblVmwareVcenters (
    VcenterID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO
CREATE TABLE tblVmwareDatacenters (
    DatacenterID int IDENTITY(1,1) NOT NULL PRIMARY KEY, VcenterID int
)
GO
CREATE TABLE tblVmwareDatastoreClusters (
    DatastoreClusterID int IDENTITY(1,1) NOT NULL PRIMARY KEY, DatacenterID int
)
GO
CREATE TABLE tblVmwareDatastoreClusterConfigRules (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, DatastoreClusterID int
)
GO
CREATE TABLE tblVmwareDatastoreClusterVmOverrides (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, DatastoreClusterID int
)
GO
CREATE TABLE tblVmwareEsxiClusters (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, DatacenterID int
)
GO
CREATE TABLE tblIntuneDevice (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, IntuneContainerId int
)
GO
CREATE TABLE tblIntuneContainer (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE tblAzureVirtualMachine (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AzureResourceGroupId int
)
GO
CREATE TABLE tblAzureResourceGroup (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO
CREATE TABLE tblAzureAdDevice (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AccountEnabled bit
)
GO
CREATE TABLE tblAWSContainer (
    AWSContainerId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO
CREATE TABLE tblAWSInstance (
    AWSInstanceId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, InstanceId nvarchar(100)
)
GO
CREATE TABLE tblChromeOs (
    ChromeOsId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int
)
GO
CREATE TABLE tblSccmAsset (
    SccmAssetId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, LastScanDate datetime
)
GO
CREATE TABLE tblAirWatchDevice (
    AirWatchDeviceId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int, AirWatchUserId int,
    AirWatchOrganizationGroupId int
)
GO
CREATE TABLE tblAirWatchUser (
    AirWatchUserId int IDENTITY(1,1) NOT NULL PRIMARY KEY, AirWatchOrganizationGroupId int
)
GO
CREATE TABLE tblAirWatchOrganizationGroup (
    AirWatchOrganizationGroupId int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE tblLsAgentAsset (
    LsAgentAssetID nvarchar(100) NOT NULL PRIMARY KEY, LsAgentGroupID uniqueidentifier
)
GO
CREATE TABLE tblLsAgentGroup (
    LsAgentGroupID uniqueidentifier NOT NULL PRIMARY KEY, AutoUpdate bit
)
GO

-- Helpdesk rows the cleanup removes
CREATE TABLE htblEventInfoChecks (
    EventCheckID int IDENTITY(1,1) NOT NULL PRIMARY KEY, InfoID int, datechanged datetime
)
GO
CREATE TABLE htblScheduleInfo (
    InfoID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO
CREATE TABLE htblNotificationsChecked (
    CheckID int IDENTITY(1,1) NOT NULL PRIMARY KEY, HistID int, date datetime
)
GO
CREATE TABLE htblHistory (
    HistID int IDENTITY(1,1) NOT NULL PRIMARY KEY
)
GO

CREATE TABLE tblComputersystemhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, Domainrole int, AssetID int,
    AdminPasswordStatus nvarchar(max), AutomaticResetBootOption nvarchar(max), AutomaticResetCapability nvarchar(max),
    BootOptionOnLimit nvarchar(max), BootRomSupported nvarchar(max), BootoptionOnWatchDog nvarchar(max),
    ChassisBootupState nvarchar(max), CurrentTimeZone nvarchar(max), DaylightInEffect nvarchar(max),
    EnableDaylightSavingsTime nvarchar(max), FrontPanelResetStatus nvarchar(max), Infraredsupported nvarchar(max),
    KeyboardPasswordStatus nvarchar(max), Manufacturer nvarchar(max), Model nvarchar(max),
    NetworkServerModeEnabled nvarchar(max), NumberOfLogicalProcessors nvarchar(max), NumberOfProcessors nvarchar(max),
    PartOfDomain nvarchar(max), PauseAfterReset nvarchar(max), PowerOnPasswordStatus nvarchar(max),
    PowerSupplyState nvarchar(max), Powerstate nvarchar(max), ResetCapability nvarchar(max), ResetCount nvarchar(max),
    Resetlimit nvarchar(max), Roles nvarchar(max), SystemStartupDelay nvarchar(max), SystemStartupSetting nvarchar(max),
    SystemType nvarchar(max), ThermalState nvarchar(max), TotalPhysicalMemory nvarchar(max), Wakeuptype nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblComputerSystemProducthist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, IdentifyingNumber nvarchar(max),
    UUID nvarchar(max), Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblOperatingsystemhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BuildType nvarchar(max),
    Caption nvarchar(max), Codeset nvarchar(max), Countrycode nvarchar(max), Currenttimezone nvarchar(max),
    DataExecutionPrevention_32BitApplications nvarchar(max), DataExecutionPrevention_Available nvarchar(max),
    DataExecutionPrevention_Drivers nvarchar(max), DataExecutionPrevention_Supportpolicy nvarchar(max),
    Debug nvarchar(max), EncryptionLevel nvarchar(max), ForegroundApplicationBoost nvarchar(max), InstallDate datetime,
    LargeSystemCache nvarchar(max), MaxProcessMemorySize nvarchar(max), NumberOfLicensedUsers nvarchar(max),
    OSLanguage nvarchar(max), OSProductSuite nvarchar(max), OSType nvarchar(max), Organization nvarchar(max),
    OtherTypeDescription nvarchar(max), PlusProductID nvarchar(max), PlusVersionNumber nvarchar(max),
    ProductType nvarchar(max), RegisteredUser nvarchar(max), SerialNumber nvarchar(max),
    ServicePackMajorVersion nvarchar(max), ServicePackMinorVersion nvarchar(max), SizeStoredInPagingFiles nvarchar(max),
    Suitemask nvarchar(max), SystemDevice nvarchar(max), SystemDrive nvarchar(max),
    TotalVirtualMemorysize nvarchar(max), TotalVisibleMemorySize nvarchar(max), Version nvarchar(max),
    WindowsDirectory nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPROCESSORhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, AddressWidth nvarchar(max),
    Architecture nvarchar(max), Availability nvarchar(max), Caption nvarchar(max), CpuStatus nvarchar(max),
    DataWidth nvarchar(max), DeviceID nvarchar(max), ExtClock nvarchar(max), Family nvarchar(max),
    L2CacheSize nvarchar(max), L2CacheSpeed nvarchar(max), Level nvarchar(max), Manufacturer nvarchar(max),
    MaxClockSpeed nvarchar(max), Name nvarchar(max), NumberOfCores nvarchar(max),
    NumberOfLogicalProcessors nvarchar(max), ProcessorId nvarchar(max), ProcessorType nvarchar(max),
    Revision nvarchar(max), SocketDesignation nvarchar(max), Stepping nvarchar(max), UniqueId nvarchar(max),
    UpgradeMethod nvarchar(max), Version nvarchar(max), VoltageCaps nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPhysicalMemoryhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, Capacity nvarchar(max), DataWidth nvarchar(max),
    DeviceLocator nvarchar(max), FormFactor nvarchar(max), InterleaveDataDepth nvarchar(max),
    InterleavePosition nvarchar(max), MemoryType nvarchar(max), PositionInRow nvarchar(max), Speed nvarchar(max),
    TotalWidth nvarchar(max), TypeDetail nvarchar(max), Manufacturer nvarchar(max), PartNumber nvarchar(max),
    SerialNumber nvarchar(max), SKU nvarchar(max), ConfiguredClockSpeed nvarchar(max), ConfiguredVoltage nvarchar(max),
    SMBIOSMemoryType nvarchar(max), AssetID int, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPhysicalMemoryArrayhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Location nvarchar(max),
    MaxCapacity nvarchar(max), MemoryDevices nvarchar(max), MemoryErrorCorrection nvarchar(max), Tag nvarchar(max),
    [Use] nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSystemEnclosurehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, ChassisTypes nvarchar(max),
    LockPresent nvarchar(max), Manufacturer nvarchar(max), SMBIOSAssetTag nvarchar(max), SecurityStatus nvarchar(max),
    SerialNumber nvarchar(max), Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBaseBoardhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, HostingBoard nvarchar(max),
    Manufacturer nvarchar(max), Product nvarchar(max), SerialNumber nvarchar(max), Version nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBatteryhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    BatteryStatus nvarchar(max), Chemistry nvarchar(max), DesignCapacity nvarchar(max), DeviceID nvarchar(max),
    Name nvarchar(max), PowerManagementCapabilities nvarchar(max), PowerManagementSupported nvarchar(max),
    SmartBatteryVersion nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPortableBatteryhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, CapacityMultiplier nvarchar(max),
    Chemistry nvarchar(max), DesignCapacity nvarchar(max), DesignVoltage nvarchar(max), DeviceID nvarchar(max),
    Location nvarchar(max), ManufactureDate datetime, Manufacturer nvarchar(max), MaxBatteryError nvarchar(max),
    Name nvarchar(max), SmartBatteryVersion nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBIOShist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BiosCharacteristics nvarchar(max),
    Caption nvarchar(max), CurrentLanguage nvarchar(max), InstallableLanguages nvarchar(max),
    Manufacturer nvarchar(max), PrimaryBIOS nvarchar(max), ReleaseDate datetime, SMBIOSBIOSVersion nvarchar(max),
    SMBIOSMajorVersion nvarchar(max), SMBIOSMinorVersion nvarchar(max), SMBIOSPresent nvarchar(max),
    SerialNumber nvarchar(max), Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBushist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BusNum nvarchar(max),
    BusType nvarchar(max), DeviceID nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblCDROMDrivehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Capabilities nvarchar(max),
    Caption nvarchar(max), Drive nvarchar(max), Manufacturer nvarchar(max), SCSIBus nvarchar(max),
    SCSILogicalUnit nvarchar(max), SCSIPort nvarchar(max), SCSITargetId nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblCodecFilehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Archive nvarchar(max),
    Caption nvarchar(max), Compressed nvarchar(max), CompressionMethod nvarchar(max), Description nvarchar(max),
    Drive nvarchar(max), Encrypted nvarchar(max), EncryptionMethod nvarchar(max), Extension nvarchar(max),
    FSName nvarchar(max), FileName nvarchar(max), FileSize nvarchar(max), FileType nvarchar(max), [Group] nvarchar(max),
    Hidden nvarchar(max), InstallDate datetime, Manufacturer nvarchar(max), Status nvarchar(max), System nvarchar(max),
    Version nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblCOMApplicationhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblComponentCategoryhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, caption nvarchar(max),
    categoryID nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDCOMApplicationhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, AppID nvarchar(max),
    Caption nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDesktopMonitorhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    Caption nvarchar(max), DeviceID nvarchar(max), MonitorManufacturer nvarchar(max), PNPDeviceID nvarchar(max),
    PixelsPerXLogicalInch nvarchar(max), PixelsPerYLogicalInch nvarchar(max), ScreenHeight nvarchar(max),
    ScreenWidth nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDiskPartitionhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BlockSize nvarchar(max),
    BootPartition nvarchar(max), Bootable nvarchar(max), DiskIndex nvarchar(max), [Index] nvarchar(max),
    NumberOfBlocks nvarchar(max), PrimaryPartition nvarchar(max), Size nvarchar(max), StartingOffset nvarchar(max),
    Type nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDisplayConfigurationhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BitsPerPel nvarchar(max),
    Caption nvarchar(max), DisplayFlags nvarchar(max), DisplayFrequency nvarchar(max), DriverVersion nvarchar(max),
    LogPixels nvarchar(max), PelsHeight nvarchar(max), PelsWidth nvarchar(max), SpecificationVersion nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblDisplayControllerConfigurationhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BitsPerPixel nvarchar(max),
    Caption nvarchar(max), ColorPlanes nvarchar(max), DeviceEntriesInAColorTable nvarchar(max),
    DeviceSpecificPens nvarchar(max), HorizontalResolution nvarchar(max), RefreshRate nvarchar(max),
    VerticalResolution nvarchar(max), VideoMode nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblFloppyhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, FirmwareRevision nvarchar(max),
    InterfaceType nvarchar(max), Manufacturer nvarchar(max), Model nvarchar(max), Name nvarchar(max),
    Partitions nvarchar(max), Sectorspertrack nvarchar(max), SerialNumber nvarchar(max), Size nvarchar(max),
    Status nvarchar(max), Totalcylinders nvarchar(max), Totalheads nvarchar(max), Totalsectors nvarchar(max),
    Totaltracks nvarchar(max), TracksperCylinder nvarchar(max), bytespersector nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIDEControllerhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    Manufacturer nvarchar(max), ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblInfraredDevicehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    Caption nvarchar(max), ConfigManagerErrorCode nvarchar(max), ConfigManagerUserConfig nvarchar(max),
    DeviceID nvarchar(max), Manufacturer nvarchar(max), ProtocolSupported nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblKeyboardhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, ConfigManagerErrorCode nvarchar(max),
    ConfigManagerUserConfig nvarchar(max), Description nvarchar(max), Layout nvarchar(max),
    NumberOfFunctionKeys nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblNetworkhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, DHCPenabled nvarchar(max),
    DHCPserver nvarchar(max), DNSDomain nvarchar(max), DNSDomainSuffixSearchOrder nvarchar(max),
    DNSEnabledForWinsResolution nvarchar(max), DNSHostname nvarchar(max), DNSServerSearchOrder nvarchar(max),
    Databasepath nvarchar(max), DefaultIPGateway nvarchar(max), Description nvarchar(max),
    DomainDNSRegistrationEnabled nvarchar(max), FullDNSRegistrationEnabled nvarchar(max),
    GatewayCostMetric nvarchar(max), IPAddress nvarchar(max), IPConnectionMetric nvarchar(max), IPEnabled nvarchar(max),
    IPFiltersecurityEnabled nvarchar(max), IPPortSecurityEnabled nvarchar(max), IPSecPermitIPProtocols nvarchar(max),
    IPSecPermitTCPPorts nvarchar(max), IPSubnet nvarchar(max), [Index] nvarchar(max), MACaddress nvarchar(max),
    ServiceName nvarchar(max), TcpipNetbiosOptions nvarchar(max), WINSEnableLMHostsLookup nvarchar(max),
    WINSPrimaryserver nvarchar(max), WINSScopeID nvarchar(max), WINSSecondaryserver nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblNetworkClienthist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    Manufacturer nvarchar(max), Name nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblOnBoardDevicehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Description nvarchar(max),
    DeviceType nvarchar(max), Enabled nvarchar(max), Tag nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblOSRecoveryConfigurationhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, AutoReboot nvarchar(max),
    DebugFilePath nvarchar(max), DebugInfoType nvarchar(max), KernelDumpOnly nvarchar(max),
    MiniDumpDirectory nvarchar(max), OverwriteExistingDebugFile nvarchar(max), SendAdminAlert nvarchar(max),
    WriteDebugInfo nvarchar(max), WriteToSystemLog nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPageFilehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Archive nvarchar(max),
    Caption nvarchar(max), CreationDate datetime, FileSize nvarchar(max), Hidden nvarchar(max),
    InitialSize nvarchar(max), InstallDate datetime, MaximumSize nvarchar(max), Path nvarchar(max),
    Readable nvarchar(max), System nvarchar(max), Writeable nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblParallelPorthist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    ConfigManagerErrorCode nvarchar(max), ConfigManagerUserConfig nvarchar(max), OSAutoDiscovered nvarchar(max),
    PowerManagementSupported nvarchar(max), ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPCMCIAControllerhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    ConfigManagerErrorCode nvarchar(max), ConfigManagerUserConfig nvarchar(max), Manufacturer nvarchar(max),
    ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPointingDevicehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    DeviceInterface nvarchar(max), DoubleSpeedThreshold nvarchar(max), Handedness nvarchar(max),
    Manufacturer nvarchar(max), NumberOfButtons nvarchar(max), PointingType nvarchar(max),
    QuadSpeedThreshold nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPortConnectorhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, ConnectorType nvarchar(max),
    ExternalReferenceDesignator nvarchar(max), InternalReferenceDesignator nvarchar(max), PortType nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPOTSModemhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, AttachedTo nvarchar(max),
    Caption nvarchar(max), CountrySelected nvarchar(max), DeviceType nvarchar(max), MaxBaudRateToPhone nvarchar(max),
    MaxBaudRateToSerialPort nvarchar(max), ProviderName nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblPrintershist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Capabilitydescriptions nvarchar(max),
    Caption nvarchar(max), Comment nvarchar(max), DeviceId nvarchar(max), EnableBIDI nvarchar(max),
    Horizontalresolution nvarchar(max), Local nvarchar(max), Location nvarchar(max), Network nvarchar(max),
    Portname nvarchar(max), Printjobdatatype nvarchar(max), Printprocessor nvarchar(max), Sharename nvarchar(max),
    Status nvarchar(max), verticalresolution nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblScsicontrollerhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    Caption nvarchar(max), Manufacturer nvarchar(max), ProtocolSupported nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSerialPorthist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    Binary nvarchar(max), DeviceID nvarchar(max), MaxBaudRate nvarchar(max), MaximumInputBufferSize nvarchar(max),
    MaximumOutputBufferSize nvarchar(max), OSAutoDiscovered nvarchar(max), ProviderType nvarchar(max),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSoundDevicehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    Manufacturer nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblTapeDrivehist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Availability nvarchar(max),
    Capabilities nvarchar(max), Caption nvarchar(max), Compression nvarchar(max), DefaultBlockSize nvarchar(max),
    DeviceID nvarchar(max), Manufacturer nvarchar(max), MaxBlockSize nvarchar(max), MaxMediaSize nvarchar(max),
    MaxPartitionCount nvarchar(max), MediaType nvarchar(max), MinBlockSize nvarchar(max), NeedsCleaning nvarchar(max),
    NumberOfMediaSupported nvarchar(max), Padding nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblUSBControllerhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Caption nvarchar(max),
    Manufacturer nvarchar(max), ProtocolSupported nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblVideoControllerhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, AdapterCompatibility nvarchar(max),
    AdapterRAM nvarchar(max), Availability nvarchar(max), Caption nvarchar(max), CurrentBitsPerPixel nvarchar(max),
    CurrentHorizontalResolution nvarchar(max), CurrentNumberOfColors nvarchar(max), CurrentRefreshRate nvarchar(max),
    CurrentScanMode nvarchar(max), CurrentVerticalResolution nvarchar(max), DeviceID nvarchar(max),
    DeviceSpecificPens nvarchar(max), DriverVersion nvarchar(max), MaxRefreshRate nvarchar(max),
    MinRefreshRate nvarchar(max), Monochrome nvarchar(max), NumberOfColorPlanes nvarchar(max),
    PNPDeviceID nvarchar(max), VideoArchitecture nvarchar(max), VideoMemoryType nvarchar(max),
    VideoModeDescription nvarchar(max), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblGroupshist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, GroupID int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblUsersInGrouphist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Groupname nvarchar(250),
    Domainname nvarchar(250), Username nvarchar(250), Accounttype nvarchar(100), Admingroup bit,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblAutorunhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, AutorunUNI int, LocationID int,
    Username nvarchar(250), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblBootConfigurationhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, BootConfigurationUniID int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblQuickFixEngineeringhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, QFEID int, InstalledByID int,
    InstalledOn datetime, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblShareshist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, ShareUniqueID int,
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblSoftwareHist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, softID int,
    softwareVersion nvarchar(250), InstallDate datetime, InstallLocation nvarchar(max), CurrentUser bit, MSI bit,
    MsStore bit, CatalogSoftwareId int, Is32Bit bit, lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEActiveXhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Control nvarchar(500),
    CodeBase nvarchar(max), INF nvarchar(500), OSD nvarchar(500), lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEBarshist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Control nvarchar(500),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEBHOhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Control nvarchar(500),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblIEExtensionshist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, Control nvarchar(500),
    ButtonText nvarchar(250), CLSID nvarchar(100), [Exec] nvarchar(max), MenuText nvarchar(250),
    lastchanged datetime DEFAULT (GETDATE())
)
GO
CREATE TABLE tblmonitorhist (
    Trackercode int IDENTITY(1,1) NOT NULL PRIMARY KEY, Action int, AssetID int, PNPDeviceID nvarchar(250),
    MonitorManufacturer nvarchar(250), MonitorModel nvarchar(250), SerialNumber nvarchar(250),
    ManufacturedDate datetime, lastchanged datetime DEFAULT (GETDATE())
)
GO
-- ===== End of the scanning service's tables =====

-- ==== Web console: top bar, menus, first run, cloud link and licence pages ====

-- Scanning servers: the service's report (LastSeen, with the computers it has scanned) and its auto-update (0 off)
ALTER TABLE tsysASServers ADD LastSeen datetime NULL
GO
ALTER TABLE tsysASServers ADD TotalProcessed int NULL
GO

-- The cloud link: the scanning server that syncs with the site, and its Status (0 linked, 1 initial push, 2 unlinking)
ALTER TABLE tsysCloudConfiguration ADD ScanningServerName nvarchar(150) NULL
GO
ALTER TABLE tsysCloudConfiguration ADD Status int NOT NULL DEFAULT 0
GO

-- Notices about the installation in the top bar, to users holding PermissionId (LS.Enums.Permission's
-- number) when set; Category and Criticality are LS.Enums.Notification's numbers
CREATE TABLE tsysLocalInstallationNotifications (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Title nvarchar(250) NOT NULL,
    Description nvarchar(max) NULL,
    Icon nvarchar(100) NULL,
    Category int NOT NULL DEFAULT 0,
    Criticality int NOT NULL DEFAULT 2,
    MenuUrl nvarchar(250) NULL,
    KbUrl nvarchar(250) NULL,
    IsDismissable bit NOT NULL DEFAULT 1,
    PermissionId int NULL,
    EventDate datetime NULL
)
GO

-- Messages each user sees once, from WhenToShowUtc on (to users holding PermissionId when set), and who saw them
CREATE TABLE tsysLoginPopups (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Title nvarchar(250) NOT NULL,
    Description nvarchar(max) NULL,
    PermissionId int NULL,
    WhenToShowUtc datetime NOT NULL
)
GO

CREATE TABLE tsysLoginPopupUsers (
    LoginPopupId int NOT NULL,
    UserId int NOT NULL
)
GO

-- Clicks the site counts: the part of the site, the kind of click (LS.Enums), the user and when
CREATE TABLE tsysWebsiteClicks (
    Section nvarchar(250) NOT NULL,
    ClickType int NOT NULL,
    UserId int NULL,
    ClickDate datetime NOT NULL
)
GO

-- The scanning server's network interfaces, with the IP range the first run scans on each (Enabled)
CREATE TABLE tsysInitialNetworkInterfaces (
    InterfaceId int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Servername nvarchar(150) NOT NULL,
    Name nvarchar(250) NOT NULL,
    IpStart nvarchar(50) NULL,
    IpEnd nvarchar(50) NULL,
    Enabled bit NOT NULL DEFAULT 1
)
GO

-- ==== end of the web console's top bar, menus, first run, cloud link and licence tables ====

-- ==== Scanning service, managers and repositories: change log, schedules, notifications ====
-- Changes of an asset's tracked fields (AssetField) and where each new value came from (AssetChangeSource)
CREATE TABLE tblAssetChangeLog (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int NOT NULL, Field int NOT NULL, OldValue nvarchar(max),
    NewValue nvarchar(max), Source int NOT NULL, Changed datetime NOT NULL
)
GO
-- Device recognition: what is known of a device by its MAC address, the data scans captured of it
-- waiting to be handed on (Protocol a CaptureProtocol), the answers, and the operating systems of the catalog
ALTER TABLE tblDeviceFingerPrint ADD AssetName nvarchar(200) NULL
GO
ALTER TABLE tblDeviceFingerPrint ADD Domain nvarchar(150) NULL
GO
ALTER TABLE tblDeviceFingerPrint ADD FQDN nvarchar(300) NULL
GO
ALTER TABLE tblDeviceFingerPrint ADD IPAddress nvarchar(200) NULL
GO
ALTER TABLE tblDeviceFingerPrint ADD LastSeen datetime NULL
GO
CREATE TABLE tblSystemRecognitionQueue (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MacAddress nvarchar(100) NOT NULL, Protocol int NOT NULL, Data nvarchar(max),
    Added datetime NOT NULL
)
GO
ALTER TABLE tblDeviceRecognition ADD MacAddress nvarchar(100) NULL
GO
ALTER TABLE tblDeviceRecognition ADD Brand nvarchar(200) NULL
GO
ALTER TABLE tblDeviceRecognition ADD Model nvarchar(200) NULL
GO
ALTER TABLE tblDeviceRecognition ADD Serial nvarchar(100) NULL
GO
ALTER TABLE tblDeviceRecognition ADD OsId int NULL
GO
ALTER TABLE tblDeviceRecognition ADD OsName nvarchar(200) NULL
GO
ALTER TABLE tblDeviceRecognition ADD OsVersion nvarchar(100) NULL
GO
ALTER TABLE tblDeviceRecognition ADD OsBuild nvarchar(100) NULL
GO
ALTER TABLE tblDeviceRecognition ADD LastChanged datetime NULL
GO
ALTER TABLE tblAssetRadarDevice ADD LastSeen datetime NULL
GO
CREATE TABLE tsysCatalogOs (
    ID int NOT NULL PRIMARY KEY, FullName nvarchar(300)
)
GO
-- The credentials a scan used on an asset (CredID null: an agent's own), and the LAPS passwords
-- fetched for assets (encoded as the credentials are), until they expire
CREATE TABLE tblScannedCredentials (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int NOT NULL, CredID int NULL, Username nvarchar(250),
    Type nvarchar(50), LastUsed datetime
)
GO
CREATE TABLE tblLapsCredentials (
    CredID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetUnique nvarchar(300) NOT NULL, Username nvarchar(250),
    Password nvarchar(max), KeyHash int NULL, Expiration datetime NOT NULL
)
GO
-- The users seen on an asset, and the asset groups' names
ALTER TABLE tblAssetUserRelations ADD AssetID int NULL
GO
ALTER TABLE tblAssetUserRelations ADD Username nvarchar(150) NULL
GO
ALTER TABLE tblAssetUserRelations ADD Userdomain nvarchar(150) NULL
GO
ALTER TABLE tblAssetGroups ADD AssetGroup nvarchar(250) NULL
GO
-- Deployment schedules as each scanning server runs them, and the members of directory groups
CREATE TABLE tsysPackageExecution (
    ExecutionID int IDENTITY(1,1) NOT NULL PRIMARY KEY, PackageScheduleID int NOT NULL, Servername nvarchar(150) NOT NULL,
    Running bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE tblADMembership (
    ParentAdObjectID int NOT NULL, ChildAdObjectID int NOT NULL
)
GO
-- The IP ranges each scanning server scans, as numbers (what its cache reads and the first run adds)
ALTER TABLE tsysIPScanRanges ADD StartIP decimal(18, 0) NULL
GO
ALTER TABLE tsysIPScanRanges ADD EndIP decimal(18, 0) NULL
GO
-- When the IP master last queued the range's addresses
ALTER TABLE tsysIPScanRanges ADD LastScanned datetime NULL
GO
-- The agents: the relay that reaches them (Servername the scanning server it hands to), their
-- groups' names, default and state, and what is known of each agent
CREATE TABLE tsysLsAgentRelayConfig (
    AgentKey uniqueidentifier NOT NULL PRIMARY KEY, RelayKey uniqueidentifier NULL, Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 0,
    RequestValidation bit NOT NULL DEFAULT 0, OverrideAvailable bit NOT NULL DEFAULT 0, RequestOverride bit NOT NULL DEFAULT 0,
    RequestDisable bit NOT NULL DEFAULT 0, LastDataSync datetime NULL
)
GO
ALTER TABLE tblLsAgentGroup ADD Name nvarchar(250) NULL
GO
ALTER TABLE tblLsAgentGroup ADD IsDefault bit NOT NULL DEFAULT 0
GO
ALTER TABLE tblLsAgentGroup ADD Status int NOT NULL DEFAULT 0
GO
ALTER TABLE tblLsAgentGroup ADD LastChanged datetime NULL
GO
ALTER TABLE tblLsAgentAsset ADD AssetID int NULL
GO
ALTER TABLE tblLsAgentAsset ADD ComputerUnique nvarchar(300) NULL
GO
ALTER TABLE tblLsAgentAsset ADD AssetType int NULL
GO
ALTER TABLE tblLsAgentAsset ADD Version nvarchar(50) NULL
GO
ALTER TABLE tblLsAgentAsset ADD Status int NOT NULL DEFAULT 0
GO
ALTER TABLE tblLsAgentAsset ADD Created datetime NULL
GO
ALTER TABLE tblLsAgentAsset ADD LastChanged datetime NULL
GO
-- Keys the cloud site set, and the data files that replace built-in ones (Type a ResourceType); its settings
-- are in tsysRemoteConfiguration below
CREATE TABLE tsysCloudEncryption (
    KeyHash nvarchar(100) NOT NULL PRIMARY KEY, EncryptionKey nvarchar(max)
)
GO
CREATE TABLE tblExternalResource (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Type int NOT NULL, ResourceFile nvarchar(max), ResourceFileHash nvarchar(100)
)
GO
-- What is known of the display models of the monitor assets, and which monitor is of which
CREATE TABLE tblExtendedDisplayUni (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Manufacturer nvarchar(250), Model nvarchar(250), DisplayName nvarchar(250),
    ScreenSize decimal(9, 2) NULL, Resolution nvarchar(50), PanelType nvarchar(50)
)
GO
CREATE TABLE tblExtendedDisplay (
    AssetID int NOT NULL PRIMARY KEY, ExtendedDisplayUniID int NOT NULL
)
GO
-- Software titles' store id, and the updates of the scanning servers (Status an AutoUpdateStatus)
ALTER TABLE tblSoftwareUni ADD ApplicationId nvarchar(250) NULL
GO
CREATE TABLE tsysAsServerAutoUpdate (
    Servername nvarchar(150) NOT NULL, Version nvarchar(50) NOT NULL, Status int NOT NULL DEFAULT 0
)
GO
ALTER TABLE tsysAutoUpdateHistory ADD Version nvarchar(50) NULL
GO
ALTER TABLE tsysAutoUpdateHistory ADD PreviousVersion nvarchar(50) NULL
GO
ALTER TABLE tsysAutoUpdateHistory ADD Status int NULL
GO
ALTER TABLE tsysAutoUpdateHistory ADD Message nvarchar(max) NULL
GO
ALTER TABLE tsysAutoUpdateHistory ADD OsVersion nvarchar(250) NULL
GO
ALTER TABLE tsysAutoUpdateHistory ADD Date datetime NULL
GO
-- ==== end of the managers and repositories' change log, schedules, notifications ====

-- ==== the scanning service's managers and repositories, scanned details: directory objects' extra ====
-- ==== attributes, BitLocker keys, relations and website groups; logons; event logs of Hyper-V     ====
-- ==== hosts and cluster nodes; clusters                                                            ====
CREATE TABLE tsysADObjectPropertyTypes (
    TypeID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(150) NOT NULL
)
GO
CREATE TABLE tblADObjectProperties (
    ADObjectID int NOT NULL, TypeID int NOT NULL, Value nvarchar(max), LastChanged datetime
)
GO
CREATE TABLE tblBitLockerRecoveryKeys (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ADObjectID int NOT NULL, RecoveryGuid nvarchar(50), VolumeGuid nvarchar(50),
    RecoveryPassword nvarchar(100), Created datetime
)
GO
CREATE TABLE tblWebsiteAdGroups (
    GroupName nvarchar(250) NOT NULL PRIMARY KEY, UacIssues bit NOT NULL DEFAULT 0, WebsiteAccess bit NOT NULL DEFAULT 0,
    FoundDuringLastScan bit NOT NULL DEFAULT 0, LastChanged datetime
)
GO
CREATE TABLE tblWindowsCluster (
    WindowsClusterId int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250)
)
GO
ALTER TABLE tblCPlogoninfo ADD AssetID int NULL
GO
ALTER TABLE tblCPlogoninfo ADD Domain nvarchar(150) NULL
GO
ALTER TABLE tblCPlogoninfo ADD Username nvarchar(150) NULL
GO
ALTER TABLE tblCPlogoninfo ADD IPAddress nvarchar(50) NULL
GO
ALTER TABLE tblWindowsClusterNode ADD WindowsClusterId int NULL
GO
ALTER TABLE tblWindowsClusterNode ADD Name nvarchar(250) NULL
GO
ALTER TABLE tblHyperVLog ADD HyperVGuestId int NULL
GO
ALTER TABLE tblHyperVLog ADD EventCode int NULL
GO
ALTER TABLE tblHyperVLog ADD EventType int NULL
GO
ALTER TABLE tblHyperVLog ADD SourceName nvarchar(256) NULL
GO
ALTER TABLE tblHyperVLog ADD TimeGenerated datetime NULL
GO
ALTER TABLE tblHyperVLog ADD ScanDate datetime NULL
GO
ALTER TABLE tblWindowsClusterLog ADD HyperVGuestId int NULL
GO
ALTER TABLE tblWindowsClusterLog ADD EventCode int NULL
GO
ALTER TABLE tblWindowsClusterLog ADD EventType int NULL
GO
ALTER TABLE tblWindowsClusterLog ADD SourceName nvarchar(256) NULL
GO
ALTER TABLE tblWindowsClusterLog ADD TimeGenerated datetime NULL
GO
ALTER TABLE tblWindowsClusterLog ADD ScanDate datetime NULL
GO
-- ==== end of the managers and repositories' scanned details ====

-- ==== the scanning service's managers and repositories, more scanned details: VMware hosts and ====
-- ==== vCenters, XenServer pools, Mac applications, Chrome OS devices, Windows versions, certificates,      ====
-- ==== drivers, performance counters, the scanning targets and the directory servers                        ====
ALTER TABLE tblVmwareInfo ADD Hostname nvarchar(250) NULL
GO
ALTER TABLE tblVmwareInfo ADD Model nvarchar(250) NULL
GO
ALTER TABLE tblVmwareInfo ADD Manufacturer nvarchar(250) NULL
GO
ALTER TABLE tblVmwareInfo ADD Serialnumber nvarchar(250) NULL
GO
ALTER TABLE tblVmwareInfo ADD Uptime bigint NULL
GO
ALTER TABLE tblVmwareProductInfo ADD Vendor nvarchar(250) NULL
GO
ALTER TABLE tblVmwareProductInfo ADD FullName nvarchar(250) NULL
GO
CREATE TABLE tblCitrixPool (
    PoolID int IDENTITY(1,1) NOT NULL PRIMARY KEY, MasterIp nvarchar(50), Lastchanged datetime, Lasttried datetime, Error nvarchar(max)
)
GO
CREATE TABLE tblCitrixHost (
    HostID int IDENTITY(1,1) NOT NULL PRIMARY KEY, PoolID int NOT NULL, IPAddress nvarchar(50), Mac nvarchar(50), IsMaster bit NOT NULL DEFAULT 0
)
GO
ALTER TABLE tblMacApplications ADD SoftID int NULL
GO
ALTER TABLE tblMacApplications ADD Version nvarchar(250) NULL
GO
ALTER TABLE tblMacApplications ADD Description nvarchar(max) NULL
GO
ALTER TABLE tblMacApplications ADD Path nvarchar(max) NULL
GO
ALTER TABLE tblMacApplications ADD RuntimeEnvironment nvarchar(250) NULL
GO
ALTER TABLE tblMacApplications ADD InstallDate datetime NULL
GO
ALTER TABLE tblMacApplications ADD CatalogSoftwareId bigint NULL
GO
ALTER TABLE tblMacApplications ADD Has64BitIntelCode bit NULL
GO
ALTER TABLE tblChromeOs ADD DeviceId nvarchar(250) NULL
GO
ALTER TABLE tblChromeOs ADD SerialNumber nvarchar(250) NULL
GO
ALTER TABLE tblChromeOs ADD Model nvarchar(250) NULL
GO
ALTER TABLE tblChromeOs ADD OsVersion nvarchar(250) NULL
GO
ALTER TABLE tblChromeOs ADD Status nvarchar(100) NULL
GO
ALTER TABLE tblChromeOs ADD LastChanged datetime NULL
GO
ALTER TABLE tsysOS ADD OsCodeNumeric bigint NULL
GO
ALTER TABLE tsysOS ADD OsName nvarchar(250) NULL
GO
ALTER TABLE tsysOS ADD Image nvarchar(250) NULL
GO
ALTER TABLE tsysOS ADD SortOrder int NULL
GO
CREATE TABLE tblCertificate (
    CertificateID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Thumbprint nvarchar(100) NOT NULL, Serial nvarchar(250), SubjectName nvarchar(max),
    IssuerName nvarchar(max)
)
GO
CREATE TABLE tblCertificateLocation (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int NOT NULL, CertificateID int NOT NULL, Folder nvarchar(250), LastChanged datetime
)
GO
CREATE TABLE tblWindowsDrivers (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int NOT NULL, Section nvarchar(100), Name nvarchar(500), Version nvarchar(100),
    Provider nvarchar(250), DriverDate datetime, LastChanged datetime
)
GO
CREATE TABLE tblPerformanceCounters (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, ScanID int NOT NULL, Name nvarchar(50), Value float
)
GO
CREATE TABLE tsysAzureScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysAzureAdScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysIntuneScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysIntuneV2ScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysChromeOsScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysSccmScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysO365ScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysO365V2ScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysAirWatchScanningTargets (
    ScanningTargetID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysAwsScanningRegions (
    ScanningRegionID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Region nvarchar(100), Servername nvarchar(150), Enabled bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE tsysPerformanceCounterTargets (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, AssetID int NOT NULL, PerformanceMetrics int NOT NULL DEFAULT 0
)
GO
-- ==== end of the managers and repositories' more scanned details ====

-- ==== Web console: configuration pages ====

-- Scanning servers: the server their updates are fetched through
ALTER TABLE tsysASServers ADD Fetcher nvarchar(150) NULL
GO

-- The scanning service's own settings per server (Listenport, Servicemaxthreads, Servicemaxipthreads,
-- MaxDeploymentThreads), set on the server options page
CREATE TABLE tsysRemoteConfiguration (
    Servername nvarchar(150) NOT NULL,
    Setting nvarchar(100) NOT NULL,
    Value nvarchar(250) NULL
)
GO

-- Mail alerts: the e-mail actions (an alert's link runs the action its argument HTTPArg names, with a
-- script of tsysEmailTabs' 'Email Actions'; SNMP for the actions of SNMP alerts), and the reports mailed
CREATE TABLE tsysEmailActions (
    guid nvarchar(100) NOT NULL PRIMARY KEY,
    Description nvarchar(250) NOT NULL,
    HTTPArg nvarchar(250) NOT NULL,
    Filename nvarchar(250) NULL,
    SNMP bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE tsysEmailTabs (
    tabname nvarchar(100) NOT NULL,
    Filename nvarchar(250) NOT NULL
)
GO
CREATE TABLE tsysreports (
    ReportQuery nvarchar(250) NOT NULL PRIMARY KEY,
    Reporttitle nvarchar(250) NOT NULL,
    Sendmail bit NULL
)
GO

-- Deployment: the packages, and the shares they are copied from (the default one, and an IP location's own)
CREATE TABLE tsysPackages (
    PackageID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PackageName nvarchar(250) NOT NULL,
    Enabled bit NOT NULL DEFAULT 1,
    Changedby nvarchar(250) NULL
)
GO
ALTER TABLE tsysConfig ADD DefaultShareUsername nvarchar(250) NULL
GO
ALTER TABLE tsysIPLocations ADD PackageShare nvarchar(500) NULL
GO
ALTER TABLE tsysIPLocations ADD ShareUsername nvarchar(250) NULL
GO


-- Custom OID scanning: the OID read on SNMP assets of the type, manufacturer and model given (any, when
-- NULL), and the custom field (1 to 20) that receives its value
CREATE TABLE tsysCustomOidScanning (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(250) NOT NULL,
    Oid nvarchar(250) NOT NULL,
    AssetType int NULL,
    Manufacturer nvarchar(250) NULL,
    Model nvarchar(250) NULL,
    CustomField int NOT NULL
)
GO

-- The helpdesk's mail: its setup, the senders whose mail is filtered out, the templates' names and subjects,
-- the mail rules and the rules that close tickets left in a state for some days
CREATE TABLE htblHelpdeskSetup (
    ID int NOT NULL PRIMARY KEY,
    AcceptMailFromUnknownUsers bit NOT NULL DEFAULT 0
)
GO
ALTER TABLE htblEmailFilters ADD Filter nvarchar(500) NULL
GO
ALTER TABLE htblEmailTemplates ADD Name nvarchar(250) NULL
GO
ALTER TABLE htblEmailTemplates ADD Subject nvarchar(500) NULL
GO
CREATE TABLE htblEmailRules (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(250) NOT NULL
)
GO
CREATE TABLE htblAutomaticClosingRules (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    State nvarchar(100) NOT NULL,
    Days int NOT NULL
)
GO

-- Users, helpdesk agents and teams: an e-mail address a user asked for and that awaits approval; the
-- agents (active or not) and their teams; the roles of the old role settings (AuthMembers, a comma list)
ALTER TABLE htblusers ADD requestedemail nvarchar(300) NULL
GO
CREATE TABLE htblagents (
    agentid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    userid int NOT NULL,
    active bit NOT NULL DEFAULT 1
)
GO
CREATE TABLE htblteams (
    teamid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    teamname nvarchar(250) NOT NULL
)
GO
CREATE TABLE htblagentteams (
    agentid int NOT NULL,
    teamid int NOT NULL
)
GO
CREATE TABLE tsysWebRoles (
    AuthID int NOT NULL PRIMARY KEY,
    AuthMembers nvarchar(max) NULL,
    AuthDescription nvarchar(250) NULL
)
GO

-- ==== end of the web console's configuration tables ====

-- ==== Deployment: the deployment packages' step conditions (tsysPackages is above) ====
CREATE TABLE tsysPackageStepConditions (
    ConditionID int NOT NULL PRIMARY KEY, Value nvarchar(250)
)
GO
-- ==== end of the deployment's block ====

-- ==== Custom OIDs: the custom fields that custom OIDs fill, and the scan history's asset and server ====
ALTER TABLE tblAssetCustom ADD Custom1 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom2 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom3 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom4 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom5 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom6 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom7 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom8 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom9 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom10 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom11 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom12 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom13 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom14 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom15 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom16 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom17 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom18 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom19 nvarchar(max) NULL
GO
ALTER TABLE tblAssetCustom ADD Custom20 nvarchar(max) NULL
GO
ALTER TABLE tblScanHistory ADD AssetID int NULL
GO
ALTER TABLE tblScanHistory ADD Servername nvarchar(150) NULL
GO
-- ==== end of the custom OIDs' block ====

-- ==== Web console: scanning, helpdesk, asset and report pages ====

-- Scanning servers: the Active Directory domain scanning options (seconds)
ALTER TABLE tsysASServers ADD ActiveScanningMinRescanTime int NULL
GO
ALTER TABLE tsysASServers ADD ActiveScanningMaxRescanTime int NULL
GO
ALTER TABLE tsysASServers ADD ActiveScanningInterval int NULL
GO

-- Scanning targets: each kind's table (the ranges' StartIP and EndIP, numbers, are above; the service reads the weekly
-- schedules DayN and DayNtime, 1 Monday to 7 Sunday, the event log schedules EveryX, M minutes or H hours,
-- and EveryXvalue), with the target's description and whether it is enabled; an IP range's ping time-out,
-- and its recurrence every Waittime minutes (Minutes) or hours
ALTER TABLE tsysIPScanRanges ADD Timeout int NULL
GO
ALTER TABLE tsysIPScanRanges ADD Recurring bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Waittime int NULL
GO
ALTER TABLE tsysIPScanRanges ADD Minutes bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Description nvarchar(1000) NULL
GO
ALTER TABLE tsysIPScanRanges ADD Enabled bit NOT NULL DEFAULT 1
GO
ALTER TABLE tsysIPScanRanges ADD Day1 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day2 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day3 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day4 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day5 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day6 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day7 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysIPScanRanges ADD Day1time datetime NULL
GO
ALTER TABLE tsysIPScanRanges ADD Day2time datetime NULL
GO
ALTER TABLE tsysIPScanRanges ADD Day3time datetime NULL
GO
ALTER TABLE tsysIPScanRanges ADD Day4time datetime NULL
GO
ALTER TABLE tsysIPScanRanges ADD Day5time datetime NULL
GO
ALTER TABLE tsysIPScanRanges ADD Day6time datetime NULL
GO
ALTER TABLE tsysIPScanRanges ADD Day7time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Description nvarchar(1000) NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Enabled bit NOT NULL DEFAULT 1
GO
ALTER TABLE tsysAdsiSchedule ADD Day1 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day2 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day3 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day4 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day5 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day6 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day7 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysAdsiSchedule ADD Day1time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Day2time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Day3time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Day4time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Day5time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Day6time datetime NULL
GO
ALTER TABLE tsysAdsiSchedule ADD Day7time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Description nvarchar(1000) NULL
GO
ALTER TABLE tsysUserSchedule ADD Enabled bit NOT NULL DEFAULT 1
GO
ALTER TABLE tsysUserSchedule ADD Day1 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day2 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day3 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day4 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day5 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day6 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day7 bit NOT NULL DEFAULT 0
GO
ALTER TABLE tsysUserSchedule ADD Day1time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Day2time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Day3time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Day4time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Day5time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Day6time datetime NULL
GO
ALTER TABLE tsysUserSchedule ADD Day7time datetime NULL
GO
ALTER TABLE tsysLogSchedule ADD Description nvarchar(1000) NULL
GO
ALTER TABLE tsysLogSchedule ADD Enabled bit NOT NULL DEFAULT 1
GO
ALTER TABLE tsysLogSchedule ADD EveryX nvarchar(1) NULL
GO
ALTER TABLE tsysLogSchedule ADD EveryXvalue int NULL
GO
ALTER TABLE tsysAsDomains ADD Description nvarchar(1000) NULL
GO
ALTER TABLE tsysAsDomains ADD Enabled bit NOT NULL DEFAULT 1
GO
ALTER TABLE tsysASWorkgroups ADD Description nvarchar(1000) NULL
GO
ALTER TABLE tsysASWorkgroups ADD Enabled bit NOT NULL DEFAULT 1
GO

-- How a scanning server reaches a domain's directory over LDAP(S), and the AWS regions that can be scanned
CREATE TABLE tsysLdapConfiguration (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Servername nvarchar(150) NOT NULL,
    Domain nvarchar(150) NOT NULL,
    DomainController nvarchar(250) NOT NULL,
    Port int NOT NULL,
    UseLdaps bit NOT NULL DEFAULT 0
)
GO
CREATE TABLE tsysAwsRegions (
    RegionId nvarchar(50) NOT NULL PRIMARY KEY,
    Name nvarchar(150) NOT NULL,
    Icon nvarchar(150) NULL
)
GO
-- The AWS scan's containers: their kind, region and the container they are in
ALTER TABLE tblAWSContainer ADD ParentId int NULL
GO
ALTER TABLE tblAWSContainer ADD RegionId nvarchar(50) NULL
GO
ALTER TABLE tblAWSContainer ADD ContainerType nvarchar(100) NULL
GO

-- The assets' states by name
ALTER TABLE tblState ADD Statename nvarchar(100) NULL
GO

-- Helpdesk: the tickets (userid the client, agentid the agent), their notes (notetype 1 internal, 0 public), the
-- ticket templates, and each ticket's history, whose changes notify its agent until checked (by userid)
CREATE TABLE htbltickets (
    ticketid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    subject nvarchar(500) NOT NULL,
    description nvarchar(max) NULL,
    userid int NOT NULL,
    agentid int NULL,
    state nvarchar(100) NOT NULL DEFAULT N'Open',
    priority int NOT NULL DEFAULT 2,
    date datetime NULL
)
GO
CREATE TABLE htblnotes (
    noteid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ticketid int NOT NULL,
    userid int NULL,
    note nvarchar(max) NOT NULL,
    notetype int NOT NULL DEFAULT 0,
    date datetime NULL
)
GO
CREATE TABLE htblTicketTemplates (
    templateid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name nvarchar(250) NOT NULL,
    subject nvarchar(500) NOT NULL,
    description nvarchar(max) NULL
)
GO
ALTER TABLE htblHistory ADD ticketid int NULL
GO
ALTER TABLE htblHistory ADD userid int NULL
GO
ALTER TABLE htblHistory ADD date datetime NULL
GO
ALTER TABLE htblHistory ADD description nvarchar(500) NULL
GO
ALTER TABLE htblNotificationsChecked ADD userid int NULL
GO

-- Dashboard tabs (a user's, or global) and the widget pages each shows, in order
CREATE TABLE tsysDashboardTabs (
    TabID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TabName nvarchar(250) NOT NULL,
    TemplateID int NULL,
    IsGlobal bit NOT NULL DEFAULT 0,
    UserID int NULL
)
GO
CREATE TABLE tsysDashboardWidgets (
    WidgetID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TabID int NOT NULL,
    Widget nvarchar(250) NOT NULL,
    Position int NOT NULL DEFAULT 0
)
GO

-- SQL Server licences: the kinds of licence, and the one an instance is covered by (views.sql lists them)
CREATE TABLE tsysSqlLicenseTypes (
    LicenseType int NOT NULL PRIMARY KEY,
    LicenseTypeName nvarchar(150) NOT NULL
)
GO
ALTER TABLE tblSqlServers ADD Edition nvarchar(150) NULL
GO
ALTER TABLE tblSqlServers ADD LicenseType int NULL
GO
-- ==== end of the web console's scanning, helpdesk, asset and report tables ====
-- ==== Upgrade: the upgrade's new features and web tab controls, Azure's network interfaces ====
CREATE TABLE tsysNewFeatures (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(250), Description nvarchar(max), Icon nvarchar(250),
    Link nvarchar(500), MenuLink nvarchar(250), Version nvarchar(50), IsGated bit, PermissionId int
)
GO
CREATE TABLE tsysWebTabControls (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, TabID int, ControlID int, RowID int, ColumnID int, State nvarchar(max)
)
GO
CREATE TABLE tblAzureNetworkInterface (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, AzureVirtualMachineId int, AzureResourceGroupId int
)
GO
-- ==== end of the upgrade's block ====
-- ==== Web console: the helpdesk master ====
-- The helpdesk's switches: the helpdesk off, the keyboard shortcuts, the knowledge base (for agents only);
-- an agent's own switch of the shortcuts; the shortcuts' key codes by their number (1 to 11, as the
-- master's script numbers them)
ALTER TABLE htblHelpdeskSetup ADD disablehelpdesk bit NOT NULL DEFAULT 0
GO
ALTER TABLE htblHelpdeskSetup ADD shortcuts bit NOT NULL DEFAULT 0
GO
ALTER TABLE htblHelpdeskSetup ADD kbenabled bit NOT NULL DEFAULT 0
GO
ALTER TABLE htblHelpdeskSetup ADD kbagentonly bit NOT NULL DEFAULT 0
GO
ALTER TABLE htblagents ADD shortcuts bit NOT NULL DEFAULT 1
GO
CREATE TABLE htblShortcuts (
    ShortcutID int NOT NULL PRIMARY KEY,
    Code int NOT NULL
)
GO
-- The helpdesk header's look, one row: a custom header (one colour or a gradient, the text's colour and
-- shadow, the font, the name shown) and the logo, a file of helpdesk/logo/
CREATE TABLE htblheader (
    customheader bit NOT NULL DEFAULT 0, singlebg bit NOT NULL DEFAULT 1, colorbg nvarchar(50), colorgradient1 nvarchar(50),
    colorgradient2 nvarchar(50), colortext nvarchar(50), nameshadow bit NOT NULL DEFAULT 0, font nvarchar(100),
    showname bit NOT NULL DEFAULT 0, name nvarchar(250), logo nvarchar(250)
)
GO
-- The tickets' types (name, colour, an icon of helpdesk/icons/), the priorities' colours, a history entry's kind
ALTER TABLE htbltickets ADD typeid int NULL
GO
CREATE TABLE htblTicketTypes (
    typeid int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    name nvarchar(250) NOT NULL,
    color nvarchar(50) NULL,
    icon nvarchar(250) NULL
)
GO
CREATE TABLE htblPriorities (
    priority int NOT NULL PRIMARY KEY,
    color nvarchar(50) NULL
)
GO
ALTER TABLE htblHistory ADD typeid int NOT NULL DEFAULT 0
GO
-- The helpdesk calendar's events (RepeatType 0 once, 1 daily, 2 weekly, 3 monthly, 4 yearly) and their notices to
-- a user (userid): a change by changedby or a reminder (InfoType, LS.Enums.EventInfoType's numbers), due from
-- datechanged on and shown until the user checks it (htblEventInfoChecks)
CREATE TABLE htblSchedule (
    EventID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Title nvarchar(500) NOT NULL,
    StartDate datetime NOT NULL,
    AllDay bit NOT NULL DEFAULT 0,
    RepeatType int NOT NULL DEFAULT 0
)
GO
ALTER TABLE htblScheduleInfo ADD EventID int NULL
GO
ALTER TABLE htblScheduleInfo ADD userid int NULL
GO
ALTER TABLE htblScheduleInfo ADD changedby int NULL
GO
ALTER TABLE htblScheduleInfo ADD InfoType int NOT NULL DEFAULT 0
GO
ALTER TABLE htblScheduleInfo ADD datechanged datetime NULL
GO
-- ==== end of the helpdesk master's tables ====
