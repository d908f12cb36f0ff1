using System.Collections.Generic;
using PrineMex.Utilities.BaseClasses;

namespace PrineMex.Utilities.IpScanning;

/// <summary>
/// What one web server of an asset answered (one open HTTP or HTTPS port).
/// </summary>
public class HttpInfo
{
    public HTTPProtocol HttpProtocol { get; set; }
    public int Port { get; set; }
    public string Url { get; set; } = "";
    public string HttpTitle { get; set; } = "";

    /// <summary>
    /// The first value of the Server header.
    /// </summary>
    public string HttpServer { get; set; } = "";

    public List<string> HttpHeaderWwwAuthenticate { get; set; } = new List<string>();
    public List<string> Cookies { get; set; } = new List<string>();
    public List<string> HttpsCertificateIssuers { get; set; } = new List<string>();
    public List<string> HttpsCertificateSubjects { get; set; } = new List<string>();
    public string FaviconMd5 { get; set; } = "";
}
