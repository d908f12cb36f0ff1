-- The rows a new database starts with, added by the service's UpgradeManager (resource "populatedata").
-- Batches are cut at lines holding only GO; the script ends with a GO line.

-- The Administrator role holds every permission (LS.Enums.Permission 1 to 20); it gets its members
-- in the website's user settings.
INSERT INTO tsysRoles (Name) VALUES (N'Administrator')
GO

INSERT INTO tsysRolePermissions (RoleID, PermissionID)
SELECT RoleID, 1 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 2 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 3 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 4 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 5 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 6 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 7 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 8 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 9 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 10 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 11 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 12 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 13 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 14 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 15 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 16 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 17 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 18 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 19 FROM tsysRoles WHERE Name = N'Administrator' UNION ALL
SELECT RoleID, 20 FROM tsysRoles WHERE Name = N'Administrator'
GO

-- ===== Scanning service: the rows its code expects to find =====
-- The settings row; its schema version is the one UpgradeManager upgrades to (TargetSchemaVersion), so a
-- database made by these scripts counts as current.
INSERT INTO tsysConfig (Config, Schemaversion) VALUES (1, 800)
GO

-- The asset types, one row per number of PrineMex.Utilities.BaseClasses.AssetTypes
INSERT INTO tsysAssetTypes (AssetType, AssetTypename) VALUES
(-1, N'Windows'), (0, N'Unknown'), (1, N'Printer'), (2, N'Router'), (3, N'Device'), (4, N'Switch'), (5, N'Firewall'),
(6, N'NetworkDevice'), (7, N'NetworkPrintServer'), (8, N'NonregisteredDevice'), (9, N'UnclassifiedNonWindows'), (10, N'Unix'),
(11, N'Linux'), (12, N'XenServer'), (13, N'Mac'), (14, N'CitrixPool'), (15, N'VmwareGuest'), (16, N'VMwareVirtualPlatform'),
(17, N'vCenter'), (18, N'VMware'), (19, N'VoIPPhone'), (20, N'SipGateway'), (21, N'IPCamera'), (22, N'Nas'), (23, N'SAN'),
(24, N'iLO'), (25, N'WebServer'), (26, N'MailServer'), (27, N'FtpServer'), (28, N'Sonos'), (29, N'Chromecast'),
(30, N'ChromecastDisplay'), (31, N'ChromecastGoogleTv'), (32, N'ComputerAws'), (33, N'Datacenter'), (68, N'iDevice'),
(92, N'HyperVGuestComputer'), (200, N'ChromeOS'), (208, N'Monitor')
GO

-- The wait-time rows the code asks for by number: warranty (69) and its retry (70), Active (Mode 0); the Hyper-V (85) and
-- Windows cluster log (86) sections, Default (Mode 8). WaitDays 0 scans them on every scan.
INSERT INTO tsysWaitTime (ID, Name, WaitDays, Mode) VALUES
(69, N'warranty', 0, 0), (70, N'warrantyretry', 0, 0), (85, N'hyperv', 0, 8), (86, N'windowsclusterlog', 0, 8)
GO
-- ===== End of the scanning service's rows =====

-- ==== Web console: configuration pages ====
-- The helpdesk's setup row
INSERT INTO htblHelpdeskSetup (ID, AcceptMailFromUnknownUsers) VALUES (1, 0)
GO
-- ==== end of the web console's configuration rows ====

-- ==== Web console: scanning, helpdesk, asset and report pages ====
-- The assets' states and the kinds of SQL Server licence
INSERT INTO tblState (State, Statename) VALUES (1, N'Active'), (2, N'Non-active')
GO
INSERT INTO tsysSqlLicenseTypes (LicenseType, LicenseTypeName) VALUES (1, N'Per core'), (2, N'Server + CAL')
GO
-- ==== end of the web console's scanning, helpdesk, asset and report rows ====
-- ==== Web console: the helpdesk master: the header's look, the default one ====
INSERT INTO htblheader (customheader) VALUES (0)
GO
