using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// The top bar and menus, the first-run wizard, the cloud link and the licence key pages, through
    /// the served site (Site), as RALVORIX\admin, an administrator.
    /// </summary>
    public class ConsolePagesTests : IClassFixture<Site>
    {
        /// <summary>
        /// The Site is an xUnit class fixture, made once and shared by every test here, so rows one
        /// test writes stay in the database for the next.
        /// </summary>
        private readonly Site site;

        public ConsolePagesTests(Site site)
        {
            this.site = site;
            // xUnit builds a new instance for each test, so these deletes run before every test,
            // and each one starts without notices, interfaces, scanning servers or configuration
            // rows.
            site.Sql.Execute("ralvorix", "DELETE FROM tsysLocalInstallationNotifications; DELETE FROM tsysInitialNetworkInterfaces; DELETE FROM tsysASServers; DELETE FROM tblConfiguration");
        }

        [Fact]
        public void TopBarShowsTheUserTheMenusAndTheNoticesTheUserMaySee()
        {
            // The notice with PermissionId NULL is counted and shown. The one gated by permission
            // 30 is not, so the badge count is 1. Both titles go in as the parameters @p0 and @p1.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysLocalInstallationNotifications (Title, Description, Category, Criticality, PermissionId) VALUES (@p0, N'SRV1 has not reported', 4, 0, NULL), (@p1, N'', 0, 1, 30)", "Scanning server offline", "Not for this user");
            var (status, page) = this.site.Send("configuration/LinkWithCloudSite/Default.aspx", followRedirects: true);
            Assert.Equal(200, status);
            Assert.Contains("<b>admin</b></span>", page);
            Assert.Contains("<span class=\"wspan\">Configuration</span>", page);
            Assert.Contains("License: Freeware (InvalidKey)", page);
            Assert.Contains("<div id=\"menunotifications\" data-count=\"1\">", page);
            Assert.Contains("<strong>Scanning server offline</strong>", page);
            Assert.DoesNotContain("Not for this user", page);

            // The cloud link page itself, with no site linked.
            Assert.Matches("<div\\s+id=\"syncInfoText\">", page);
            Assert.DoesNotContain("id=\"synctable\"", page);
        }

        [Fact]
        public void FirstRunWizardSavesTheIpRangesThatItsRangesPageReadsBack()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername) VALUES (N'SRV1'); INSERT INTO tsysInitialNetworkInterfaces (Servername, Name, IpStart, IpEnd) VALUES (N'SRV1', N'eth0', N'192.168.1.1', N'192.168.1.254')");
            var (_, wizard) = this.site.Send("Firstrun/Default.aspx", followRedirects: true);
            // Pages 1, 2, 4 and 5 match the four step ids checked below.
            Assert.Contains("data-pages=\"1,2,4,5\"", wizard);
            foreach (var step in new[] { "firstrunWelcome", "firstrunLicenseKey", "firstrunInterfaces", "firstrunScan" })
            {
                Assert.Contains("id=\"" + step + "\"", wizard);
            }

            // The wizard's view state is posted back with the form. cbScanIP and
            // cbAssetRadarEnabled are on for the first, valid post.
            var form = new NameValueCollection { { "__VIEWSTATE", Site.ViewState(wizard) }, { "cbScanIP", "on" }, { "cbAssetRadarEnabled", "on" } };
            // The interface fields are named after a row key that is only known once the ranges
            // page has rendered, so the number is read from the txtIPStart field name.
            var id = Regex.Match(this.site.Send("Firstrun/IpRangesData.aspx", followRedirects: true).Body, "name=\"txtIPStart(\\d+)\"").Groups[1].Value;
            form.Add("firstrunInterface" + id, "on");
            form.Add("txtIPStart" + id, "10.0.0.1");
            form.Add("txtIPEnd" + id, "10.0.0.50");
            Assert.Equal(200, this.site.Send("Firstrun/Default.aspx", form, followRedirects: true).Status);
            // Reading the ranges page back proves the post was saved, not only accepted.
            Assert.Contains($"name=\"txtIPEnd{id}\" value=\"10.0.0.50\"", this.site.Send("Firstrun/IpRangesData.aspx", followRedirects: true).Body);

            // The wizard's own rules refuse a range with its own messages, and nothing is saved.
            form.Set("txtIPStart" + id, "10.0.0.300");
            // 300 is above 255, so the start is no IPv4 address. The refusal is a 400 with the
            // message as its body.
            Assert.Equal((400, "Please enter a valid IPv4 address."), this.site.Send("Firstrun/Default.aspx", form, followRedirects: true));
            form.Set("txtIPStart" + id, "10.0.0.60");
            Assert.Equal((400, "Start IP has to be smaller than or equal to the end IP."), this.site.Send("Firstrun/Default.aspx", form, followRedirects: true));
            form.Remove("firstrunInterface" + id);
            // With scanning on and the only interface unchecked, no range is left enabled.
            Assert.Equal((400, "You need to enable at least one IP range or disable IP range scanning."), this.site.Send("Firstrun/Default.aspx", form, followRedirects: true));
            Assert.Contains($"name=\"txtIPStart{id}\" value=\"10.0.0.1\"", this.site.Send("Firstrun/IpRangesData.aspx", followRedirects: true).Body);

            // Without IP range scanning the ranges are kept, not scanned.
            form.Add("firstrunInterface" + id, "on");
            form.Remove("cbScanIP");
            Assert.Equal(200, this.site.Send("Firstrun/Default.aspx", form, followRedirects: true).Status);
            // Only one interface row exists, so no WHERE is needed. Convert.ToInt64 reads a bit
            // column (bool) and an integer column alike.
            Assert.Equal(0L, Convert.ToInt64(this.site.Scalar("SELECT Enabled FROM tsysInitialNetworkInterfaces")));
        }

        [Theory]
        [InlineData("", "1,2,4,5")]
        [InlineData("?cloudfirst=1", "9")]
        [InlineData("?cloudfirst=1&advancedscanning=1", "4,9")]
        public void FirstRunStepsFollowTheFlowAndTheLicence(string query, string steps)
        {
            // Without a query the wizard has steps 1, 2, 4 and 5. cloudfirst=1 cuts this to 9, and
            // advancedscanning=1 puts step 4 back in front.
            Assert.Contains($"data-pages=\"{steps}\"", this.site.Send("Firstrun/Default.aspx" + query, followRedirects: true).Body);
        }

        [Fact]
        public void FirstRunScanReportsTheScanningServerFromTheDatabase()
        {
            // LastSeen is now, so the server counts as running. TotalProcessed 7 becomes
            // Computerscanned, and the one tsysCurrentScans row gives TotalScansProcessing 1 and
            // the LastScans entry.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername, LastSeen, TotalProcessed) VALUES (N'SRV1', @p0, 7); INSERT INTO tsysCurrentScans (Target, Scanserver) VALUES (N'PC-01', N'SRV1')", DateTime.Now);
            var status = this.site.Send("Firstrun/firstrunscan.aspx?action=getdata", followRedirects: true).Body;
            // The whole JSON is compared, so property names and their order are pinned too.
            Assert.Equal("{\"IsRunning\":true,\"Scanserver\":{\"ServerName\":\"SRV1\",\"Computerscanned\":7},\"TotalScansProcessing\":1,\"TotalScanqueue\":0,\"LastScans\":[{\"Target\":\"PC-01\"}],\"DiscoveredAssets\":0}", status);
            // A LastSeen one hour old is enough for IsRunning to turn false.
            this.site.Sql.Execute("ralvorix", "UPDATE tsysASServers SET LastSeen = @p0", DateTime.Now.AddHours(-1));
            Assert.StartsWith("{\"IsRunning\":false,", this.site.Send("Firstrun/firstrunscan.aspx?action=getdata", followRedirects: true).Body);
        }

        [Fact]
        public void LicenceKeyIsStoredAndRefused()
        {
            // The key is trimmed and stored even though it is refused as invalid. The refusal
            // comes back as a 200 with Error true.
            Assert.Equal((200, "{\"Error\":true,\"Emsg\":\"The license key is not valid.\"}"), this.site.Send("configuration/LicenseSaveKey.aspx", new NameValueCollection { { "licensekey", " KEY-1234 " } }, followRedirects: true));
            Assert.Equal("KEY-1234", this.site.Scalar("SELECT Value FROM tblConfiguration WHERE Setting = N'license'"));
            var page = this.site.Send("configuration/LicenseSaveKey.aspx", followRedirects: true).Body;
            Assert.Contains(">KEY-1234</textarea>", page);
            Assert.Contains("<p id=\"licensestatus\">License: InvalidKey</p>", page);

            // A post without a key changes nothing.
            Assert.Equal((200, "{\"Error\":true,\"Emsg\":\"Please enter a license key.\"}"), this.site.Send("configuration/LicenseSaveKey.aspx", new NameValueCollection { { "licensekey", " " } }, followRedirects: true));
            // A key of only a space counts as missing, so the stored key is still the trimmed one.
            Assert.Equal("KEY-1234", this.site.Scalar("SELECT Value FROM tblConfiguration WHERE Setting = N'license'"));
        }

        [Fact]
        public void CloudLinkActionsAnswerTheCloudsRefusalAndTheirOwnChecks()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername) VALUES (N'SRV1')");
            const string actions = "configuration/LinkWithCloudSite/LinkWithCloudSiteActions.aspx?action=";
            // SRV1 is the only scanning server, so it is preselected.
            Assert.Contains("<option value=\"SRV1\" selected=\"selected\">SRV1</option>", this.site.Send(actions + "checkprerequisites", followRedirects: true).Body);
            Assert.Equal("{\"Error\":false,\"ReturnValues\":{},\"AddedRows\":[[\"1\",\"1\"],[\"2\",\"1\"]]}", this.site.Send(actions + "checkprerequisiteresults", followRedirects: true).Body);
            // No cloud is reachable from the test, so every call that needs it fails, with the
            // action's name in the message.
            Assert.Contains("<center id=\"cloudUserCodeError\">The Cloud could not be reached (getusercode)", this.site.Send(actions + "addcloudconfiguration", followRedirects: true).Body);
            // SRV1 exists, so only the missing display name is refused.
            Assert.Contains("\"Emsg\":\"Please enter a display name.\"", this.site.Send(actions + "savecloudconfig", new NameValueCollection { { "servername", "SRV1" } }, followRedirects: true).Body);
            // SRV2 is only added once the site is linked below.
            Assert.Contains("\"Emsg\":\"Scanning server SRV2 was not found.\"", this.site.Send(actions + "savecloudconfig", new NameValueCollection { { "servername", "SRV2" }, { "displayName", "Site" } }, followRedirects: true).Body);
            // Valid input gets as far as the cloud call.
            Assert.Contains("\"Emsg\":\"The Cloud could not be reached (savecloudconfig)", this.site.Send(actions + "savecloudconfig", new NameValueCollection { { "servername", "SRV1" }, { "displayName", "Site" } }, followRedirects: true).Body);
            // Without a tsysCloudConfiguration row, changing the sync server is refused.
            Assert.Contains("\"Emsg\":\"The installation is not linked with a Cloud site.\"", this.site.Send(actions + "changeconfigserver", new NameValueCollection { { "serverName", "SRV1" } }, followRedirects: true).Body);

            // Linked, the sync server changes to a known server only.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysCloudConfiguration (SiteName, ScanningServerName) VALUES (N'Site', N'SRV1'); INSERT INTO tsysASServers (Servername) VALUES (N'SRV2')");
            Assert.Contains("\"Error\":false", this.site.Send(actions + "changeconfigserver", new NameValueCollection { { "serverName", "SRV2" } }, followRedirects: true).Body);
            // The change is written to the configuration row, not only answered.
            Assert.Equal("SRV2", this.site.Scalar("SELECT ScanningServerName FROM tsysCloudConfiguration"));
            Assert.Contains("<td id=\"syncdivServerName\">SRV2</td>", this.site.Send("configuration/LinkWithCloudSite/Default.aspx", followRedirects: true).Body);
            // The constructor does not clear tsysCloudConfiguration, so the row is removed here to
            // keep the other tests' pages unlinked.
            this.site.Sql.Execute("ralvorix", "DELETE FROM tsysCloudConfiguration");
        }

        [Fact]
        public void CloudInformationAndLoginMessagePages()
        {
            // type=2 gives the MFA settings dialog and records one click of type 2.
            var info = this.site.Send("MainMaster/CloudInfo.aspx?type=2", followRedirects: true).Body;
            Assert.Contains("$('.ui-dialog-title').text('MFA settings');", info);
            Assert.Equal(1, Convert.ToInt32(this.site.Scalar("SELECT COUNT(1) FROM tsysWebsiteClicks WHERE Section = N'MFA settings' AND ClickType = 2")));
            // Without a type the page fails with 500.
            Assert.Equal(500, this.site.Send("MainMaster/CloudInfo.aspx", followRedirects: true).Status);

            // One popup became due a day ago and the other is due tomorrow. Both times are in UTC.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysLoginPopups (Title, Description, WhenToShowUtc) VALUES (N'Welcome back', N'Once', @p0), (N'Later', N'', @p1)", DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddDays(1));
            Assert.Contains("<h3>Welcome back</h3>", this.site.Send("MainMaster/LoginPopup.aspx", followRedirects: true).Body);
            // The second request shows nothing: the due popup appears once, and the later one not
            // yet.
            Assert.DoesNotContain("<h3>", this.site.Send("MainMaster/LoginPopup.aspx", followRedirects: true).Body);
        }
    }
}
