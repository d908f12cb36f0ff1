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
    inactive bit NOT NULL DEFAULT 0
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
    Version nvarchar(50) NULL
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
    AssetName nvarchar(150) NOT NULL,
    Exclude bit NOT NULL DEFAULT 0
)
GO

-- ==== Web console: top bar, menus, first run, cloud link and licence pages ====

-- Scanning servers: the service's report (LastSeen, with the computers it has scanned) and its auto-update (0 off)
ALTER TABLE tsysASServers ADD LastSeen datetime NULL
GO
ALTER TABLE tsysASServers ADD TotalProcessed int NULL
GO
ALTER TABLE tsysASServers ADD AutoUpdateType int NULL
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

-- The scanning service's scans in progress and its queue of targets (type 1 or 2: an asset id)
CREATE TABLE tsysCurrentScans (
    ScanID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Target nvarchar(250) NOT NULL,
    Scanserver nvarchar(150) NULL,
    Priority int NULL,
    ScanType int NULL,
    IPAddress nvarchar(50) NULL
)
GO

CREATE TABLE tsysScanQueue (
    ScanTarget nvarchar(250) NOT NULL,
    Type int NOT NULL,
    Servername nvarchar(150) NULL
)
GO

-- ==== end of the web console's top bar, menus, first run, cloud link and licence tables ====
