namespace PrineMex.Utilities.Sql;

/// <summary>
/// The database server's engine, as SERVERPROPERTY('EngineEdition') numbers it; Unsupported when
/// the database is no SQL Server.
/// </summary>
public enum SqlServerEngines
{
    Unsupported = 0,
    Personal = 1,
    Standard = 2,
    Enterprise = 3,
    Express = 4,
    SqlDatabase = 5,
    Synapse = 6,
    ManagedInstance = 8,
    SqlEdge = 9
}
