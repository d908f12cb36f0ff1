/*
 * Contract for a cleanup step run against a caller-supplied database connection.
 */
using System.Data;

internal interface IDatabaseCleanup
{
	void CleanupDatabase(IDbConnection connection);
}
