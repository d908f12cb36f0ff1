using System.Data;
using System.Web;

namespace LS.CF
{
    /// <summary>
    /// The shares deployment packages are copied from (deployment/PackageShareActions.aspx): the
    /// default one (tsysConfig) and an IP location's own (tsysIPLocations, by locationid). A password
    /// is stored as given, without its key hash, for the scanning service to encrypt it; "*****"
    /// keeps the stored one.
    /// </summary>
    public static class PackageShares
    {
        /// <summary>
        /// action=editshare or editsharelocation: the share to show, or, posted, saves it and answers
        /// as JSON (Error, Emsg); a share or user name left empty, or an unknown location, is refused.
        /// </summary>
        public static void Load(ref DataRow packageShare, ref bool passwordEmpty, ref DataRow currentIPLocation)
        {
            var request = HttpContext.Current.Request;
            var location = (request["action"] ?? string.Empty).ToLowerInvariant() == "editsharelocation";
            int.TryParse(request["locationid"], out var id);
            var rows = location ? DB.ExecuteDataset("SELECT * FROM tsysIPLocations WHERE LocationID = @id", DB.NewDBParameter("@id", id)).Rows
                : DB.ExecuteDataset("SELECT DefaultPackageShare, DefaultShareUsername, DefaultSharePassword FROM tsysConfig").Rows;
            if (rows.Count == 0)
            {
                General.Answer(location ? "The IP location was not found." : "The configuration was not found.");
            }

            if (request.HttpMethod != "POST")
            {
                currentIPLocation = packageShare = rows[0];
                passwordEmpty = string.IsNullOrEmpty(rows[0][location ? "SharePassword" : "DefaultSharePassword"] as string);
                return;
            }

            var share = request.Form[location ? "sharePackage" : "share"]?.Trim();
            var user = request.Form[location ? "shareUsername" : "name"]?.Trim();
            var password = request.Form[location ? "sharePassword" : "password"];
            if (string.IsNullOrEmpty(share) || string.IsNullOrEmpty(user))
            {
                General.Answer(string.IsNullOrEmpty(share) ? "Please enter a package share." : "Please enter the share's user name.");
            }

            var keep = password == "*****";
            DB.Execute(location ? "UPDATE tsysIPLocations SET PackageShare = @share, ShareUsername = @user" + (keep ? string.Empty : ", SharePassword = @password, ShareKeyHash = NULL") + " WHERE LocationID = @id"
                    : "UPDATE tsysConfig SET DefaultPackageShare = @share, DefaultShareUsername = @user" + (keep ? string.Empty : ", DefaultSharePassword = @password, DefaultShareKeyHash = NULL"),
                DB.NewDBParameter("@share", share), DB.NewDBParameter("@user", user), DB.NewDBParameter("@password", password ?? string.Empty), DB.NewDBParameter("@id", id));
            General.Answer(null);
        }
    }
}
