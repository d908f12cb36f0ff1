/*
 * Decides whether a network asset is a VoIP phone or a SIP gateway and fills in its type, maker
 * and model. IdentifyPhone first looks for vendor markers in web server headers, then in HTTP
 * authentication realms. Only when neither matches does it send a SIP OPTIONS probe through
 * ScanSIP. ScanSIP returns a SipScanResult holding the reply's protocol version, User-Agent and
 * Server values, or else a failure status. IdentifyPhone then picks the asset type from whichever
 * of those values is present first.
 */
using PrineMex.BL;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Strings;
using PrineMex.BaseClasses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

internal static class SipPhoneIdentifier
{
    /// <summary>
    /// Returns true as soon as one rule classifies the asset, so earlier rules take precedence;
    /// false means nothing matched, including when the probe got no usable reply.
    /// </summary>
    public static bool IdentifyPhone(IScanningAsset scanningAsset, IScanConfig scanConfig, IDateTimeService dateTimeService, List<string> webServerHeaders, List<string> webServerAuthResponse)
    {
        foreach (var wserver in webServerHeaders)
        {
            // A Snom marker always overwrites the manufacturer but keeps an existing model.
            if (wserver.CaseInsensitiveContains("snom phone") || wserver.CaseInsensitiveContains("snom technology") || wserver.CaseInsensitiveContains("snom voip"))
            {
                scanningAsset.AssetType = AssetTypes.VoIPPhone;
                if (string.IsNullOrEmpty(scanningAsset.Model)) scanningAsset.Model = "Snom";
                scanningAsset.Manufacturer = "Snom Technology AG";

                return true;
            }
        }

        foreach (var authResponse in webServerAuthResponse)
        {
            if (authResponse.ToLowerInvariant().StartsWith("basic realm=\"enterprise ip phone "))
            {
                scanningAsset.AssetType = AssetTypes.VoIPPhone;
                if (string.IsNullOrEmpty(scanningAsset.Manufacturer)) scanningAsset.Manufacturer = "Yealink";
                // 33 is the length of the matched realm prefix, so the model is taken from the
                // text after it, trimmed and with quotes removed; an existing model is replaced.
                scanningAsset.Model = MyStrings.Mid(authResponse, 33).Trim();
                scanningAsset.Model = scanningAsset.Model?.Replace("\"", "");
                return true;
            }

            if (authResponse.ToLowerInvariant().StartsWith("basic realm=\"aastra "))
            {
                // If building the model throws, the empty catch lets this realm fall through to
                // the generic ip phone check below.
                try
                {
                    scanningAsset.AssetType = AssetTypes.VoIPPhone;
                    if (string.IsNullOrEmpty(scanningAsset.Manufacturer)) scanningAsset.Manufacturer = "Aastra";
                    // 20 is the length of the matched Aastra prefix; the remaining text is stored
                    // with Aastra in front of it.
                    scanningAsset.Model = MyStrings.Mid(authResponse, 20).Trim();
                    scanningAsset.Model = scanningAsset.Model?.Replace("\"", "");
                    scanningAsset.Model = "Aastra " + scanningAsset.Model;
                    return true;
                }
                catch
                {
                }
            }

            // Any other realm mentioning ip phone only sets the type and leaves maker and model
            // untouched.
            if (authResponse.CaseInsensitiveContains("ip phone"))
            {
                scanningAsset.AssetType = AssetTypes.VoIPPhone;

                return true;
            }
        }

        // Send and receive each wait up to 5000 ms; a SipPort of zero or less becomes 5060 inside
        // ScanSIP.
        var info = ScanSIP(dateTimeService, scanningAsset.IpAddress, 5000, scanningAsset.SipPort);

        // Failed and non-SIP probes carry no response text, so null is passed here in those cases.
        ExtraDebugInfoEx.SetDebugField(ref scanningAsset.DebugInfo.CustSIPResponse, info.GetResponse(), scanConfig);

        // A Server header marks a gateway; only when it is absent do the User-Agent and then the
        // bare protocol version decide.
        if (!string.IsNullOrWhiteSpace(info.GetServer()))
        {
            scanningAsset.AssetType = AssetTypes.SipGateway;
            if (string.IsNullOrWhiteSpace(scanningAsset.Model)) scanningAsset.Model = info.GetServer();

            return true;
        }

        if (!string.IsNullOrWhiteSpace(info.GetUserAgent()))
        {
            if (string.IsNullOrWhiteSpace(scanningAsset.Model)) scanningAsset.Model = info.GetUserAgent();
            // A User-Agent containing server or pbx counts as a gateway, and anything else counts
            // as a phone.
            if (info.GetUserAgent().CaseInsensitiveContains("server") || info.GetUserAgent().CaseInsensitiveContains("pbx"))
                scanningAsset.AssetType = AssetTypes.SipGateway;
            else
                scanningAsset.AssetType = AssetTypes.VoIPPhone;

            return true;
        }

        if (!string.IsNullOrWhiteSpace(info.GetProtocolVersion()))
        {
            if (string.IsNullOrWhiteSpace(scanningAsset.Model)) scanningAsset.Model = info.GetProtocolVersion();
            scanningAsset.AssetType = AssetTypes.VoIPPhone;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sends one SIP OPTIONS request over UDP and parses a single reply. A SocketException, which
    /// includes a receive timeout, maps to FirewallDropsProbes. Any other exception, such as an IP
    /// string that cannot be parsed, maps to FirewallRejectsProbes.
    /// </summary>
    private static SipScanResult ScanSIP(IDateTimeService dateTimeService, string ip, int maxScanTime, int port)
    {
        Logger.LogSection(LogSection.Scanning, LogLevel.Debug, "Scanning SIP on " + ip + ":" + port, LoggingType.File);

        if (port <= 0) port = 5060;

        try
        {
            byte[] b;
            using (var u = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                EndPoint remoteIpEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);

                b = new byte[0];

                // The empty datagram makes the socket bind to a local port, which is read next and
                // written into the Via, From and Contact headers so the reply comes back to this
                // socket.
                u.SendTo(b, remoteIpEndPoint);

                var localport = ((IPEndPoint)u.LocalEndPoint).Port;

                // Mixes the current ticks with the target's hash; a negative result has its minus
                // sign stripped where it becomes the branch suffix.
                var tag = (dateTimeService.GetServiceDateTime().Ticks ^ ip.GetHashCode()).ToString();

                var rn = new Random();
                // Next returns a non-negative value below 2^31, so each part is one value shifted
                // 32 bits plus another; the three parts feed the From tag and Call-ID.
                var part1 = ((long)rn.Next() << 32) + rn.Next();
                var part2 = ((long)rn.Next() << 32) + rn.Next();
                var part3 = ((long)rn.Next() << 32) + rn.Next();

                string localip = null;
                // Uses the first usable address of the first up interface whose description does
                // not mention loopback. IPv6 link-local, multicast, site-local and Teredo
                // addresses are skipped, as are IPv4 127.x addresses. If none remains, the
                // placeholder host.invalid is sent.
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.OperationalStatus == OperationalStatus.Up
                        && nic.Description.IndexOf("loopback", StringComparison.InvariantCultureIgnoreCase) < 0)
                    {
                        foreach (var ipinfo in nic.GetIPProperties().UnicastAddresses.Select(addr => addr.Address))
                        {
                            if (ipinfo.IsIPv6LinkLocal || ipinfo.IsIPv6Multicast || ipinfo.IsIPv6SiteLocal || ipinfo.IsIPv6Teredo)
                                continue;

                            if (ipinfo.AddressFamily == AddressFamily.InterNetwork && ipinfo.GetAddressBytes()[0] == 127)
                                continue;

                            localip = ipinfo.ToString();
                            break;
                        }
                    }

                    if (localip != null)
                        break;
                }
                if (string.IsNullOrWhiteSpace(localip))
                    localip = "host.invalid";

                var s = $"OPTIONS sip:user@{ip} SIP/2.0\r\nVia: SIP/2.0/UDP {localip}:{localport};rport;branch=z9hG4bK{tag.Replace("-", "")}\r\n" +
                        $"From: \"LS service\" <sip:user@{localip}:{localport}>; tag={part1}{part2}\r\n" +
                        "Accept: application/sdp\r\nUser-Agent: Ralvorix\r\nTo: \"LS service\" <sip:user@host>\r\n" +
                        $"Contact: \"LS service\" <sip:user@{localip}:{localport}>\r\n" +
                        "CSeq: 1234 OPTIONS\r\nExpires: 300\r\nAllow: PRACK, INVITE, ACK, BYE, CANCEL, UPDATE, SUBSCRIBE, NOTIFY,REFER, MESSAGE, OPTIONS\r\n" +
                        $"Call-ID: {part3}\r\n" +
                        "Max-Forwards: 70\r\n\r\n";

                Logger.LogSection(LogSection.Scanning, LogLevel.Debug, $"Sending SIP packet to {ip}:{port}\r\n{s}", LoggingType.File);

                b = Encoding.ASCII.GetBytes(s);
                u.SendTimeout = maxScanTime;
                u.SendTo(b, remoteIpEndPoint);

                // Only one reply is read into 1024 bytes, so any longer reply is cut at that
                // length.
                b = new byte[1024];
                u.ReceiveTimeout = maxScanTime;
                u.ReceiveFrom(b, ref remoteIpEndPoint);
            }

            var a = Encoding.ASCII.GetString(b);
            Logger.LogSection(LogSection.Scanning, LogLevel.Debug, $"Received SIP packet from {ip}:{port}\r\n{a}", LoggingType.File);

            // A reply that does not start with sip is reported as NotAVoipDevice with all text
            // fields left null.
            if (!a.ToLowerInvariant().StartsWith("sip"))
            {
                var notSip = new SipScanResult();
                notSip.SetStatus(SipScanResult.SipScanStatus.NotAVoipDevice);
                return notSip;
            }

            var retval = new SipScanResult();
            retval.SetResponse(a);
            // The first space-separated token of the status line is taken as the version, e.g.
            // SIP/2.0 from SIP/2.0 200 OK.
            retval.SetProtocolVersion(a.Split(' ')[0]);
            // Lines are split on newline and Trim drops the trailing carriage return. 11 and 7 are
            // the lengths of user-agent: and server:, and a later duplicate header overwrites an
            // earlier one.
            foreach (var l in a.Split('\n'))
            {
                if (l.ToLowerInvariant().StartsWith("user-agent:")) retval.SetUserAgent(l.Substring(11).Trim());
                if (l.ToLowerInvariant().StartsWith("server:")) retval.SetServer(l.Substring(7).Trim());
            }

            Logger.LogSection(LogSection.Scanning, LogLevel.Debug, $"SIP scanning on {ip}:{port} done, user agent: {retval.GetUserAgent()}, server: {retval.GetServer()}", LoggingType.File);

            return retval;
        }
        catch (SocketException exception)
        {
            Logger.LogSection(LogSection.Scanning, LogLevel.Debug, exception, $"No reply when scanning SIP on {ip}:{port}", LoggingType.File);

            var noReply = new SipScanResult();
            noReply.SetStatus(SipScanResult.SipScanStatus.FirewallDropsProbes);
            return noReply;
        }
        catch (Exception ex)
        {
            Logger.LogSection(LogSection.Scanning, LogLevel.Debug, ex, $"Error when scanning SIP on {ip}:{port}", LoggingType.File);

            var failed = new SipScanResult();
            failed.SetStatus(SipScanResult.SipScanStatus.FirewallRejectsProbes);
            return failed;
        }
    }

    /// <summary>
    /// Holds one probe outcome; text fields that are never set stay null, and ScanSIP sets the
    /// status only on its failure paths.
    /// </summary>
    private sealed class SipScanResult
    {
        public enum SipScanStatus
        {
            FirewallDropsProbes = 0,
            NotAVoipDevice = 1,
            FirewallRejectsProbes = 2
        }

        private string _server;
        private string _userAgent;
        private string _protocolVersion;
        private SipScanStatus _status;
        private string _response;

        public string GetServer()
        {
            return _server;
        }

        public void SetServer(string value)
        {
            _server = value;
        }

        public string GetUserAgent()
        {
            return _userAgent;
        }

        public void SetUserAgent(string value)
        {
            _userAgent = value;
        }

        public string GetProtocolVersion()
        {
            return _protocolVersion;
        }

        public void SetProtocolVersion(string value)
        {
            _protocolVersion = value;
        }

        public SipScanStatus GetStatus()
        {
            return _status;
        }

        public void SetStatus(SipScanStatus value)
        {
            _status = value;
        }

        public string GetResponse()
        {
            return _response;
        }

        public void SetResponse(string value)
        {
            _response = value;
        }
    }
}
