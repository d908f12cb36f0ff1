using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI.HtmlControls;
using LS.Controllers;
using LS.Enums;

namespace LS.CF
{
    /// <summary>
    /// The licence key page (configuration/LicenseSaveKey.aspx).
    /// </summary>
    public static class LicenseSaveKey
    {
        /// <summary>
        /// Shows the stored key in licensekey. A post saves the key it holds (the setting "license")
        /// and answers as the console's actions do, as JSON: Error and Emsg, the licence check's verdict
        /// on the key; a post without a key is refused and changes nothing.
        /// </summary>
        public static void Load(ref HtmlTextArea licensekey)
        {
            var context = HttpContext.Current;
            if (context.Request.HttpMethod == "POST")
            {
                var key = context.Request.Form["licensekey"];
                var refused = string.IsNullOrWhiteSpace(key) ? "Please enter a license key." : Save(key);
                context.Response.Write(new JavaScriptSerializer().Serialize(new { Error = refused != null, Emsg = refused ?? "The license key was saved." }));
                context.Response.End();
            }

            licensekey.Value = ConfigManager.Setting("license").Value;
        }

        /// <summary>
        /// Stores the key as the setting "license" and checks it anew: null when the licence takes it,
        /// else why it does not.
        /// </summary>
        internal static string Save(string key)
        {
            var setting = ConfigManager.Setting("license");
            setting.Value = key.Trim();
            setting.Save();
            CacheController.Remove(CacheItem.License);
            var status = ((License)CacheController.GetFromCache(CacheItem.License)).Status;
            return status == LicenseStatus.ValidKey ? null : status == LicenseStatus.ExpiredKey ? "The license key has expired." : "The license key is not valid.";
        }
    }
}
