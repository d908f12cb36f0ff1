using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using PrineMex.DL.Infrastructure;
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
            var db = DB.Instance;
            db.ExecuteNonQuery("INSERT INTO tsyserrors (Errortype, Errortext, Servername, Added) VALUES (@type, @text, @server, GETDATE())",
                db.NewDBParameter("@type", type), db.NewDBParameter("@text", text), db.NewDBParameter("@server", server));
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
            var db = DB.Instance;
            db.ExecuteNonQuery(conn, "INSERT INTO tblAssetErrors (AssetID, Errortype, Errortext, Section, Added) VALUES (@id, @type, @text, @section, GETDATE())",
                db.NewDBParameter("@id", assetId), db.NewDBParameter("@type", type), db.NewDBParameter("@text", text), db.NewDBParameter("@section", section));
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
}
