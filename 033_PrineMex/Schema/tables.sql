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
