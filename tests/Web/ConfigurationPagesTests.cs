using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// The configuration pages through the served site (Site), as RALVORIX\admin, an administrator:
    /// each renders from rows of the database, its saves change them and its own checks refuse.
    /// </summary>
    public class ConfigurationPagesTests : IClassFixture<Site>
    {
        /// <summary>
        /// One Site, with its database, is shared by every test in this class, so rows one test
        /// leaves are seen by the others.
        /// </summary>
        private readonly Site site;

        public ConfigurationPagesTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void ServerOptionsShowTheServersOptionsAndStoreTheServiceSettings()
        {
            // A notice in the top bar needs the session, which the page on the main master must ask for.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername, NACOMP, NACOMPDAYS, enableWarrantyScanning) VALUES (N'SRV1', 1, 30, 0), (N'SRV2', 0, NULL, 1); INSERT INTO tsysLocalInstallationNotifications (Title) VALUES (N'Notice')");
            const string path = "configuration/ServerOptions/Default.aspx?server=SRV1";
            var (status, page) = this.site.Send(path);
            Assert.Equal(200, status);
            Assert.Contains("<strong>Notice</strong>", page);
            // Control names carry a naming-container prefix ending in $, so only the tail is
            // matched.
            Assert.Matches("name=\"[^\"]*\\$NACOMP\" checked=\"checked\"", page);
            Assert.Matches("value=\"30\" name=\"[^\"]*\\$NACOMPDAYS\"", page);
            Assert.Contains("Currently: <a href=\"/Configuration/ServerOptions/Default.aspx?server=SRV2\">SRV2</a>", page);
            Assert.Contains("<div class=\"infoblock\" id=\"infoblock1\">", page);

            // The script's check: the digits of the character codes of chkr, divided by 15 (more than an int holds).
            var form = new NameValueCollection { { "__VIEWSTATE", Site.ViewState(page) }, { "chkr", "abcdefgh.ijk" }, { "chksm", "6532660667" } };
            // The prefix is read from the rendered page rather than written in, and is reused for
            // every box.
            var box = Regex.Match(page, "name=\"([^\"]*\\$)Listenport\"").Groups[1].Value;
            form.Add(box + "Listenport", "9600");
            // A non-number and an empty count are not refused; they are stored as 2 and 20, as
            // checked below.
            form.Add(box + "ConcurrentThreads", "none");
            form.Add(box + "IPscanThreads", string.Empty);
            form.Add(box + "MaxDeploymentThreads", "3");
            Assert.Equal(200, this.site.Send(path, form).Status);
            // Form boxes map to settings with other names: ConcurrentThreads to Servicemaxthreads
            // and IPscanThreads to Servicemaxipthreads.
            Assert.Equal("9600,2,20,3", string.Join(",", new[] { "Listenport", "Servicemaxthreads", "Servicemaxipthreads", "MaxDeploymentThreads" }.Select(setting => this.site.Scalar("SELECT Value FROM tsysRemoteConfiguration WHERE Servername = N'SRV1' AND Setting = N'" + setting + "'"))));
            // A save also fills tsysUpdate.RemoteConfiguration.
            Assert.NotNull(this.site.Scalar("SELECT RemoteConfiguration FROM tsysUpdate"));
            Assert.Matches("value=\"9600\" name=\"[^\"]*\\$Listenport\"", this.site.Send(path).Body);

            // A post whose check fails stores nothing.
            form.Set("chksm", "101010");
            form.Set(box + "Listenport", "9700");
            this.site.Send(path, form);
            // 9600 is from the first save; 9700 was never stored.
            Assert.Equal("9600", this.site.Scalar("SELECT Value FROM tsysRemoteConfiguration WHERE Setting = N'Listenport'"));
            // These rows are removed because the other tests of this class share the database.
            this.site.Sql.Execute("ralvorix", "DELETE FROM tsysASServers; DELETE FROM tsysLocalInstallationNotifications");
        }

        [Fact]
        public void MailAlertPagesAddDeleteAndMailWhatTheyList()
        {
            // tsysreports rows are positional. rep2's third column is 1, which keeps it off the
            // list of reports to mail.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysEmailTabs VALUES (N'Email Actions', N'restart.vbs'); INSERT INTO tsysreports VALUES (N'rep1', N'Disk space', NULL), (N'rep2', N'Printers', 1)");
            const string actions = "configuration/Emailalerts/Emailactions.aspx";
            var page = this.site.Send(actions).Body;
            Assert.Contains("<select name=\"script\"><option>restart.vbs</option></select>", page);
            var form = new NameValueCollection { { "__VIEWSTATE", Site.ViewState(page) }, { "saveaction", "Add" }, { "description", "Restart spooler" }, { "httparg", "spooler" }, { "script", "restart.vbs" } };
            // A successful add redirects with 302, while refusals answer 400 with the message.
            Assert.Equal(302, this.site.Send(actions, form).Status);
            Assert.Contains("<tr><td>Restart spooler</td><td>spooler</td></tr>", this.site.Send("configuration/Emailalerts/Default.aspx?server=SRV1").Body);
            // A description of only whitespace counts as empty.
            form.Set("description", " ");
            Assert.Equal((400, "Please enter a description."), this.site.Send(actions, form));
            // An edit naming an unknown guid is refused even with a valid description.
            form.Set("guid", "unknown");
            form.Set("description", "Other");
            Assert.Equal((400, "The e-mail action was not found."), this.site.Send(actions, form));

            var guid = (string)this.site.Scalar("SELECT guid FROM tsysEmailActions");
            Assert.DoesNotContain("spooler", this.site.Send(actions, new NameValueCollection { { "__VIEWSTATE", Site.ViewState(page) }, { "DeleteET", guid }, { "DeleteButton", "Delete" } }).Body);
            Assert.Equal(0, Convert.ToInt32(this.site.Scalar("SELECT COUNT(1) FROM tsysEmailActions")));

            // A report to mail is one not mailed yet; an unknown one is refused.
            const string reports = "configuration/Emailalerts/Mailreports.aspx";
            page = this.site.Send(reports).Body;
            Assert.Contains("<option value=\"rep1\">Disk space</option>", page);
            Assert.DoesNotContain("Printers", page);
            // An unknown report is refused with the same message as no report selected.
            Assert.Equal((400, "Please select a report."), this.site.Send(reports, new NameValueCollection { { "__VIEWSTATE", Site.ViewState(page) }, { "report", "rep9" } }));
            Assert.Equal(302, this.site.Send(reports, new NameValueCollection { { "__VIEWSTATE", Site.ViewState(page) }, { "report", "rep1" } }).Status);
            // Once mailed, rep1 is no longer offered.
            Assert.DoesNotContain("Disk space", this.site.Send(reports).Body);

            // The mail server is required, and shown from where it is saved.
            const string server = "configuration/Emailalerts/Servermailoptions.aspx";
            form = new NameValueCollection { { "__VIEWSTATE", Site.ViewState(this.site.Send(server).Body) }, { "SQLmailserverTXT", string.Empty }, { "General_Save", "Save" } };
            // An empty server is not answered with 400; the page renders again with its validator
            // message.
            Assert.Contains("<span id=\"SQLmailserverRequired\" style=\"color:Red;\">Please enter the mail server.</span>", this.site.Send(server, form).Body);
            form.Set("SQLmailserverTXT", "smtp.corp.local");
            this.site.Send(server, form);
            Assert.Contains("value=\"smtp.corp.local\" name=\"SQLmailserverTXT\"", this.site.Send(server).Body);
        }

        [Fact]
        public void DeploymentPagesPageThePackagesAndSaveTheShares()
        {
            // There are 30 packages, every other one enabled. {i:00} pads the number so the names
            // sort in number order.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysPackages (PackageName, Enabled) VALUES " + string.Join(", ", Enumerable.Range(1, 30).Select(i => $"(N'Package {i:00}', {i % 2})")));
            var page = this.site.Send("deployment/CurrentPackages.aspx?packagesSort=2&packagesOrder=desc").Body;
            // At 25 rows to a page, 30 packages give 1 - 25 and 26 - 30.
            Assert.Contains("'1 - 25 of 30 shown'", page);
            // Sorted by column 2 descending, Package 30 comes first.
            Assert.Contains("rel=\"2\">Package 30</td>", page);

            // The page that holds the selected package, and at most the last page.
            Assert.Contains("<input style=\"display: none;\" id=\"packagespage\" type=\"hidden\" value=\"1\">", this.site.Send("deployment/CurrentPackages.aspx?page=0&selectedpackageid=28").Body);
            // A page past the end gives the last page.
            page = this.site.Send("deployment/CurrentPackages.aspx?page=9").Body;
            Assert.Contains("'26 - 30 of 30 shown'", page);

            const string shares = "deployment/PackageShareActions.aspx?action=editshare";
            Assert.Equal("{\"Error\":false,\"Emsg\":\"\"}", this.site.Send(shares, new NameValueCollection { { "share", @"\\nas\packages" }, { "name", "deploy" }, { "password", "secret" } }).Body);
            Assert.Equal("{\"Error\":true,\"Emsg\":\"Please enter a package share.\"}", this.site.Send(shares, new NameValueCollection { { "share", " " }, { "name", "deploy" }, { "password", "*****" } }).Body);
            // "*****" keeps the stored password: the share changes, but the password stays
            // "secret".
            Assert.Equal("{\"Error\":false,\"Emsg\":\"\"}", this.site.Send(shares, new NameValueCollection { { "share", @"\\nas\other" }, { "name", "deploy" }, { "password", "*****" } }).Body);
            Assert.Equal("secret", this.site.Scalar("SELECT DefaultSharePassword FROM tsysConfig"));
            page = this.site.Send(shares).Body;
            Assert.Contains(@"value=""\\nas\other""", page);
            // The page shows the mask, never the stored password.
            Assert.Contains("value=\"*****\" spellcheck", page);

            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysIPLocations (IPLocation, SharePassword, ShareKeyHash) VALUES (N'HQ', N'x', N'hash')");
            Assert.Equal("{\"Error\":true,\"Emsg\":\"The IP location was not found.\"}", this.site.Send("deployment/PackageShareActions.aspx?action=editsharelocation&locationid=9").Body);
            this.site.Send("deployment/PackageShareActions.aspx?action=editsharelocation&locationid=1", new NameValueCollection { { "sharePackage", @"\\hq\p" }, { "shareUsername", "u" }, { "sharePassword", "new" } });
            // Setting a location's share password clears its ShareKeyHash.
            Assert.Null(this.site.Scalar("SELECT ShareKeyHash FROM tsysIPLocations"));
            Assert.Contains(@"value=""\\hq\p""", this.site.Send("deployment/PackageShareActions.aspx?action=editsharelocation&locationid=1").Body);
        }

        [Fact]
        public void IconsAssetGroupsAndCustomOids()
        {
            Assert.Contains("{\"AssetType\":1,\"Name\":\"Printer\",\"Icon\":null}", this.site.Send("configuration/GetIcons.aspx").Body);

            // PC1's type of -1 keeps it out of the printer group.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tblAssets (AssetName, Assettype) VALUES (N'PRN1', 1), (N'PRN2', 1), (N'PC1', -1)");
            const string groups = "configuration/Assetgroups/AssetgroupsJson.aspx";
            Assert.Equal("{\"Error\":true,\"Emsg\":\"Please enter a name for the group.\"}", this.site.Send(groups + "?action=addgroup", new NameValueCollection { { "name", "" } }).Body);
            this.site.Send(groups + "?action=addgroup", new NameValueCollection { { "name", "Printers" } });
            Assert.Contains("<option value=\"1\">Printer</option>", this.site.Send(groups + "?action=addassets&groupid=1").Body);
            Assert.Equal("{\"Error\":true,\"Emsg\":\"The asset group was not found.\"}", this.site.Send(groups + "?action=addassets&groupid=7", new NameValueCollection { { "assettype", "1" } }).Body);
            this.site.Send(groups + "?action=addassets&groupid=1", new NameValueCollection { { "assettype", "1" } });
            // Adding the same type twice adds no asset twice, so the group still counts 2.
            this.site.Send(groups + "?action=addassets&groupid=1", new NameValueCollection { { "assettype", "1" } });
            Assert.Equal("[{\"Id\":1,\"Name\":\"Printers\",\"Assets\":2}]", this.site.Send(groups).Body);
            this.site.Send(groups + "?action=delgroup", new NameValueCollection { { "groupid", "1" } });
            Assert.Equal("[]", this.site.Send(groups).Body);

            const string oids = "configuration/CustomOidScanning/CustomOidScanningActions.aspx";
            var form = new NameValueCollection { { "__VIEWSTATE", Site.ViewState(this.site.Send(oids).Body) }, { "name", "Toner" }, { "oid", "1.3.6.1.2.1.43.11.1.1.9.1.1" }, { "customfield", "3" }, { "assettype", "1" } };
            Assert.Equal("{\"Error\":false,\"Emsg\":\"\"}", this.site.Send(oids, form).Body);
            Assert.Contains("<td>Toner</td><td>1.3.6.1.2.1.43.11.1.1.9.1.1</td><td>1</td>", this.site.Send(oids).Body);
            form.Set("oid", "1.3.x");
            Assert.Equal("{\"Error\":true,\"Emsg\":\"Please enter a valid OID, such as 1.3.6.1.2.1.1.5.0.\"}", this.site.Send(oids, form).Body);
            // 1.3.6 is accepted, so only the custom field fails; the allowed range is 1 to 20.
            form.Set("oid", "1.3.6");
            form.Set("customfield", "21");
            Assert.Equal("{\"Error\":true,\"Emsg\":\"Please select a custom field from 1 to 20.\"}", this.site.Send(oids, form).Body);
            Assert.Equal("{\"Error\":true,\"Emsg\":\"The custom OID was not found.\"}", this.site.Send(oids + "?action=delete&id=5", new NameValueCollection()).Body);
            this.site.Send(oids + "?action=delete&id=1", new NameValueCollection());
            Assert.DoesNotContain("Toner", this.site.Send(oids).Body);
        }

        [Fact]
        public void HelpdeskMailSettingsAndTheirMailboxes()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername, EncryptionKeyHash) VALUES (N'MAIL1', N'k1'); INSERT INTO htblEmailTemplates (Name, Subject) VALUES (N'New ticket', N'Ticket received'); INSERT INTO htblAutomaticClosingRules (State, Days) VALUES (N'Resolved', 7)");
            var page = this.site.Send("configuration/HelpdeskEmail/Default.aspx").Body;
            Assert.Contains("<li>New ticket: Ticket received</li>", page);
            Assert.Contains("<li>Resolved after 7 days</li>", page);
            Assert.Contains("<ul id=\"scanservers\"><li>MAIL1</li></ul>", page);

            const string actions = "configuration/HelpdeskEmail/HelpdeskEmailActions.aspx?action=";
            var form = new NameValueCollection { { "address", "help@corp.local" }, { "serverincoming", "imap.corp.local" }, { "passwordincoming", "pw" }, { "passwordoutgoing", "*****" } };
            Assert.Equal("{\"Error\":false,\"Emsg\":\"\"}", this.site.Send(actions + "saveaccount", form).Body);
            form.Set("address", "help");
            Assert.Equal("{\"Error\":true,\"Emsg\":\"Please enter a valid e-mail address.\"}", this.site.Send(actions + "saveaccount", form).Body);
            form.Set("address", "desk@corp.local");
            // The mask keeps the stored incoming password, pw, while the address changes.
            form.Set("passwordincoming", "*****");
            this.site.Send(actions + "saveaccount&id=1", form);
            Assert.Contains("<input type=\"password\" name=\"passwordincoming\" value=\"*****\" />", this.site.Send(actions + "editaccount&id=1").Body);
            Assert.Equal("pw", this.site.Scalar("SELECT PasswordIncoming FROM htblEmailAccounts WHERE Address = N'desk@corp.local'"));

            // A password encrypted under a key that no scanning server has.
            this.site.Sql.Execute("ralvorix", "UPDATE htblEmailAccounts SET PasswordKeyHash = N'old'");
            page = this.site.Send("configuration/HelpdeskEmail/Default.aspx").Body;
            Assert.Contains("<td>desk@corp.local</td>", page);
            Assert.Contains("id=\"hasherror\"", page);
            Assert.Equal("{\"Error\":true,\"Emsg\":\"The mailbox was not found.\"}", this.site.Send(actions + "deleteaccount&id=2", new NameValueCollection()).Body);
            this.site.Send(actions + "deleteaccount&id=1", new NameValueCollection());
            Assert.DoesNotContain("desk@corp.local", this.site.Send("configuration/HelpdeskEmail/Default.aspx").Body);
        }

        [Fact]
        public void UserAccessListsFiltersAndChangesUsersAgentsAndRoleMembers()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblusers (username, userdomain, name, email) VALUES (N'jdoe', N'RALVORIX', N'John Doe', N'jdoe@corp.local'); INSERT INTO htblteams (teamname) VALUES (N'Support')");
            // The id is read back from the table, not assumed.
            var john = this.site.Scalar("SELECT userid FROM htblusers WHERE username = N'jdoe'").ToString();
            const string actions = "configuration/HelpdeskUsers/HelpdeskUsersActions.aspx?action=";
            Assert.Equal("{\"Error\":false,\"Emsg\":\"\"}", this.site.Send(actions + "promote", new NameValueCollection { { "id", john }, { "agent", "0" } }).Body);
            // Teams are assigned in SQL, after promote has created the agent row.
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblagentteams (agentid, teamid) SELECT agentid, 1 FROM htblagents");
            // The configuration menu links the folder, whose Default.aspx answers.
            var page = this.site.Send("configuration/HelpdeskUsers/").Body;
            Assert.Contains("<li data-id=\"1\">Support</li>", page);
            Assert.Contains("<a href=\"#\" class=\"changeteams\">Support</a>", page);
            Assert.Contains("<p style=\"display: none;\" id=\"activeagents\">1</p>", page);
            Assert.Equal(1, Regex.Matches(this.site.Send("configuration/HelpdeskUsers/CurrentUsers.aspx?name=doe").Body, "class=\"lock uname\"").Count);

            Assert.Equal("{\"Error\":true,\"Emsg\":\"The role was not found.\"}", this.site.Send(actions + "setrole", new NameValueCollection { { "id", john }, { "roleid", "99" } }).Body);
            this.site.Send(actions + "setrole", new NameValueCollection { { "id", john }, { "roleid", "1" } });
            Assert.Equal(1, Convert.ToInt32(this.site.Scalar("SELECT roleid FROM htblusers WHERE username = N'jdoe'")));
            // Id 1 is the signed-in administrator, whom the page refuses to delete.
            Assert.Equal("{\"Error\":true,\"Emsg\":\"You cannot delete yourself.\"}", this.site.Send(actions + "deluser", new NameValueCollection { { "id", "1" } }).Body);

            Assert.Equal("{\"Error\":true,\"Emsg\":\"Please enter a user or group name.\"}", this.site.Send(actions + "addrolemember", new NameValueCollection { { "roleid", "1" }, { "member", " " } }).Body);
            this.site.Send(actions + "addrolemember", new NameValueCollection { { "roleid", "1" }, { "member", @"RALVORIX\jdoe" } });
            Assert.Contains(@"<ul id=""rolemembers""><li>RALVORIX\jdoe</li></ul>", this.site.Send(actions + "rolemembers&roleid=1").Body);
            this.site.Send(actions + "delrolemember", new NameValueCollection { { "roleid", "1" }, { "member", @"RALVORIX\jdoe" } });
            this.site.Send(actions + "deluser", new NameValueCollection { { "id", john } });
            Assert.DoesNotContain("John Doe", this.site.Send("configuration/HelpdeskUsers/Default.aspx").Body);
            // Deleting the user removes its agent row as well.
            Assert.Equal(0, Convert.ToInt32(this.site.Scalar("SELECT COUNT(1) FROM htblagents")));
        }

        [Fact]
        public void ItAssetDataPlatformSendsToTheCloudLinkPage()
        {
            // The page only redirects, and Location holds the target path.
            Assert.Equal("/configuration/LinkWithCloudSite/Default.aspx", this.site.Request("configuration/ITAssetDataPlatform/Default.aspx").Location);
        }
    }
}
