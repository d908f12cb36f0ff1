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
