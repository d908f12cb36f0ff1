-- The database's stored procedures, created by the service's UpgradeManager (resource "procedures").
-- Batches are cut at lines holding only GO; the script ends with a GO line. None yet.
GO
