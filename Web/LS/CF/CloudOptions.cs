using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using LS.Enums;
using LS.Enums.Cloud;
using LS.Models;
using LS.Models.Cloud;
using LS.Models.ViewModels;
using Ralvorix.Web.APIInterface;

namespace LS.CF
{
    /// <summary>
    /// The actions of the cloud link page (configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx).
    /// </summary>
    public static class CloudOptions
    {
        /// <summary>
        /// The dialogs that the page itself shows when asked for them (not posted back).
        /// </summary>
        private static readonly string[] Dialogs = { "confirmunlinkinstallation", "confirmretryinitialpush", "checkprerequisites", "addcloudconfiguration" };

        /// <summary>
        /// For a dialog, what it shows: the scanning servers to sync with, the link checks and the
        /// cloud's sign-in code (or why the cloud gave none). Every other action answers as JSON
        /// (Error, Emsg, ReturnValue, ReturnValues, AddedRows): the results of the link checks, the
        /// change of sync server and the link's state come from the database; what needs the cloud
        /// answers the cloud's refusal.
        /// </summary>
        public static CloudOptionsViewModel LoadActions()
        {
            User.Current().CheckRoleRedirect(Permission.Configuration);
            var context = HttpContext.Current;
            var request = context.Request;
            var action = request["action"];
            var model = new CloudOptionsViewModel
            {
                LoginEndPoint = CloudApi.LoginEndPoint,
                LecWebsite = CloudApi.LoginEndPoint,
                ScanServers = DB.ExecuteDataset("SELECT Servername FROM tsysASServers ORDER BY Servername").AsEnumerable().Select(row => new ScanServer { ServerName = row.Field<string>("Servername") }).ToList(),
                PrerequisitesList = ItAssetDataPlatformPrerequisite.All.Select(check => new PrerequisiteObject { Number = check.Number, Name = check.Name, ErrorMessage = HttpUtility.HtmlEncode(Check(check)) }).ToList(),
            };
            if (!((Page)context.Handler).IsPostBack && Dialogs.Contains(action))
            {
                if (action == "addcloudconfiguration")
                {
                    model.Error = Cloud("getusercode", out var code);
                    model.UserCode = code;
                }

                return model;
            }

            var config = CloudConfigOverview.Read();
            var server = request["servername"] ?? request["serverName"];
            object answer;
            switch (action)
            {
                case "checkprerequisiteresults":
                    answer = new { Error = false, ReturnValues = new { }, AddedRows = model.PrerequisitesList.Select(check => new[] { check.Number.ToString(), check.ErrorMessage.Length == 0 ? "0" : "1" }) };
                    break;
                case "retryprerequisitechecks":
                case "disablerefreshtokenpopup":
                    answer = new { Error = false };
                    break;
                case "showrefreshtokenpopup":
                    answer = new { Error = false, ReturnValues = new { ShowToken = false, CloudConfigStatus = config?.Status ?? -1, CloudConfigFeedback = string.Empty } };
                    break;
                case "checkprerequisites":
                    var failed = model.PrerequisitesList.FirstOrDefault(check => check.ErrorMessage.Length > 0);
                    server = server ?? request["scanServerSelect"] ?? (model.ScanServers.Count == 1 ? model.ScanServers[0].ServerName : null);
                    answer = Answer(failed != null ? HttpUtility.HtmlDecode(failed.ErrorMessage) : Known(model, server), server);
                    break;
                case "changeconfigserver":
                    var refused = config == null ? "The installation is not linked with " + Utility.Constants.CloudPlatformSiteAndNonParticularNoun + "." : Known(model, server);
                    if (refused == null)
                    {
                        DB.Execute("UPDATE tsysCloudConfiguration SET ScanningServerName = @server", DB.NewDBParameter("@server", server));
                    }

                    answer = Answer(refused, server);
                    break;
                case "savecloudconfig":
                case "addcloudconfiguration":
                    answer = Answer(Known(model, server) ?? (string.IsNullOrWhiteSpace(request["displayName"]) ? "Please enter a display name." : Cloud(action, out _)), null);
                    break;
                default:
                    answer = Answer(action == null ? "No action was given." : Cloud(action, out _), null);
                    break;
            }

            context.Response.Write(new JavaScriptSerializer().Serialize(answer));
            return model;
        }

        /// <summary>
        /// Runs a link check; empty when it passes, else why it fails. Both need the cloud to answer.
        /// </summary>
        private static string Check(ItAssetDataPlatformPrerequisite check)
        {
            return Cloud(check == ItAssetDataPlatformPrerequisite.WebsiteInternetAccess ? "ping" : "pingscanserver", out _) ?? string.Empty;
        }

        /// <summary>
        /// Null for a scanning server of the installation; else why the name is refused.
        /// </summary>
        private static string Known(CloudOptionsViewModel model, string server)
        {
            return string.IsNullOrEmpty(server) ? "Please select a scanning server." : model.ScanServers.Any(known => known.ServerName == server) ? null : "Scanning server " + server + " was not found.";
        }

        /// <summary>
        /// Sends a request to the cloud: null with its answer, or why it failed.
        /// </summary>
        private static string Cloud(string request, out string answer)
        {
            answer = null;
            try
            {
                answer = CloudApi.Request(request);
                return null;
            }
            catch (CloudApiException e)
            {
                return e.Message;
            }
        }

        private static object Answer(string refused, string value)
        {
            return new Dictionary<string, object> { { "Error", refused != null }, { "Emsg", refused ?? string.Empty }, { "ReturnValue", value } };
        }
    }
}
