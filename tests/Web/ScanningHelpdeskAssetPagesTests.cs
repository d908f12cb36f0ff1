using System;
using System.Collections.Specialized;
using System.Linq;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// The scanning, helpdesk, asset and report pages through the served site (Site), as RALVORIX\admin,
    /// an administrator and helpdesk agent: each renders from rows of the database, its actions change
    /// them, and an unknown target, ticket or asset gets the page's own answer.
    /// </summary>
    public class ScanningHelpdeskAssetPagesTests : IClassFixture<Site>
    {
        /// <summary>
        /// All actions here are for SCAN1, the server the first test inserts.
        /// </summary>
        private const string Actions = "Scanning/ScanningMethods/ScanningServerActions.aspx?Servername=SCAN1&action=";
        private readonly Site site;

        public ScanningHelpdeskAssetPagesTests(Site site)
        {
            // Nothing is cleared here. Each test inserts its own server (SCAN1, SCAN2, SCAN3) and
            // removes some of its rows at the end, because the Site and its database are shared by
            // the class.
            this.site = site;
        }

        [Fact]
        public void ScanningMethodsPageShowsTheServersTargetsAndTheirSchedules()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername) VALUES (N'SCAN1'); INSERT INTO tsysIPScanRanges (Servername, StartIP, EndIP, Description, Day1, Day1time) VALUES (N'SCAN1', 3232235777, 3232236030, N'Office', 1, '2024-01-01 08:30:00'); INSERT INTO tsysIPScanRanges (Servername, StartIP, EndIP, Description, Enabled) VALUES (N'SCAN1', 167772161, 167772210, N'Lab', 0); INSERT INTO tsysIPExclude (Ipaddress, Servername) VALUES (N'192.168.1.9', N'SCAN1')");
            var (status, page) = this.site.Send("Scanning/ScanningMethods/Default.aspx?server=SCAN1");
            Assert.Equal(200, status);
            Assert.Contains("var server = \"SCAN1\";", page);
            // The integers are shown back as dotted addresses.
            Assert.Contains("<td axis=\"TargetName\">192.168.1.1 - 192.168.1.254</td>", page);
            Assert.Contains("<td>ip</td><td>192.168.1.9</td>", page);
            Assert.Contains("<input type=\"text\" class=\"filtercol\" id=\"scanningtargetfilter2\" value=\"\">", page);
            // Without a verified licence the gated scanning targets say so.
            Assert.Contains("Scanning targets: this feature is disabled for your license type.", page);

            // The list as the page's script reloads it, with the header's boxes (type, target, description, enabled): undefined ones filter nothing.
            const string list = "Scanning/ScanningMethods/ScanningTargets.aspx?Server=SCAN1&page=0&sort=1&order=asc&sel=";
            // sel=-1 with every filter undefined lists all targets, the disabled Lab range
            // included.
            Assert.Contains(">10.0.0.1 - 10.0.0.50<", this.site.Send(list + "-1&f1=undefined&f2=undefined&f3=undefined&f4=undefined").Body);
            // The filters are type 3, a target containing 192.168, a description containing off
            // (Office matches it regardless of case) and enabled 1.
            var office = this.site.Send(list + "undefined&f1=3&f2=192.168&f3=off&f4=1").Body;
            Assert.Contains(">192.168.1.1 - 192.168.1.254<", office);
            Assert.DoesNotContain("10.0.0.1", office);
            // The filter's value is written back into its box.
            Assert.Contains("id=\"scanningtargetfilter2\" value=\"192.168\"", office);
            // With f1 0 and f4 0 the Office range is left out.
            Assert.DoesNotContain("192.168.1.1", this.site.Send(list + "undefined&f1=0&f2=&f3=&f4=0").Body);
            // Enumerable.Range(10, 25) gives WG10 to WG34. Every name has two digits, so text
            // order is numeric order.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASWorkgroups (ServerName, Workgroup) VALUES " + string.Join(", ", Enumerable.Range(10, 25).Select(i => $"(N'SCAN1', N'WG{i}')")));
            // sel names the last workgroup, and the page comes back as 1 although page=0 was asked
            // for.
            Assert.Contains("id=\"targetspage\" value=\"1\"", this.site.Send(list + this.site.Scalar("SELECT MAX(ID) FROM tsysASWorkgroups") + "&f1=0&f2=&f3=&f4=-1").Body);

            var id = this.site.Scalar("SELECT RangeID FROM tsysIPScanRanges WHERE Description = N'Office'");
            // Day1 is shown as monday, and only the time of day of Day1time is used.
            Assert.Contains("Scheduled every monday at 08:30", this.site.Send("Scanning/ScanningMethods/ShowSchedule.aspx?type=IPRange&id=" + id).Body);
            // An unknown id is a 404 carrying the message, not an empty schedule.
            Assert.Equal((404, "The scanning target was not found."), this.site.Send("Scanning/ScanningMethods/ShowSchedule.aspx?type=IPRange&id=999"));
            // A GET of the add action returns its form.
            Assert.Contains("id=\"IPStart\"", this.site.Send(Actions + "actaddscanningtarget").Body);
            // Removes this test's rows so the lists and counts in later tests start empty. SCAN1
            // itself stays.
            this.site.Sql.Execute("ralvorix", "DELETE FROM tsysIPScanRanges; DELETE FROM tsysIPExclude; DELETE FROM tsysASWorkgroups");
        }

        [Fact]
        public void ScanningTargetsAreAddedEnabledAndDeletedWithTheirOwnChecks()
        {
            // SCAN2 is used only here, so other tests' rows don't mix with these.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername) VALUES (N'SCAN2')");
            const string add = "Scanning/ScanningMethods/ScanningServerActions.aspx?Servername=SCAN2&action=actaddscanningtarget";
            // Type 3 is an IP range. chTue with txtTue sets Day2, the Tuesday run.
            Assert.Equal(Ok, this.site.Send(add, Form("ScanningTarget", "3", "IPStart", "10.0.0.1", "IPEnd", "10.0.0.50", "Enabled", "on", "chTue", "on", "txtTue", "09:15")).Body);
            Assert.Equal(167772161m, Convert.ToDecimal(this.site.Scalar("SELECT StartIP FROM tsysIPScanRanges WHERE Servername = N'SCAN2'")));
            // The bit column comes back boxed as a bool, so it is compared with true.
            Assert.Equal(true, this.site.Scalar("SELECT Day2 FROM tsysIPScanRanges WHERE Servername = N'SCAN2' AND EndIP = 167772210 AND Enabled = 1"));
            // A start above the end is refused.
            Assert.Contains("\"Emsg\":\"Please enter a valid IP range.\"", this.site.Send(add, Form("ScanningTarget", "3", "IPStart", "10.0.0.9", "IPEnd", "10.0.0.1")).Body);
            // A target of only a space counts as empty.
            Assert.Contains("\"Emsg\":\"Please enter a scanning target.\"", this.site.Send(add, Form("ScanningTarget", "8", "AdsiPath", " ")).Body);
            // Type 12 is refused under the licence this site runs with.
            Assert.Contains("\"Emsg\":\"This feature is disabled for your license type.\"", this.site.Send(add, Form("ScanningTarget", "12")).Body);
            // NONE is no scanning server, so even a filled-in target is refused.
            Assert.Contains("\"Emsg\":\"The scanning server was not found.\"", this.site.Send(add.Replace("SCAN2", "NONE"), Form("ScanningTarget", "7", "Target", "PC1")).Body);

            // The event log's schedule: every N minutes or hours.
            Assert.Equal(Ok, this.site.Send(add, Form("ScanningTarget", "10", "Target", "PC7", "Waittime", "30", "minhourip", "Minutes")).Body);
            var log = this.site.Scalar("SELECT ScheduleID FROM tsysLogSchedule WHERE ScanTarget = N'PC7'");
            // \s+ allows any whitespace between the number and the unit, and Minute also matches
            // Minutes.
            Assert.Matches("Runs every 30\\s+Minute", this.site.Send("Scanning/ScanningMethods/ShowSchedule.aspx?type=EventlogScan&id=" + log).Body);

            // SCAN2 has only the one range, so Scalar finds it.
            var range = this.site.Scalar("SELECT RangeID FROM tsysIPScanRanges WHERE Servername = N'SCAN2'").ToString();
            var targets = "Scanning/ScanningMethods/ScanningServerActions.aspx?ScanServer=SCAN2&Servername=SCAN2&action=";
            // CHKactaddscanningtarget sets Enabled on an existing target, found by Type and
            // UniqueInfo, here to 0.
            Assert.Equal(Ok, this.site.Send(targets + "CHKactaddscanningtarget", Form("Type", "3", "UniqueInfo", range, "Enabled", "0")).Body);
            Assert.Equal(false, this.site.Scalar("SELECT Enabled FROM tsysIPScanRanges WHERE RangeID = " + range));
            Assert.Equal(Ok, this.site.Send(targets + "actDelScanTarget", Form("Type", "3", "UniqueInfo", range)).Body);
            // A second delete of the same key finds nothing and says so.
            Assert.Contains("\"Emsg\":\"The scanning target was not found.\"", this.site.Send(targets + "actDelScanTarget", Form("Type", "3", "UniqueInfo", range)).Body);
            // The same key in another kind's table is not touched.
            Assert.Equal(1, Convert.ToInt32(this.site.Scalar("SELECT COUNT(1) FROM tsysLogSchedule")));
        }

        [Fact]
        public void LdapConfigurationsAreSavedRefusedAndDeleted()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysASServers (Servername) VALUES (N'SCAN3')");
            const string actions = "Scanning/ScanningMethods/LdapConfigurationsActions.aspx?Servername=SCAN3&action=";
            // The GET form has SCAN3 preselected.
            Assert.Contains("<option selected=\"selected\">SCAN3</option>", this.site.Send(actions + "addLdapConfig").Body);
            Assert.Equal(Ok, this.site.Send(actions + "addLdapConfig", Form("Servername", "SCAN3", "Domain", "corp.local", "DomainController", "dc1.corp.local", "Port", "636", "UseLdaps", "on")).Body);
            // Port 0 falls outside 1 to 65535.
            Assert.Contains("\"Emsg\":\"Please enter a port from 1 to 65535.\"", this.site.Send(actions + "addLdapConfig", Form("Servername", "SCAN3", "Domain", "x", "DomainController", "y", "Port", "0")).Body);
            Assert.Contains("\"Emsg\":\"The scanning server was not found.\"", this.site.Send(actions + "addLdapConfig", Form("Servername", "NONE", "Domain", "x", "DomainController", "y", "Port", "389")).Body);
            // UseLdaps on is listed as Yes.
            Assert.Contains("<td>corp.local</td><td>dc1.corp.local</td><td>636</td><td>Yes</td>", this.site.Send("Scanning/ScanningMethods/LdapConfigurations.aspx?Server=SCAN3").Body);
            // The table holds only the row saved above, so Scalar needs no WHERE.
            var id = this.site.Scalar("SELECT Id FROM tsysLdapConfiguration");
            // Deleting takes a posted confirm=1.
            Assert.Equal(Ok, this.site.Send(actions + "delLdapConfig&id=" + id, Form("confirm", "1")).Body);
            // Editing an id after its delete gives the not-found error.
            Assert.Contains("\"Emsg\":\"The LDAP configuration was not found.\"", this.site.Send(actions + "editLdapConfig&id=" + id).Body);
        }

        [Fact]
        public void TicketNotesHelpdeskDialogsNotificationsAndTemplates()
        {
            // admin becomes an active agent so the assign dialog lists it. jane will own the
            // ticket.
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblusers (username, userdomain, name) VALUES (N'jane', N'RALVORIX', N'Jane'); INSERT INTO htblagents (userid, active) SELECT userid, 1 FROM htblusers WHERE username = N'admin'");
            this.site.Sql.Execute("ralvorix", "INSERT INTO htbltickets (subject, userid) SELECT N'Printer jammed', userid FROM htblusers WHERE username = N'jane'");
            var tid = this.site.Scalar("SELECT ticketid FROM htbltickets").ToString();
            // The internal note (notetype 1) is an hour newer than the public one (notetype 0).
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblnotes (ticketid, note, notetype, date) VALUES (@p0, N'It still jams', 0, '2024-03-01 11:00:00'), (@p0, N'Check the tray', 1, '2024-03-01 12:00:00')", int.Parse(tid));
            var notes = this.site.Send("helpdesk/TicketNotes.aspx?tid=" + tid).Body;
            // Notes are listed newest first.
            Assert.True(notes.IndexOf("Check the tray") < notes.IndexOf("It still jams"));
            // subtype=1 leaves out the notetype 1 note.
            Assert.DoesNotContain("Check the tray", this.site.Send("helpdesk/TicketNotes.aspx?tid=" + tid + "&subtype=1").Body);
            // max=1 keeps only the newest note.
            Assert.DoesNotContain("It still jams", this.site.Send("helpdesk/TicketNotes.aspx?tid=" + tid + "&max=1").Body);
            Assert.Equal((404, "The ticket was not found."), this.site.Send("helpdesk/TicketNotes.aspx?tid=999"));
            Assert.Contains("Printer jammed", this.site.Send("helpdesk/PrintPreview.aspx?tid=" + tid).Body);

            const string actions = "helpdesk/HelpdeskActions.aspx?action=";
            Assert.Contains("name=\"ticketnr\"", this.site.Send(actions + "jumptoticket").Body);
            // The ticket found is returned as its id in Emsg.
            Assert.Equal("{\"Error\":false,\"Emsg\":\"" + tid + "\"}", this.site.Send(actions + "jumptoticket", Form("ticketnr", tid)).Body);
            Assert.Equal("{\"Error\":true,\"Emsg\":\"This ticket does not exist.\"}", this.site.Send(actions + "jumptoticket", Form("ticketnr", "999")).Body);
            var note = this.site.Scalar("SELECT noteid FROM htblnotes WHERE notetype = 0");
            Assert.Contains(">It still jams</textarea>", this.site.Send(actions + "editnote&noteid=" + note).Body);
            Assert.Equal(Ok, this.site.Send(actions + "editnote&noteid=" + note, Form("note", "It jams again")).Body);
            Assert.Equal("It jams again", this.site.Scalar("SELECT note FROM htblnotes WHERE noteid = " + note));
            // A client gets its ticket's internal note as the notes list does: not at all.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysRoles (Name) VALUES (N'Client'); INSERT INTO tsysRolePermissions (RoleID, PermissionID) SELECT RoleID, 1 FROM tsysRoles WHERE Name = N'Client';"
                + " UPDATE htblusers SET roleid = (SELECT RoleID FROM tsysRoles WHERE Name = N'Client') WHERE username = N'admin'; UPDATE htbltickets SET userid = (SELECT userid FROM htblusers WHERE username = N'admin')");
            // At this point admin holds only the Client role, with permission 1, and owns the
            // ticket.
            var internalNote = this.site.Scalar("SELECT noteid FROM htblnotes WHERE notetype = 1");
            // The tuple's three requests run left to right, all before the roles are restored. The
            // asserts come after the restore, so a failing one can't leave admin a client for the
            // other tests that share the Site.
            var (shown, posted, own) = (this.site.Send(actions + "editnote&noteid=" + internalNote).Body, this.site.Send(actions + "editnote&noteid=" + internalNote, Form("note", "Overwritten")).Body, this.site.Send(actions + "editnote&noteid=" + note).Body);
            // Puts back the Administrator role and jane as the owner.
            this.site.Sql.Execute("ralvorix", "UPDATE htblusers SET roleid = (SELECT RoleID FROM tsysRoles WHERE Name = N'Administrator') WHERE username = N'admin'; UPDATE htbltickets SET userid = (SELECT userid FROM htblusers WHERE username = N'jane')");
            Assert.Equal("{\"Error\":true,\"Emsg\":\"The note was not found.\"}", shown);
            Assert.Equal("{\"Error\":true,\"Emsg\":\"The note was not found.\"}", posted);
            // The refused post did not overwrite the internal note.
            Assert.Equal("Check the tray", this.site.Scalar("SELECT note FROM htblnotes WHERE noteid = " + internalNote));
            // The public note stays editable for the client.
            Assert.Contains(">It jams again</textarea>", own);
            var agent = this.site.Scalar("SELECT agentid FROM htblagents").ToString();
            Assert.Contains("<option value=\"" + agent + "\">admin</option>", this.site.Send(actions + "assignticket&tid=" + tid).Body);
            // 999 is no agent, so the assignment is refused.
            Assert.Contains("\"Emsg\":\"Please select an active agent.\"", this.site.Send(actions + "assignticket&tid=" + tid, Form("agentid", "999")).Body);
            Assert.Equal(Ok, this.site.Send(actions + "assignticket&tid=" + tid, Form("agentid", agent)).Body);
            Assert.Equal(agent, this.site.Scalar("SELECT agentid FROM htbltickets").ToString());

            // The agent is notified of the client's changes to the ticket, not of the agent's own, until checked.
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblHistory (ticketid, userid, description) SELECT @p0, userid, N'Note added' FROM htblusers WHERE username = N'jane'", int.Parse(tid));
            Assert.Equal("{\"Count\":1}", this.site.Send("helpdesk/HelpdeskActions2.aspx?action=checknotification").Body);
            // Clearing all takes a posted all=1.
            Assert.Equal(Ok, this.site.Send("helpdesk/HelpdeskActions2.aspx?action=clearallnotifications", Form("all", "1")).Body);
            Assert.Equal("{\"Count\":0}", this.site.Send("helpdesk/HelpdeskActions2.aspx?action=checknotification").Body);
            // Opening the notifications panel checks them too: the masters' scripts post notificationschecked.
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblHistory (ticketid, userid, description) SELECT @p0, userid, N'Note edited' FROM htblusers WHERE username = N'jane'", int.Parse(tid));
            Assert.Equal("{\"Count\":1}", this.site.Send("helpdesk/HelpdeskActions2.aspx?action=checknotification").Body);
            Assert.Equal(Ok, this.site.Send("helpdesk/helpdeskactions.aspx?action=notificationschecked", Form()).Body);
            Assert.Equal("{\"Count\":0}", this.site.Send("helpdesk/HelpdeskActions2.aspx?action=checknotification").Body);

            const string templates = "helpdesk/TicketTemplateActions.aspx?action=";
            Assert.Equal(Ok, this.site.Send(templates + "savetemplate", Form("name", "Printer", "subject", "Printer problem")).Body);
            // A name of only a space counts as missing.
            Assert.Contains("\"Emsg\":\"Please enter a name and a subject.\"", this.site.Send(templates + "savetemplate", Form("name", " ", "subject", "x")).Body);
            Assert.Contains("\"Name\":\"Printer\",\"Subject\":\"Printer problem\"", this.site.Send("helpdesk/TicketTemplateActions.aspx").Body);
            var template = this.site.Scalar("SELECT templateid FROM htblTicketTemplates");
            Assert.Equal(Ok, this.site.Send(templates + "deletetemplate&id=" + template, Form("id", template.ToString())).Body);
            // A second delete finds nothing.
            Assert.Contains("\"Emsg\":\"The template was not found.\"", this.site.Send(templates + "deletetemplate&id=" + template, Form("id", template.ToString())).Body);
            Assert.Equal((200, "success"), this.site.Send("helpdesk/SessionHeartbeat.ashx?aqb=1"));
        }

        [Fact]
        public void AssetUserReportAndDashboardPages()
        {
            // Username and Userdomain tie the asset to admin, whose user page lists it. The two
            // groups let the save below check one and leave the other.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tblAssets (AssetName, IPAddress, Assettype, Username, Userdomain) VALUES (N'PC01', N'192.168.1.5', -1, N'admin', N'RALVORIX'); INSERT INTO tblAssetGroups (AssetGroup) VALUES (N'Office'), (N'Lab')");
            var asset = this.site.Scalar("SELECT AssetID FROM tblAssets WHERE AssetName = N'PC01'").ToString();
            Assert.Contains("<h1 id=\"assetname\">PC01</h1>", this.site.Send("asset.aspx?AssetID=" + asset).Body);
            // Redirect reads the 302 and its Location instead of the page it leads to. Unknown
            // asset ids are sent to the not-found page.
            Assert.Equal((302, "/AssetNotFound.aspx"), this.Redirect("asset.aspx?AssetID=999"));
            Assert.Equal((302, "/AssetNotFound.aspx"), this.Redirect("editasset.aspx?AssetID=999"));
            Assert.Contains("This asset was not found.", this.site.Send("AssetNotFound.aspx").Body);

            // Saved values are locked against the scans' values; the groups are the ones checked.
            var lab = this.site.Scalar("SELECT AssetGroupID FROM tblAssetGroups WHERE AssetGroup = N'Lab'").ToString();
            Assert.Contains("<input name=\"AssetName\" value=\"PC01\" />", this.site.Send("editasset.aspx?AssetID=" + asset).Body);
            // A valid save redirects to the asset page. Only the Lab group is posted, and Model is
            // sent empty.
            Assert.Equal((302, "/asset.aspx?AssetID=" + asset), this.Redirect("editasset.aspx?AssetID=" + asset, Form("AssetName", "PC02", "Description", "Desk", "State", "2", "Manufacturer", "Dell", "Model", "", "group", lab)));
            // Saving by hand sets the lock flags on the saved fields.
            Assert.Equal("PC02", this.site.Scalar("SELECT AssetName FROM tblAssets WHERE Assetnamelock = 1 AND Descriptionlock = 1"));
            // Manufacturer and State go to tblAssetCustom, with ManufacturerLock set.
            Assert.Equal("Dell", this.site.Scalar("SELECT Manufacturer FROM tblAssetCustom WHERE ManufacturerLock = 1 AND State = 2"));
            var page = this.site.Send("asset.aspx?AssetID=" + asset).Body;
            Assert.Contains("<span class=\"assetgroup\">Lab</span>", page);
            // Office was not checked, so the asset is not in it.
            Assert.DoesNotContain("Office", page);
            // A name of only a space is refused with 400. The apostrophe in the message comes back
            // HTML-encoded as &#39;.
            Assert.Equal((400, "Please enter the asset&#39;s name."), this.site.Send("editasset.aspx?AssetID=" + asset, Form("AssetName", " ")));
            // The search matches part of the IP address.
            Assert.Contains(">PC02</a></td><td>Windows</td><td>192.168.1.5</td>", this.site.Send("Assets.aspx?search=192.168").Body);
            Assert.Contains("asset.aspx?AssetID=" + asset + "\">PC02</a>", this.site.Send("user.aspx?username=admin&userdomain=RALVORIX").Body);
            Assert.Contains("This user was not found.", this.site.Send("user.aspx?username=nobody&userdomain=X").Body);
            // A name from a scan or the directory stays text in the page's title.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tblAssets (AssetName, Assettype) VALUES (N'</title><script>x()</script>', -1); INSERT INTO htblusers (username, userdomain, name) VALUES (N'eve', N'RALVORIX', N'</title><script>y()</script>')");
            // MAX(AssetID) is the asset with the script in its name, just inserted.
            page = this.site.Send("asset.aspx?AssetID=" + this.site.Scalar("SELECT MAX(AssetID) FROM tblAssets")).Body;
            // The title is the encoded name followed by " | Asset".
            Assert.Contains("&lt;/title&gt;&lt;script&gt;x()&lt;/script&gt; | Asset", page);
            Assert.DoesNotContain("<script>x()", page);
            page = this.site.Send("user.aspx?username=eve&userdomain=RALVORIX").Body;
            Assert.Contains("&lt;/title&gt;&lt;script&gt;y()&lt;/script&gt; | User", page);
            Assert.DoesNotContain("<script>y()", page);

            // The tsysreports row registers web50SQLlicenses, so ReportInsert and ReportJson find
            // the report by that name.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tblSqlServers (AssetID, version, Edition) VALUES (@p0, N'15.0', N'Standard'); INSERT INTO tsysreports (ReportQuery, Reporttitle) VALUES (N'web50SQLlicenses', N'SQL Server licenses')", int.Parse(asset));
            Assert.Contains("<td>PC02</td><td>15.0</td><td>Standard</td></tr>", this.site.Send("licensecalsSQL.aspx").Body);
            Assert.Contains("SQL Server licenses</span>", this.site.Send("ReportInsert.aspx?det=web50SQLlicenses&group=1").Body);
            // An unknown report name is a 404 carrying the message.
            Assert.Equal((404, "The report was not found."), this.site.Send("ReportInsert.aspx?det=nothing"));
            // Emsg carries the row count, here 1. spLevel and LicenseTypeName were never set and
            // come back as null.
            Assert.Equal("{\"Error\":false,\"Emsg\":\"1\",\"Columns\":[\"AssetID\",\"AssetName\",\"version\",\"spLevel\",\"Edition\",\"LicenseTypeName\"],\"AddedRows\":[[\"" + asset + "\",\"PC02\",\"15.0\",null,\"Standard\",null]]}",
                this.site.Send("ReportJson.aspx?det=web50SQLlicenses&top=100&page=1").Body);

            // A global tab holds the AWS widget. The region and container rows make PC02 an
            // instance in eu-west-1.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysDashboardTabs (TabName, IsGlobal) VALUES (N'Overview', 1); INSERT INTO tsysDashboardWidgets (TabID, Widget) SELECT TabID, N'Widgets/AwsOverview.aspx' FROM tsysDashboardTabs; INSERT INTO tsysAwsRegions VALUES (N'eu-west-1', N'Ireland', NULL); INSERT INTO tblAWSContainer (AssetID, RegionId, ContainerType) VALUES (@p0, N'eu-west-1', N'Instance')", int.Parse(asset));
            Assert.Contains("data-src=\"/Widgets/AwsOverview.aspx\"", this.site.Send("ViewPage.aspx").Body);
            Assert.Contains("Instance: PC02", this.site.Send("Widgets/AwsOverview.aspx").Body);
            // instances=0 hides the instance list.
            Assert.DoesNotContain("Instance: PC02", this.site.Send("Widgets/AwsOverview.aspx?instances=0").Body);
        }

        /// <summary>
        /// This is the answer of an action that succeeded: Error false and an empty Emsg.
        /// </summary>
        private const string Ok = "{\"Error\":false,\"Emsg\":\"\"}";

        /// <summary>
        /// Takes names and values alternately. An odd count throws on the last name, and no
        /// arguments give an empty form.
        /// </summary>
        private static NameValueCollection Form(params string[] pairs)
        {
            var form = new NameValueCollection();
            for (var i = 0; i < pairs.Length; i += 2) form.Add(pairs[i], pairs[i + 1]);
            return form;
        }

        /// <summary>
        /// Uses Request, which hands back the Location header, so a redirect can be checked without
        /// being followed.
        /// </summary>
        private (int Status, string Location) Redirect(string path, NameValueCollection form = null)
        {
            var (status, _, location) = this.site.Request(path, form);
            return (status, location);
        }
    }
}
