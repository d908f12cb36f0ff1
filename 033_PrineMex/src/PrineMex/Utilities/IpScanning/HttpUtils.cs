using System;
using System.IO;
using System.Net;
using PrineMex.Logging;

namespace PrineMex.Utilities.IpScanning;

public static class HttpUtils
{
    /// <summary>
    /// The body of a GET of url, within 20 seconds, without a proxy and whatever the server's
    /// certificate (scanned devices mostly have their own); null when it fails.
    /// </summary>
    public static string DownloadString(string url)
    {
        try
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = null;
            request.Timeout = 20000;
            request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
        catch (Exception ex)
        {
            Logger.DBG(ex, "Could not download " + url);
            return null;
        }
    }
}
