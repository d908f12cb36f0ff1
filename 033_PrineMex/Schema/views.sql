-- The database's views, created by the service's UpgradeManager after the tables (resource "views").
-- Batches are cut at lines holding only GO; the script ends with a GO line. None yet.
GO
