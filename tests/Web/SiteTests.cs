using System;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Tests.SqlServer;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// Requests the web console's pages as Web/start serves them (nginx and fastcgi-mono-server4) on
    /// a free port of 127.0.0.1, from a copy of the site whose web.config points at a database that
    /// the schema scripts made in the SQL Server stand-in, with the signed-in user RALVORIX\admin
    /// (an administrator); Web/stop ends it afterwards. The copy also holds tests/Web/ConfigPage.aspx
    /// as ~/configuration/TestPage.aspx, a page on the configuration master, and tests/Web/HelpdeskPage.aspx
    /// as ~/helpdesk/TestPage.aspx, one on the helpdesk master.
    /// </summary>
    public sealed class Site : IDisposable
    {
        private readonly string site = Path.Combine(Path.GetTempPath(), "site-" + Guid.NewGuid().ToString("N"));

        public Site()
        {
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Web", "Web.csproj"))) root = root.Parent;
            var web = Path.Combine(root.FullName, "Web");
            // Everything under Web/obj is left out of the copy.
            foreach (var file in Directory.GetFiles(web, "*", SearchOption.AllDirectories).Where(f => !f.StartsWith(Path.Combine(web, "obj"))))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.Replace(web, this.site)));
                File.Copy(file, file.Replace(web, this.site));
            }

            File.Copy(Path.Combine(root.FullName, "tests", "Web", "ConfigPage.aspx"), Path.Combine(Directory.CreateDirectory(Path.Combine(this.site, "configuration")).FullName, "TestPage.aspx"));
            // Unlike configuration above, the helpdesk folder is not created here, so the copied
            // site must already have one.
            File.Copy(Path.Combine(root.FullName, "tests", "Web", "HelpdeskPage.aspx"), Path.Combine(this.site, "helpdesk", "TestPage.aspx"));
            var config = Path.Combine(this.site, "web.config");
            // The connection string is swapped only if web.config holds exactly this text.
            // Otherwise Replace leaves the file unchanged and the site keeps its own connection
            // string.
            File.WriteAllText(config, File.ReadAllText(config).Replace("Data Source=127.0.0.1,1433;Initial Catalog=ralvorix;User ID=sa;Password=Stand-in.1", this.Sql.ConnectionString("ralvorix")));
            // The create script gets the server's connection string with no catalog, then the
            // database name and the administrator account. Any nonzero exit fails the fixture
            // before the site is started.
            Assert.Equal(0, Run(Path.Combine(root.FullName, "033_PrineMex", "Schema", "create"), $"\"{this.Sql.ConnectionString("master").Replace(";Initial Catalog=master", string.Empty)}\" ralvorix \"RALVORIX\\admin\""));

            this.Port = Service.ProbeTests.FreePort();
            Assert.Equal(0, Run(Path.Combine(this.site, "start"), this.Port.ToString()));
        }

        public SqlServerFixture Sql { get; } = new SqlServerFixture();

        public int Port { get; }

        public void Dispose()
        {
            Run(Path.Combine(this.site, "stop"), this.Port.ToString());
            // The server is stopped before its files are deleted. Directory.Delete throws if
            // web-console-<port> is absent.
            Directory.Delete(Path.Combine(Path.GetTempPath(), "web-console-" + this.Port), true);
            Directory.Delete(this.site, true);
            // The database goes last, after the site that connects to it has stopped.
            this.Sql.Dispose();
        }

        /// <summary>
        /// Asks for a page (a POST when a form is given), following no redirect unless told to, in the
        /// session of the cookies when given.
        /// </summary>
        public (int Status, string Body, string Location) Request(string path, NameValueCollection form = null, bool followRedirects = false, CookieContainer cookies = null)
        {
            var request = (HttpWebRequest)WebRequest.Create($"http://127.0.0.1:{this.Port}/{path}");
            // With redirects off, a 302 comes back as is and its Location header can be read.
            request.AllowAutoRedirect = followRedirects;
            request.CookieContainer = cookies;
            if (form != null)
            {
                // Each value of a key becomes its own pair. Values are escaped and keys are not: {
                // ok = "a b" } gives "ok=a%20b". The escaped text is all ASCII, but a non-ASCII
                // key would turn into '?'.
                var data = Encoding.ASCII.GetBytes(string.Join("&", form.AllKeys.SelectMany(key => form.GetValues(key).Select(value => key + "=" + Uri.EscapeDataString(value)))));
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (var stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }

            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                // Location is null when the response has no such header.
                return ((int)response.StatusCode, reader.ReadToEnd(), response.Headers["Location"]);
            }
        }

        /// <summary>
        /// Asks for a page as <see cref="Request"/> does, answering its status and text alone.
        /// </summary>
        public (int Status, string Body) Send(string path, NameValueCollection form = null, bool followRedirects = false)
        {
            var (status, body, _) = this.Request(path, form, followRedirects);
            return (status, body);
        }

        /// <summary>
        /// When no __VIEWSTATE field with id before value is found, this gives an empty string.
        /// </summary>
        public static string ViewState(string page) => Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;

        public object Scalar(string sql)
        {
            using (var connection = new SqlConnection(this.Sql.ConnectionString("ralvorix")))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                var value = command.ExecuteScalar();
                // DBNull turns into null. ExecuteScalar also gives null when no row comes back.
                return value is DBNull ? null : value;
            }
        }

        private static int Run(string file, string arguments)
        {
            // With UseShellExecute off, the script is started directly. WaitForExit has no
            // timeout.
            using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }

    public class SiteTests : IClassFixture<Site>
    {
        private readonly Site site;

        public SiteTests(Site site)
        {
            this.site = site;
            // xUnit builds this class once per test while the Site is shared, so this resets every
            // user before each test. It undoes the Viewer role that
            // UserWithoutThePermissionIsSentAway leaves behind. The formats set here give the page
            // dates asserted below, such as 01-01-2030 08:00.
            site.Sql.Execute("ralvorix", "UPDATE htblusers SET roleid = (SELECT RoleID FROM tsysRoles WHERE Name = N'Administrator'), dateformat = @p0, timeformat = @p1", "dd-MM-yyyy", "HH:mm");
        }

        [Fact]
        public void StylePageIsServedWithWhatItsClassComputes()
        {
            using (var client = new WebClient())
            {
                string css = client.DownloadString($"http://127.0.0.1:{this.site.Port}/css/style.aspx");
                Assert.Equal("text/css", client.ResponseHeaders["Content-Type"]);
                // The path prefix of the site at the root, and the modern look that web.config sets.
                Assert.Contains("background: url(\"/images/Windows16.png\") no-repeat center;", css);
                Assert.Contains("border-radius: 6px;", css);
            }
        }

        [Fact]
        public void SignedInUserGetsAConfigurationPageInsideTheMainMasterAndItsScript()
        {
            using (var client = new WebClient())
            {
                string page = client.DownloadString($"http://127.0.0.1:{this.site.Port}/configuration/TestPage.aspx");
                Assert.Contains("<p id=\"testcontent\">A page on the configuration master</p>", page);
                Assert.Contains("<span id=\"menuUsername\" style=\"color: #FFFFFF; margin: 0px 8px;\"><b>admin</b></span>", page);
                Assert.Contains("<div class=\"navigation-frame\"><span>Installation settings</span>", page);
                Assert.Contains("js/main.master.js.aspx?webversion=0.0.0&amp;canconfigure=1&amp;agent=1&amp;servers=0", page);

                // The main master's script, with the user's id and date formats, and the licence as refused.
                string script = client.DownloadString($"http://127.0.0.1:{this.site.Port}/js/main.master.js.aspx?webversion=0.0.0&canconfigure=1&agent=1&servers=0");
                Assert.Contains("var curu = '1';", script);
                // The user's dd-MM-yyyy plus HH:mm come out as DD-MM-YYYY HH:mm here.
                Assert.Contains("nextDateFormat = 'DD-MM-YYYY HH:mm';", script);
                Assert.Contains("updatejson.aspx?state=InvalidKey&type=Freeware&", script);
            }
        }

        [Fact]
        public void SignedInAgentGetsAHelpdeskPageWithItsTicketsNotificationsAndEvents()
        {
            // These ids assume a fresh database: admin is user 1 and jane is user 2. Incident
            // becomes type 1, and the tickets become 1 and 2, which htblHistory and
            // htblScheduleInfo refer to by number.
            this.site.Sql.Execute("ralvorix", "INSERT INTO htblusers (username, userdomain, name) VALUES (N'jane', N'RALVORIX', N'Jane Doe'); INSERT INTO htblagents (userid) SELECT userid FROM htblusers WHERE username = N'admin';"
                + " INSERT INTO htblTicketTypes (name, color, icon) VALUES (N'Incident', N'#cc0000', N'incident.png'); INSERT INTO htblPriorities (priority, color) VALUES (2, N'#00aa00')");
            this.site.Sql.Execute("ralvorix", "INSERT INTO htbltickets (subject, userid, typeid) SELECT N'Printer jammed', userid, 1 FROM htblusers WHERE username = N'jane'; INSERT INTO htbltickets (subject, userid, agentid) SELECT N'Mail is down', userid, 1 FROM htblusers WHERE username = N'jane';"
                + " INSERT INTO htblHistory (ticketid, userid, date) SELECT 2, userid, '2024-03-02 09:30:00' FROM htblusers WHERE username = N'jane'; INSERT INTO htblSchedule (Title, StartDate, RepeatType) VALUES (N'Maintenance', '2030-01-01 08:00:00', 2), (N'Backup', '2030-01-01 08:00:00', 0);"
                + " INSERT INTO htblScheduleInfo (EventID, userid, changedby, InfoType, datechanged) VALUES (1, 1, 2, 0, '2024-03-01 12:00:00'), (1, 1, 2, 2, '2024-03-01 12:05:00'), (2, 1, 2, 1, '2099-01-01 00:00:00')");
            var page = this.site.Request("helpdesk/TestPage.aspx").Body;
            Assert.Contains("<p id=\"testcontent\">A page on the helpdesk master</p>", page);
            Assert.Contains("id=\"menuUsername\"><b>admin</b>", page);
            Assert.Matches(@"#1: Printer jammed</b>\s+<div style=""margin-top: 5px; color:#cc0000;""><img [^>]+src=""/helpdesk/icons/incident.png""/>&nbsp;Incident</div>", page);
            Assert.Contains("background-color: #00aa00;", page);
            Assert.Contains("\\\"Name\\\":\\\"Jane Doe\\\",\\\"Subject\\\":\\\"Mail is down\\\"", page);
            Assert.Contains("01-01-2030 08:00, Every week", page);
            // The datechanged of 2024-03-01 12:05 shows as 01-03-2024 12:05 under dd-MM-yyyy.
            Assert.Matches(@"Event removed, Event changed by Jane Doe\.\s+</b>\s+<b [^>]+>\s+@01-03-2024 12:05", page);
            Assert.DoesNotContain("Backup", page);

            // The shortcuts, when the helpdesk's setup and the agent's own switch are on; the warning to an
            // inactive agent until the session says it was answered.
            this.site.Sql.Execute("ralvorix", "UPDATE htblHelpdeskSetup SET shortcuts = 1; INSERT INTO htblShortcuts (ShortcutID, Code) VALUES (1, 72); UPDATE htblusers SET inactive = 1");
            var cookies = new CookieContainer();
            page = this.site.Request("helpdesk/TestPage.aspx", cookies: cookies).Body;
            Assert.Matches(@"if \(e.which == '72'\) {\s+window.location = '/helpdesk/Default.aspx';", page);
            Assert.Contains("You are currently an inactive helpdesk agent", page);
            // The shared cookies keep the session that records the answer. A request without them
            // would start a new session.
            this.site.Request("helpdesk/HelpdeskActions2.aspx?action=inactiveagenterror", new NameValueCollection { { "ok", "1" } }, cookies: cookies);
            Assert.DoesNotContain("You are currently an inactive helpdesk agent", this.site.Request("helpdesk/TestPage.aspx", cookies: cookies).Body);
            this.site.Sql.Execute("ralvorix", "UPDATE htblagents SET shortcuts = 0; UPDATE htblusers SET inactive = 0");
            Assert.DoesNotContain("e.which == '72'", this.site.Request("helpdesk/TestPage.aspx").Body);
        }

        [Fact]
        public void UserWithoutThePermissionIsSentAway()
        {
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysRoles (Name) VALUES (@p0); INSERT INTO tsysRolePermissions (RoleID, PermissionID) SELECT RoleID, 1 FROM tsysRoles WHERE Name = @p0", "Viewer");
            this.site.Sql.Execute("ralvorix", "UPDATE htblusers SET roleid = (SELECT RoleID FROM tsysRoles WHERE Name = @p0)", "Viewer");
            Assert.Equal("/Default.aspx", this.Location("configuration/TestPage.aspx"));

            // A role named for the user's own name overrides the user's row; one without website access sends to the login page.
            this.site.Sql.Execute("ralvorix", "INSERT INTO tsysRoles (Name) VALUES (@p0); INSERT INTO tsysRoleMembers (RoleID, Member) SELECT RoleID, @p1 FROM tsysRoles WHERE Name = @p0", "Nothing", "ralvorix\\ADMIN");
            Assert.Equal("/login.aspx", this.Location("configuration/TestPage.aspx"));
            // The constructor resets roleid but not role members, so the membership is removed
            // here.
            this.site.Sql.Execute("ralvorix", "DELETE FROM tsysRoleMembers");
        }

        private string Location(string path)
        {
            var (status, _, location) = this.site.Request(path);
            // Found is 302.
            Assert.Equal((int)HttpStatusCode.Found, status);
            return location;
        }
    }
}
