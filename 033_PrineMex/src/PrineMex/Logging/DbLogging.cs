using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Logging;

/// <summary>
/// Errors kept in the database: the service's own in tsyserrors, an asset's in tblAssetErrors.
/// A failure to write one goes to the log only.
/// </summary>
public static class DbLogging
{
    public static void LogToDB(ScanningErrorType type, string text, string server)
    {
        try
        {
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["ralvorix"].ConnectionString))
            {
                conn.Open();
                Execute(conn, "INSERT INTO tsyserrors (Errortype, Errortext, Servername, Added) VALUES (@type, @text, @server, GETDATE())",
                    ("@type", (int)type), ("@text", text), ("@server", server));
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error logging to the database: " + type + " " + text, ex);
        }
    }

    public static void LogAssetError(AssetErrorType type, int assetId, string text, IDbConnection conn, string section = "")
    {
        try
        {
            Execute(conn, "INSERT INTO tblAssetErrors (AssetID, Errortype, Errortext, Section, Added) VALUES (@id, @type, @text, @section, GETDATE())",
                ("@id", assetId), ("@type", (int)type), ("@text", text), ("@section", section));
        }
        catch (Exception ex)
        {
            Logger.Error("Error logging asset error " + type + " for asset " + assetId, ex);
        }
    }

    /// <summary>
    /// The file of the calling code, which names a connection in the connection log.
    /// </summary>
    public static string GetFileName([CallerFilePath] string path = "") => Path.GetFileName(path.Replace('\\', '/'));

    private static void Execute(IDbConnection conn, string sql, params (string Name, object Value)[] parameters)
    {
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                var p = cmd.CreateParameter();
                p.ParameterName = name;
                p.Value = value ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }

            cmd.ExecuteNonQuery();
        }
    }
}
