/*
 * Probes one HTTP or HTTPS port of a scanned asset and classifies the device from what the server
 * returns. ScanHttp adds an HttpInfo entry to the asset and sends one GET whose certificate
 * callback collects issuer and subject names. For most asset types it reads the start of the body
 * to get a page title, then reads headers from either the normal response or the error response a
 * WebException carries. The title, headers and certificate names then pass through a fixed chain
 * of detectors, several of which assign asset.AssetType, so a later match overrides an earlier
 * one. Raw data is copied into separate HTTP and HTTPS debug fields through
 * ExtraDebugInfoEx.SetDebugField.
 */
using PrineMex.BL;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.ELinq;
using PrineMex.Utilities.IpScanning;
using PrineMex.Utilities.Strings;
using PrineMex.Utilities.X500;
using PrineMex.BaseClasses;

internal static class HttpAssetDetector
{
    /// <summary>
    /// Compared against issuers only after all whitespace has been removed from the issuer, so this
    /// value itself contains no spaces.
    /// </summary>
    private static readonly string VsphereCaDistinguishedName = "dc=local,dc=vsphere,cn=ca";

    /// <summary>
    /// looksLikeWindows is only ever set to true here, never reset, so a caller can carry one flag
    /// across several ports. The method swallows all request failures and returns normally.
    /// </summary>
    public static void ScanHttp(
      int port,
      HTTPProtocol protocol,
      IScanningAsset asset,
      IScanConfig scanConfig,
      ref bool looksLikeWindows)
    {
      // The URL has no trailing slash, so later paths such as "/favicon.ico" or
      // "/DeviceInformationX" are appended directly after the port.
      string url = string.Format("{0}://{1}:{2}", protocol, asset.IpAddress, port);
      Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, string.Format("Scanning {0}:{1}", url, port));
      // A closed port returns before any HttpInfo is created, so asset.HttpData only holds entries
      // for ports that answered the TCP check.
      if (!asset.PortScanner.CheckOpenPortTcp(port))
        return;
      HttpInfo httpInfo = new HttpInfo()
      {
        HttpProtocol = protocol,
        Port = port,
        Url = url
      };
      // The entry is added before the request, so an open port that then fails the GET still
      // leaves a record with protocol, port and URL.
      asset.HttpData.Add(httpInfo);
      System.Net.WebResponse response = null;
      System.Net.Security.RemoteCertificateValidationCallback validationCallback = null;
      try
      {
        System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(url);
        // Returning true lets the handshake go ahead whatever the chain errors are. The body only
        // records names, and any exception inside it is swallowed so it cannot block the
        // connection.
        validationCallback = new System.Net.Security.RemoteCertificateValidationCallback((object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors) =>
        {
          try
          {
            if (certificate != null)
              ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPSCertificateSubject, certificate.ToString(), scanConfig);
            // Only certificates presented for this request are recorded. Names are normalized
            // first so that duplicate checks compare one common form.
            if (sender == httpWebRequest && certificate != null)
            {
              if (!string.IsNullOrWhiteSpace(certificate.Issuer))
              {
                string issuer = HttpAssetDetector.NormalizeDistinguishedName(certificate.Issuer);
                if (!httpInfo.HttpsCertificateIssuers.Contains(issuer))
                  httpInfo.HttpsCertificateIssuers.Add(issuer);
              }
              if (!string.IsNullOrWhiteSpace(certificate.Subject))
              {
                string subject = HttpAssetDetector.NormalizeDistinguishedName(certificate.Subject);
                if (!httpInfo.HttpsCertificateSubjects.Contains(subject))
                  httpInfo.HttpsCertificateSubjects.Add(subject);
              }
            }
          }
          catch
          {
          }
          return true;
        });
        httpWebRequest.ServerCertificateValidationCallback = validationCallback;
        httpWebRequest.Headers.Add("Upgrade-Insecure-Requests", "1");
        httpWebRequest.UserAgent = "Mozilla / 5.0(Windows NT 10.0; …) Gecko / 20100101 Firefox / 62.0";
        // Redirects are followed, so response.ResponseUri below is the final address and not the
        // one requested.
        httpWebRequest.MaximumAutomaticRedirections = 20;
        httpWebRequest.Proxy = null;
        httpWebRequest.KeepAlive = false;
        // The timeout is 20000 milliseconds, that is 20 seconds.
        httpWebRequest.Timeout = 20000;
        // A non-success status makes GetResponse throw WebException. The handler below keeps that
        // exception's response so its headers are still processed.
        response = httpWebRequest.GetResponse();
        // The body is read for HTTP unless the asset is already ESX, vCenter or Switch. For HTTPS,
        // only vCenter and Switch are skipped, so an ESX asset still gets its HTTPS body read.
        if (protocol == HTTPProtocol.Http && asset.AssetType != AssetTypes.ESX && (asset.AssetType != AssetTypes.vCenter && asset.AssetType != AssetTypes.Switch) || protocol == HTTPProtocol.Https && asset.AssetType != AssetTypes.vCenter && asset.AssetType != AssetTypes.Switch)
        {
          string body = string.Empty;
          using (System.IO.Stream responseStream = response.GetResponseStream())
          {
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(responseStream))
            {
              // The loop appends one read of up to 15360 characters at a time until the body
              // reaches 15360 or the stream ends. If a first read returns 10000 and the second
              // returns 15360, the body ends at 25360 characters.
              char[] chArray = new char[15361];
              do
              {
                int count = streamReader.Read(chArray, 0, 15360);
                if (count > 0)
                  body += new string(chArray, 0, count);
                else
                  break;
              }
              while (body.Length < 15360);
              if (protocol == HTTPProtocol.Http)
                ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPBODY, body.Trim(), scanConfig);
              else
                ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPSBODY, body.Trim(), scanConfig);
              httpInfo.HttpTitle = HttpAssetDetector.ExtractTitle(body).Trim();
            }
          }
          // Uses the post-redirect URI. A final path containing "/imm/" supplies the title "IMM"
          // only when the page gave none.
          if (response.ResponseUri.ToString().CaseInsensitiveContains("/imm/") && string.IsNullOrWhiteSpace(httpInfo.HttpTitle))
            httpInfo.HttpTitle = "IMM";
          Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Title for " + httpInfo.Url + ": " + httpInfo.HttpTitle);
          // Runs only inside the body-read branch, so assets skipped by the condition above are
          // never checked for a Cisco phone.
          HttpAssetDetector.CheckCiscoPhone(httpInfo.HttpTitle, asset, httpInfo.Url);
        }
        if (protocol == HTTPProtocol.Http)
          ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPRESPONSEURI, response.ResponseUri.ToString(), scanConfig);
        else
          ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPSRESPONSEURI, response.ResponseUri.ToString(), scanConfig);
      }
      catch (System.Net.WebException ex)
      {
        // For protocol errors such as a 401, this response still holds headers like
        // WWW-Authenticate. For other failures it is null and header processing is skipped.
        response = ex.Response;
      }
      catch
      {
      }
      try
      {
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Processing headers");
        if (response != null)
        {
          if (response.Headers != null)
          {
            if (protocol == HTTPProtocol.Http)
              ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPHEADERS, response.Headers.ToString(), scanConfig);
            else
              ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPSHEADERS, response.Headers.ToString(), scanConfig);
          }
          if (response.Headers != null)
          {
            // GetHeaderValues never returns null and merges duplicate values, so an empty set
            // writes an empty debug field and adds nothing.
            System.Collections.Generic.HashSet<string> authenticateValues = HttpAssetDetector.GetHeaderValues(response.Headers, "WWW-Authenticate");
            if (authenticateValues != null)
            {
              if (protocol == HTTPProtocol.Http)
                ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPWWWAuthenticate, string.Join("\r\n", authenticateValues), scanConfig);
              else
                ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPSWWWAuthenticate, string.Join("\r\n", authenticateValues), scanConfig);
              foreach (string str in authenticateValues)
              {
                if (!httpInfo.HttpHeaderWwwAuthenticate.Contains(str))
                {
                  httpInfo.HttpHeaderWwwAuthenticate.Add(str);
                  Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "www-Authenticate: " + str);
                }
              }
            }
            // Takes the first value the set yields. The array is empty when no Server header
            // exists, which leaves HttpServer unchanged.
            string[] array = System.Linq.Enumerable.ToArray<string>(HttpAssetDetector.GetHeaderValues(response.Headers, "server"));
            if (array.Length != 0 && array[0] != null)
            {
              httpInfo.HttpServer = array[0].Trim();
              Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Server: " + httpInfo.HttpServer);
            }
            foreach (string str in HttpAssetDetector.GetHeaderValues(response.Headers, "set-cookie"))
            {
              if (!httpInfo.Cookies.Contains(str))
              {
                httpInfo.Cookies.Add(str);
                Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cookie: " + httpInfo.HttpServer);
              }
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        Logger.DBG(ex, "Error during Get Http Info");
      }
      // The order matters. DetectEsxWebUi closes the response, so it must come after header
      // processing. Each of the VMware detectors can replace an AssetType set by the DSL router
      // check.
      HttpAssetDetector.DetectDslRouter(httpInfo, asset);
      HttpAssetDetector.ProcessCertificates(httpInfo, asset, scanConfig);
      HttpAssetDetector.DetectVmwareFromTitle(httpInfo.HttpTitle, asset);
      // Passes the response only so that DetectEsxWebUi can close it on every path.
      HttpAssetDetector.DetectEsxWebUi(asset.IpAddress, port, protocol, httpInfo.HttpTitle, asset, url, response);
      // Makes a second, independent request, so a favicon hash can be stored even when the main
      // request failed.
      HttpAssetDetector.ScanFavicon(httpInfo);
      if (!asset.SNMP)
      {
        // Needs the Server header to start with "microsoft-iis" and a ping TTL above 64 or equal
        // to 0. For example, TTL 128 sets the flag, but TTL 64 does not.
        if (string.Equals(MyStrings.Left(httpInfo.HttpServer, 13), "microsoft-iis", System.StringComparison.InvariantCultureIgnoreCase) && (asset.PingTTL > 64 || asset.PingTTL == 0))
          looksLikeWindows = true;
        // An exact Server value of "cisco-ios" marks the asset as a Cisco firewall. The
        // manufacturer is filled in only when none is known yet.
        if (string.Equals(httpInfo.HttpServer, "cisco-ios", System.StringComparison.InvariantCultureIgnoreCase))
        {
          asset.IsCisco = true;
          asset.AssetType = AssetTypes.Firewall;
          if (string.IsNullOrWhiteSpace(asset.Manufacturer))
          {
            asset.Manufacturer = "Cisco Systems";
            return;
          }
        }
        else if (httpInfo.HttpServer?.CaseInsensitiveContains("apache") == true && !httpInfo.HttpServer.CaseInsensitiveContains("(win32)"))
          asset.AssetType = AssetTypes.SAN;
      }
    }

    /// <summary>
    /// Rebuilds the name by joining DistinguishedName's RdnList with commas. If parsing throws, the
    /// original string is returned unchanged.
    /// </summary>
    private static string NormalizeDistinguishedName(string name)
    {
      try
      {
        return string.Join(",", new DistinguishedName(name).RdnList);
      }
      catch
      {
        return name;
      }
    }

    /// <summary>
    /// Header names are matched without regard to case. Values from every matching key are merged,
    /// and null or empty values are dropped. The result is never null, only possibly empty.
    /// </summary>
    private static System.Collections.Generic.HashSet<string> GetHeaderValues(
      System.Collections.Specialized.NameValueCollection headers,
      string headerName)
    {
      System.Collections.Generic.HashSet<string> hashSet = new System.Collections.Generic.HashSet<string>();
      foreach (string allKey in System.Linq.Enumerable.Where<string>(headers.AllKeys, key => string.Equals(key, headerName, System.StringComparison.InvariantCultureIgnoreCase)))
      {
        string[] values = headers.GetValues(allKey);
        if (values != null)
        {
          foreach (string str in values)
          {
            if (!string.IsNullOrEmpty(str))
              hashSet.Add(str);
          }
        }
      }
      return hashSet;
    }

    /// <summary>
    /// Any failure, such as a 404 thrown as WebException, leaves FaviconMd5 unchanged.
    /// AcceptAnyCertificate lets HTTPS requests proceed even with certificate errors.
    /// </summary>
    private static void ScanFavicon(HttpInfo httpInfo)
    {
      try
      {
        System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(httpInfo.Url + "/favicon.ico");
        httpWebRequest.ServerCertificateValidationCallback = HttpAssetDetector.AcceptAnyCertificate;
        httpWebRequest.Headers.Add("Upgrade-Insecure-Requests", "1");
        httpWebRequest.UserAgent = "Mozilla / 5.0(Windows NT 10.0; …) Gecko / 20100101 Firefox / 62.0";
        httpWebRequest.MaximumAutomaticRedirections = 20;
        httpWebRequest.Proxy = null;
        httpWebRequest.KeepAlive = false;
        httpWebRequest.Timeout = 20000;
        using (System.Net.WebResponse response = httpWebRequest.GetResponse())
        {
          using (System.IO.Stream responseStream = response.GetResponseStream())
            httpInfo.FaviconMd5 = HttpAssetDetector.ComputeMd5Hash(responseStream);
        }
      }
      catch (System.Exception)
      {
      }
    }

    /// <summary>
    /// BitConverter yields text like "D4-1D-8C"; removing the dashes and lowercasing gives 32
    /// lowercase hex characters for the 16-byte MD5 digest.
    /// </summary>
    private static string ComputeMd5Hash(System.IO.Stream stream)
    {
      using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        return System.BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
    }

    /// <summary>
    /// Tries to recognize the ESX host web client only for HTTPS pages with no title on assets not
    /// already ESX or vCenter. In every case the response passed in is closed before returning.
    /// </summary>
    private static void DetectEsxWebUi(
      string ipAddress,
      int port,
      HTTPProtocol protocol,
      string title,
      IScanningAsset asset,
      string url,
      System.Net.WebResponse response)
    {
      if (!string.IsNullOrEmpty(title) || asset.AssetType == AssetTypes.ESX || asset.AssetType == AssetTypes.vCenter || protocol != HTTPProtocol.Https)
      {
        response?.Close();
        return;
      }
      // An empty download is taken as no reply and is logged as the port being closed. A page is
      // accepted as ESX only if it contains the esxUiApp body marker.
      string loginPage = HttpUtils.DownloadString(url + "/ui/#/login");
      if (!string.IsNullOrEmpty(loginPage))
      {
        if (loginPage.Contains("<body ng-app=\"esxUiApp\""))
        {
          asset.AssetType = AssetTypes.ESX;
          Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware ESX");
        }
      }
      else
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, string.Format("Port {0} closed on {1}", port, ipAddress));
      // The response closes here when the early return above was not taken.
      if (response == null)
        return;
      response.Close();
    }

    /// <summary>
    /// The three welcome markers are checked in order and case-insensitively. Both ESX markers map
    /// to ESX, and the VC marker to vCenter; no match leaves AssetType unchanged.
    /// </summary>
    private static void DetectVmwareFromTitle(string title, IScanningAsset asset)
    {
      if (title != null && title.IndexOf("ID_EESX_Welcome", System.StringComparison.InvariantCultureIgnoreCase) > -1)
      {
        asset.AssetType = AssetTypes.ESX;
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware EESX");
      }
      else if (title != null && title.IndexOf("ID_ESX_Welcome", System.StringComparison.InvariantCultureIgnoreCase) > -1)
      {
        asset.AssetType = AssetTypes.ESX;
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware ESX");
      }
      else
      {
        if (title == null || title.IndexOf("ID_VC_Welcome", System.StringComparison.InvariantCultureIgnoreCase) <= -1)
          return;
        asset.AssetType = AssetTypes.vCenter;
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware vCenter");
      }
    }

    /// <summary>
    /// Matches when any WWW-Authenticate value contains "dsl router" in any case, for example Basic
    /// realm="DSL Router".
    /// </summary>
    private static void DetectDslRouter(HttpInfo httpInfo, IScanningAsset asset)
    {
      if (!System.Linq.Enumerable.Any<string>(httpInfo.HttpHeaderWwwAuthenticate, header => header.ToLowerInvariant().Contains("dsl router")))
        return;
      asset.AssetType = AssetTypes.Router;
      Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "DSL router");
    }

    /// <summary>
    /// Every collected issuer is checked. Each matching branch sets ESX, so several matches give
    /// the same result. A null or empty issuer list only logs the section header.
    /// </summary>
    private static void ProcessCertificates(
      HttpInfo httpInfo,
      IScanningAsset asset,
      IScanConfig scanConfig)
    {
      try
      {
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Processing certificates");
        if (httpInfo.HttpsCertificateIssuers.Count > 0)
          ExtraDebugInfoEx.SetDebugField(ref asset.DebugInfo.CustHTTPSCertificateIssuers, string.Join("\r\n", httpInfo.HttpsCertificateIssuers), scanConfig);
        foreach (string certificateIssuer in httpInfo.HttpsCertificateIssuers)
        {
          Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Certificate issuer: " + certificateIssuer);
          // This branch is a whole-string comparison, unlike the substring searches below. It
          // therefore only matches if normalization produces exactly this text.
          if (string.Equals(certificateIssuer, "o=vmware installer", System.StringComparison.InvariantCultureIgnoreCase))
          {
            asset.AssetType = AssetTypes.ESX;
            Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware installer");
          }
          else if (certificateIssuer.IndexOf("OU=VMware ESX Server Certificate", System.StringComparison.InvariantCultureIgnoreCase) > -1)
          {
            asset.AssetType = AssetTypes.ESX;
            Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware ESX");
          }
          else if (certificateIssuer.IndexOf("OU=VMware Engineering", System.StringComparison.InvariantCultureIgnoreCase) > -1)
          {
            asset.AssetType = AssetTypes.ESX;
            Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "VMware Engineering");
          }
          else if (HttpAssetDetector.IsVsphereCertificate(certificateIssuer))
          {
            asset.AssetType = AssetTypes.ESX;
            Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "vsphere");
          }
        }
      }
      catch (System.Exception ex)
      {
        Logger.DBG(ex, "Error during process Certificates");
      }
    }

    /// <summary>
    /// Skips the probe only when a title exists and does not contain "cisco". An empty title still
    /// triggers it, since such a page could be a phone.
    /// </summary>
    private static void CheckCiscoPhone(string title, IScanningAsset asset, string url)
    {
      if (!string.IsNullOrEmpty(title) && MyStrings.InStr(title.ToLowerInvariant(), "cisco") <= -1)
        return;
      try
      {
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Checking Cisco phone");
        string str = HttpUtils.DownloadString(url + "/DeviceInformationX");
        if (!string.IsNullOrEmpty(str))
        {
          try
          {
            // XML is tried first. If it fails, the same body is parsed as HTML and a second page
            // is fetched for network details; the HTML results are not used to decide anything
            // further.
            if (HttpAssetDetector.ParseCiscoPhoneXml(str, asset))
              return;
            HttpAssetDetector.ParseCiscoPhoneHtml(str, asset, "DeviceInformation");
            HttpAssetDetector.ParseCiscoPhoneHtml(HttpUtils.DownloadString(url + "/NetworkConfiguration"), asset, "NetworkConfiguration");
            return;
          }
          catch (System.Exception ex)
          {
            Logger.DBG(ex, "Error during check cisco phone");
            return;
          }
        }
        Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, "No reply from " + url + "/DeviceInformationX");
      }
      catch
      {
      }
    }

    /// <summary>
    /// Selects table rows of the form whose action equals formAction. Finding no rows returns false
    /// and leaves the asset untouched. Any rows found mark the asset as a Cisco IP phone even if no
    /// label matches.
    /// </summary>
    private static bool ParseCiscoPhoneHtml(string html, IScanningAsset asset, string formAction)
    {
      try
      {
        HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
        htmlDocument.LoadHtml(html);
        HtmlAgilityPack.HtmlNodeCollection htmlNodeCollection = htmlDocument.DocumentNode.SelectNodes("//form[@action='" + formAction + "']/table/tr");
        if (htmlNodeCollection.IsNullOrEmpty<HtmlAgilityPack.HtmlNode>())
          return false;
        asset.AssetType = AssetTypes.IPPhone;
        asset.Manufacturer = "Cisco Systems";
        foreach (HtmlAgilityPack.HtmlNode htmlNode1 in htmlNodeCollection)
        {
          try
          {
            if (htmlNode1.ChildNodes.Count >= 2)
            {
              // Labels are lowercased and have spaces removed, so "MAC Address" becomes
              // "macaddress" and "Product ID" becomes "productid".
              string lowerInvariant = htmlNode1.ChildNodes[0].InnerText?.ToLowerInvariant().Replace(" ", string.Empty);
              HtmlAgilityPack.HtmlNode htmlNode2 = htmlNode1.ChildNodes[1];
              // Newlines inside the value cell are removed after trimming. Rows with a blank label
              // or blank value are skipped.
              string str = ((htmlNode2 != null ? htmlNode2.InnerText : null) ?? string.Empty).Trim().Replace("\n", string.Empty).Replace("\r", string.Empty);
              if (!string.IsNullOrWhiteSpace(lowerInvariant) && !string.IsNullOrWhiteSpace(str))
              {
                switch (lowerInvariant)
                {
                  case "macaddress":
                    // A MAC from HTML is stored only when the asset has no MAC addresses yet, so
                    // earlier MACs are kept.
                    if (!asset.MacAddresses.IsNullOrEmpty<string>())
                      continue;
                    asset.MacAddresses.AddFirst(str);
                    Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco MAC: " + asset.Mac);
                    continue;
                  case "hostname":
                    asset.AssetName = str;
                    Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco hostname: " + asset.AssetName);
                    continue;
                  case "serialnumber":
                    asset.SerialNumber = str;
                    Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco serial: " + asset.SerialNumber);
                    continue;
                  case "productid":
                    asset.Model = str;
                    Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco model: " + asset.Model);
                    continue;
                  default:
                    continue;
                }
              }
              else
                continue;
            }
            else
              continue;
          }
          catch (System.Exception)
          {
          }
        }
        // An exception in one row is swallowed for that row alone, and the method still reports
        // success.
        return true;
      }
      catch (System.Exception ex)
      {
        Logger.DBG("Error parsing Cisco Phone HTML: " + ex.Message);
        return false;
      }
    }

    /// <summary>
    /// Returns false when the text is not valid XML or has no DeviceInformation element;
    /// CheckCiscoPhone then falls back to HTML parsing.
    /// </summary>
    private static bool ParseCiscoPhoneXml(string xml, IScanningAsset asset)
    {
      try
      {
        // With XmlResolver set to null, external DTDs and entities referenced in the document are
        // not fetched.
        System.Xml.XmlDataDocument xmlDataDocument = new System.Xml.XmlDataDocument()
        {
          XmlResolver = null
        };
        xmlDataDocument.LoadXml(xml);
        System.Xml.XmlNodeList elementsByTagName = xmlDataDocument.GetElementsByTagName("DeviceInformation");
        if (elementsByTagName.Count <= 0 || elementsByTagName[0] == null)
          return false;
        System.Xml.XmlNodeList childNodes = elementsByTagName[0].ChildNodes;
        asset.AssetType = AssetTypes.IPPhone;
        asset.Manufacturer = "Cisco Systems";
        foreach (System.Xml.XmlNode xmlNode in childNodes)
        {
          try
          {
            switch (MyStrings.LCase(xmlNode.Name))
            {
              case "macaddress":
                string macAddress = xmlNode.InnerText;
                // Unlike the HTML path, an XML MAC is added at the front even when the asset
                // already has MAC addresses.
                asset.MacAddresses.AddFirst(macAddress);
                Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco MAC: " + asset.Mac);
                break;
              case "hostname":
                asset.AssetName = xmlNode.InnerText;
                Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco hostname: " + asset.AssetName);
                break;
              case "serialnumber":
                asset.SerialNumber = xmlNode.InnerText;
                Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco serial: " + asset.SerialNumber);
                break;
              case "modelnumber":
                asset.Model = xmlNode.InnerText;
                Logger.LogSection(LogSection.SystemScanning, LogLevel.Verbose, asset, "Cisco model: " + asset.Model);
                break;
            }
          }
          catch (System.Exception)
          {
          }
        }
        return true;
      }
      catch (System.Exception ex)
      {
        Logger.DBG("Could not parse Cisco Phone response as XML: " + ex.Message + ". Try to parse it as HTML.");
        return false;
      }
    }

    /// <summary>
    /// Returns the text between the first "&lt;title&gt;" and the first "&lt;/title&gt;", matched
    /// without regard to case, or empty if either is missing or out of order.
    /// </summary>
    private static string ExtractTitle(string html)
    {
      // Both indexes are shifted by one, so 0 means not found. For "<title>Hi</title>", titleStart
      // is 1 and titleEnd is 10, which gives Substring(7, 2) = "Hi".
      int titleStart = html.IndexOf("<title>", System.StringComparison.InvariantCultureIgnoreCase) + 1;
      if (titleStart <= 0)
        return string.Empty;
      int titleEnd = html.IndexOf("</title>", System.StringComparison.InvariantCultureIgnoreCase) + 1;
      return titleStart != 0 && titleEnd != 0 && titleEnd > titleStart ? html.Substring(titleStart + 7 - 1, titleEnd - titleStart - 7) : string.Empty;
    }

    /// <summary>
    /// All whitespace is removed before the substring search. For example, "DC=local, DC=vsphere,
    /// CN=CA" becomes "DC=local,DC=vsphere,CN=CA" and matches regardless of case, but the same
    /// parts in a different order do not.
    /// </summary>
    private static bool IsVsphereCertificate(string issuer)
    {
      return new string(System.Linq.Enumerable.ToArray<char>(System.Linq.Enumerable.Where<char>(issuer, c => !char.IsWhiteSpace(c)))).IndexOf(HttpAssetDetector.VsphereCaDistinguishedName, System.StringComparison.InvariantCultureIgnoreCase) > -1;
    }

    /// <summary>
    /// Returns true for every certificate and every policy error, so a TLS connection proceeds
    /// regardless of how the server's certificate validates.
    /// </summary>
    internal static bool AcceptAnyCertificate(
      object sender,
      System.Security.Cryptography.X509Certificates.X509Certificate certificate,
      System.Security.Cryptography.X509Certificates.X509Chain chain,
      System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        return true;
    }
}
