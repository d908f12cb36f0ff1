-- The database's views, created by the service's UpgradeManager after the tables (resource "views").
-- Batches are cut at lines holding only GO; the script ends with a GO line.
GO

-- ==== Web console: scanning, helpdesk, asset and report pages ====
-- The SQL Server instances with the licence that covers each, and those that none covers
CREATE VIEW web50SQLlicenses AS
SELECT a.AssetID, a.AssetName, s.version, s.spLevel, s.Edition, t.LicenseTypeName
FROM tblSqlServers s JOIN tblAssets a ON a.AssetID = s.AssetID LEFT JOIN tsysSqlLicenseTypes t ON t.LicenseType = s.LicenseType
GO
CREATE VIEW web50SQLLicensesMissing AS
SELECT a.AssetID, a.AssetName, s.version, s.Edition
FROM tblSqlServers s JOIN tblAssets a ON a.AssetID = s.AssetID
WHERE s.LicenseType IS NULL
GO
-- ==== end of the web console's views ====
