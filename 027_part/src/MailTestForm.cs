/*
 * Tests mail servers from a Windows Forms window. One side checks that a mailbox can be reached
 * and read over IMAP, POP3, EWS or the Microsoft Graph REST API, and the other sends one message
 * over SMTP, EWS or Graph; every step is logged as colored lines in the results box. The button
 * handlers pick a worker method from the selected index of a mode combo. Each worker clears the
 * log, validates the form fields, connects and logs in, then probes or sends, and the protocol
 * workers disconnect and dispose their client in a finally block. The template, mode and login
 * handlers enable, clear and preset fields, and setting one combo index raises the others'
 * handlers, so the order of those assignments matters. Graph calls get an app token through MSAL
 * and call the REST endpoints with a plain HttpClient, taking base addresses from two static
 * tables keyed by the cloud selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Rebex.Net;
using System.Net.Http;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using System.Drawing;
using Newtonsoft.Json.Linq;
using Message = Microsoft.Graph.Models.Message;

public sealed partial class MailTestForm : Form
{
    /// <summary>
    /// Base authority address for each cloud choice, keyed by the exact item text of the cloud
    /// combo boxes. The empty key is used when no cloud item is selected (SelectedIndex -1) and
    /// holds the same value as the first cloud item. AcquireTokenAsync appends the tenant and a
    /// fixed suffix to the value. Any other key throws KeyNotFoundException, so a new cloud item
    /// needs an entry here and in GraphUrls.
    /// </summary>
    private static Dictionary<string, string> AuthorityUrls = new Dictionary<string, string>
    {
        { string.Empty, StringTable.asp(1328320317) },
        { StringTable.asp(1328320276), StringTable.asp(1328320317) },
        { StringTable.asp(1328320355), StringTable.asp(1328320328) },
        { StringTable.asp(1328320416), StringTable.asp(1328320328) },
        { StringTable.asp(1328320399), StringTable.asp(1328320411) },
    };

    /// <summary>
    /// Graph base address for each cloud choice, with the same keys as AuthorityUrls; the empty key
    /// again equals the first item. It feeds both the REST endpoint built in TestGraph and
    /// SendGraph and the token scope built in AcquireTokenAsync, so the token audience and the
    /// called host always come from the same row.
    /// </summary>
    private static Dictionary<string, string> GraphUrls = new Dictionary<string, string>
    {
        { string.Empty, StringTable.asp(1328320459) },
        { StringTable.asp(1328320276), StringTable.asp(1328320459) },
        { StringTable.asp(1328320355), StringTable.asp(1328320044) },
        { StringTable.asp(1328320416), StringTable.asp(1328320014) },
        { StringTable.asp(1328320399), StringTable.asp(1328320100) },
    };

    /// <summary>
    /// Presets the combos after InitializeComponent has wired the event handlers, so each
    /// SelectedIndex assignment here runs the matching change handler. The security combos are set
    /// first because the mode handlers may override them. The template is set last, and its handler
    /// rewrites modes, servers, ports and login options to template 0, so the form opens with that
    /// preset.
    /// </summary>
    public MailTestForm()
    {
        AppInitializer.axa();
        InitializeComponent();
        receiveSecurityComboBox.SelectedIndex = 0;
        sendSecurityComboBox.SelectedIndex = 0;
        receiveModeComboBox.SelectedIndex = 0;
        sendModeComboBox.SelectedIndex = 0;
        templateComboBox.SelectedIndex = 0;
        // The Graph credential boxes stay disabled until a Graph mode is chosen; the mode handlers
        // clear and disable them again on every mode change.
        receiveGraphClientIdTextBox.Enabled = false;
        receiveGraphTenantTextBox.Enabled = false;
        receiveGraphSecretTextBox.Enabled = false;
        sendGraphClientIdTextBox.Enabled = false;
        sendGraphTenantTextBox.Enabled = false;
        sendGraphSecretTextBox.Enabled = false;
    }

    /// <summary>
    /// Maps the receive mode index to a worker: 0 IMAP, 1 POP3, 2 EWS, 3 Graph. An index of -1 or
    /// any other value does nothing. A new protocol object is created on each click and the worker
    /// disposes it, so no connection outlives a test.
    /// </summary>
    private void TestConnectionButton_Click(object sender, EventArgs e)
    {
        if (receiveModeComboBox.SelectedIndex == 0)
        {
            TestImap(new Imap());
        }
        else if (receiveModeComboBox.SelectedIndex == 1)
        {
            TestPop3(new Pop3());
        }
        else if (receiveModeComboBox.SelectedIndex == 2)
        {
            TestEws(new Ews());
        }
        else if (receiveModeComboBox.SelectedIndex == 3)
        {
            TestGraph();
        }
    }

    /// <summary>
    /// Runs the POP3 check synchronously on the UI thread: it validates the fields, connects, logs
    /// in if asked and then requests the message count. The finally block disconnects and disposes
    /// pop3, so the caller hands over ownership, and even an early return after a failed validation
    /// passes through it.
    /// </summary>
    private void TestPop3(Pop3 pop3)
    {
        var results = resultsTextBox;
        try
        {
            // Tells the client to ignore unparsable signatures and headers instead of failing on
            // them.
            pop3.Settings.IgnoreUnparsableSignatures = true;
            pop3.Settings.IgnoreUnparsableHeaders = true;

            SslMode sslMode;
            // Security index 1 maps to explicit TLS (upgraded after connecting), 2 to implicit TLS
            // (encrypted from the start), and 0 or -1 to no TLS. TestImap and SendSmtp repeat this
            // mapping, so the combo item order must stay in step with it.
            switch (receiveSecurityComboBox.SelectedIndex)
            {
                case 1: sslMode = SslMode.Explicit; break;
                case 2: sslMode = SslMode.Implicit; break;
                default: sslMode = SslMode.None; break;
            }

            // The log is cleared before validation, so a validation error appears alone under the
            // start line.
            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            // Update repaints the box at once. The connect and login calls below block the UI
            // thread, so without it the progress lines would only appear after the handler
            // returns.
            results.Update();

            // Checks run in a fixed order and stop at the first failure: server, then port, then
            // username and password, which are checked only when login is ticked.
            if (string.IsNullOrWhiteSpace(receiveServerTextBox.Text))
            {
                WriteError(StringTable.asp(1328320085), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(receivePortTextBox.Text))
            {
                WriteError(StringTable.asp(1328320130), results);
                return;
            }

            if (receiveLoginCheckBox.Checked && string.IsNullOrWhiteSpace(receiveUsernameTextBox.Text))
            {
                WriteError(StringTable.asp(1328320227), results);
                return;
            }

            if (receiveLoginCheckBox.Checked && string.IsNullOrWhiteSpace(receivePasswordTextBox.Text))
            {
                WriteError(StringTable.asp(1328320192), results);
                return;
            }

            // Convert.ToInt32 throws FormatException or OverflowException for text that is not a
            // whole Int32, such as "99.5"; the catch block logs it like any connection error.
            pop3.Connect(receiveServerTextBox.Text, Convert.ToInt32(receivePortTextBox.Text), sslMode);

            AppendColoredText(StringTable.asp(1328319108) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(StringTable.asp(1328320801) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // When login is unticked, the username and password are neither checked nor sent.
            if (receiveLoginCheckBox.Checked)
            {
                pop3.Login(receiveUsernameTextBox.Text, receivePasswordTextBox.Text);
                AppendColoredText(StringTable.asp(1328320821) + Environment.NewLine, Color.Green, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328320792) + Environment.NewLine, Color.Green, results);
            }
            results.Update();

            // The count is discarded; the call only has to succeed to show that the session
            // accepts commands.
            pop3.GetMessageCount();
            AppendColoredText(StringTable.asp(1328320879) + Environment.NewLine, Color.Green, results);

            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();
        }
        catch (Exception ex)
        {
            // ExceptionFormatter.MessageOf turns any failure after validation into one red line,
            // whether it comes from connecting, logging in, counting or parsing the port.
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            // Every path through the method ends here, including the early validation returns.
            pop3.Disconnect();
            pop3.Dispose();
        }
    }

    /// <summary>
    /// Follows the same flow as TestPop3, with the same field checks and security mapping. After
    /// login it walks the whole folder tree and prints each folder with its message count, then
    /// sets tab stops so the counts line up. The client is owned and disposed here.
    /// </summary>
    private void TestImap(Imap imap)
    {
        var results = resultsTextBox;
        try
        {
            imap.Settings.IgnoreUnparsableSignatures = true;
            imap.Settings.IgnoreUnparsableHeaders = true;

            SslMode sslMode;
            switch (receiveSecurityComboBox.SelectedIndex)
            {
                case 1: sslMode = SslMode.Explicit; break;
                case 2: sslMode = SslMode.Implicit; break;
                default: sslMode = SslMode.None; break;
            }

            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (string.IsNullOrWhiteSpace(receiveServerTextBox.Text))
            {
                WriteError(StringTable.asp(1328320085), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(receivePortTextBox.Text))
            {
                WriteError(StringTable.asp(1328320130), results);
                return;
            }

            if (receiveLoginCheckBox.Checked && string.IsNullOrWhiteSpace(receiveUsernameTextBox.Text))
            {
                WriteError(StringTable.asp(1328320227), results);
                return;
            }

            if (receiveLoginCheckBox.Checked && string.IsNullOrWhiteSpace(receivePasswordTextBox.Text))
            {
                WriteError(StringTable.asp(1328320192), results);
                return;
            }

            // The port must be a whole number here too; other text throws into the catch block.
            imap.Connect(receiveServerTextBox.Text, Convert.ToInt32(receivePortTextBox.Text), sslMode);

            AppendColoredText(StringTable.asp(1328319108) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(StringTable.asp(1328320801) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (receiveLoginCheckBox.Checked)
            {
                imap.Login(receiveUsernameTextBox.Text, receivePasswordTextBox.Text);
                AppendColoredText(StringTable.asp(1328320821) + Environment.NewLine, Color.Green, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328320792) + Environment.NewLine, Color.Green, results);
            }
            AppendColoredText(Environment.NewLine, Color.White, results);

            AppendColoredText(StringTable.asp(1328320893) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // Each folder from this listing goes to WriteFolderTree, which selects it to count its
            // messages and then lists and recurses into its children.
            foreach (var folder in imap.GetFolderList())
            {
                WriteFolderTree(folder, imap, results);
            }

            results.Update();

            AppendColoredText(StringTable.asp(1328320879) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);

            results.Update();
            // Runs once all text is written, because FormatResults selects the whole text to set
            // its tab stops.
            FormatResults(results);
        }
        catch (Exception ex)
        {
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            imap.Disconnect();
            imap.Dispose();
        }
    }

    /// <summary>
    /// Writes one line for the folder, then recurses depth-first into the folders listed under its
    /// name, so children appear directly below their parent. The indentation comes from the
    /// folder's path depth, not from the recursion depth. Each line costs a folder select and a
    /// message listing, and the last folder visited stays selected.
    /// </summary>
    private void WriteFolderTree(ImapFolder folder, Imap imap, RichTextBox results)
    {
        // The format string receives the indent, name, count and newline as arguments 0 to 3.
        AppendColoredText(string.Format(StringTable.asp(1328320836), GetFolderIndent(folder), folder.Name, GetMessageCount(imap, folder), Environment.NewLine), Color.Black, results);
        // Children are listed by the folder's full name; an empty result ends the recursion for
        // this branch.
        if (imap.GetFolderList(folder.Name).Count > 0)
        {
            foreach (var child in imap.GetFolderList(folder.Name))
            {
                WriteFolderTree(child, imap, results);
            }
        }
    }

    /// <summary>
    /// Counts messages by selecting the folder and listing what it holds. Any failure, such as a
    /// folder that cannot be selected, gives 0, so one bad folder does not stop the tree walk; a 0
    /// in the log can therefore mean empty or unreadable.
    /// </summary>
    private static int GetMessageCount(Imap imap, ImapFolder folder)
    {
        try
        {
            imap.SelectFolder(folder.Name);
            return imap.GetMessageList().Count;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// The depth is the number of delimiter characters in the full folder name. For example,
    /// "Inbox/Work/Old" with delimiter "/" splits into three parts, giving depth 2, so the table
    /// string is appended twice. Only the first character of the delimiter is used, and a top-level
    /// name gives depth 0 and an empty indent.
    /// </summary>
    private static string GetFolderIndent(ImapFolder folder)
    {
        var indent = string.Empty;
        var depth = folder.Name.Split(new[] { folder.Delimiter.ToCharArray()[0] }).Length - 1;
        if (depth > 0)
        {
            for (var i = 0; i < depth; i++)
            {
                indent += StringTable.asp(1328320928);
            }
        }
        return indent;
    }

    /// <summary>
    /// Checks a mailbox through Graph: it validates the four Graph fields, gets an HttpClient that
    /// carries a token, resolves the mailbox to a user id, then lists that user's mail folders.
    /// Being async void, its exceptions are seen only by the catch block here. The awaits below
    /// have no ConfigureAwait(false), so they resume on the UI thread, where the writes to the
    /// results box must happen.
    /// </summary>
    private async void TestGraph()
    {
        var results = resultsTextBox;
        // Created up front so the finally block has an object to dispose on every path; the
        // authorized client replaces it further down.
        var client = new HttpClient();
        try
        {
            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // All four Graph fields are required and are checked in this order: client id, tenant,
            // secret, mailbox. The first empty one ends the test.
            if (string.IsNullOrWhiteSpace(receiveGraphClientIdTextBox.Text))
            {
                WriteError(StringTable.asp(1328319035), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(receiveGraphTenantTextBox.Text))
            {
                WriteError(StringTable.asp(1328319007), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(receiveGraphSecretTextBox.Text))
            {
                WriteError(StringTable.asp(1328319091), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(receiveGraphMailboxTextBox.Text))
            {
                WriteError(StringTable.asp(1328319147), results);
                return;
            }

            AppendColoredText(StringTable.asp(1328319108) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();

            AppendColoredText(StringTable.asp(1328319214) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // The cloud text picks the base address. With no cloud selected (index -1 after
            // ClearCloudSelection) the empty key is used; template 4 selects cloud item 0, whose
            // row holds the same address as the empty key.
            var endpoint = (GraphUrls[receiveCloudComboBox.SelectedItem == null ? string.Empty : receiveCloudComboBox.SelectedItem.ToString()] + StringTable.asp(1328319185));

            // Blocks the UI thread until the token arrives. This completes only because every
            // await inside CreateGraphClientAsync and AcquireTokenAsync uses
            // ConfigureAwait(false), so none of their continuations needs the blocked UI thread.
            client = CreateGraphClientAsync(receiveGraphClientIdTextBox.Text, receiveGraphTenantTextBox.Text, receiveGraphSecretTextBox.Text, receiveCloudComboBox.SelectedItem == null ? string.Empty : receiveCloudComboBox.SelectedItem.ToString()).ConfigureAwait(false).GetAwaiter().GetResult();
            AppendColoredText(StringTable.asp(1328319776) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();

            AppendColoredText(StringTable.asp(1328319759) + Environment.NewLine, Color.Blue, results);
            results.Update();
            // GetUserAsync does not check the HTTP status, so an error reply deserializes into a
            // User without a usable Id and takes the error branch below.
            var user = await GetUserAsync(client, receiveGraphMailboxTextBox.Text, endpoint);

            // Only an Id that parses as a non-empty GUID counts as found; a null or unparsable id
            // takes the error branch. userId is then reused to build the folder request.
            if (user != null && Guid.TryParse(user.Id, out var userId) && userId != Guid.Empty)
            {
                AppendColoredText(StringTable.asp(1328319843) + Environment.NewLine, Color.Green, results);
                AppendColoredText(Environment.NewLine, Color.White, results);
                results.Update();
            }
            else
            {
                WriteError(StringTable.asp(1328319861), results);
                return;
            }

            AppendColoredText(StringTable.asp(1328319829) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // The folders come from the array that GetJsonValueAsync extracts from the response;
            // an empty list is reported as an error.
            var folders = await GetMailFoldersAsync(client, userId.ToString(), endpoint);

            if (folders.Count > 0)
            {
                foreach (var folder in folders)
                {
                    AppendColoredText(folder.DisplayName + StringTable.asp(1328319930) + Environment.NewLine, Color.Black, results);
                }
                results.Update();

                AppendColoredText(StringTable.asp(1328319922) + Environment.NewLine, Color.Green, results);
                results.Update();
            }
            else
            {
                WriteError(StringTable.asp(1328319875), results);
            }
        }
        catch (Exception ex)
        {
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            // Disposes whichever client is current: the initial one after an early return, the
            // authorized one otherwise.
            client.Dispose();
        }
    }

    /// <summary>
    /// Builds a new HttpClient that carries a fresh app token in its Authorization header, an
    /// Accept header with the same media type PostJsonAsync uses for bodies, and an extra header
    /// whose value is the tenant. Every await inside uses ConfigureAwait(false), which the blocking
    /// callers in TestGraph and SendGraph rely on.
    /// </summary>
    private async Task<HttpClient> CreateGraphClientAsync(string clientId, string tenant, string secret, string cloud)
    {
        var client = new HttpClient();
        var token = await AcquireTokenAsync(clientId, tenant, secret, cloud).ConfigureAwait(false);
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(StringTable.asp(1328319415), token);
        client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(StringTable.asp(1328319362)));
        client.DefaultRequestHeaders.Add(StringTable.asp(1328319467), tenant);
        return client;
    }

    /// <summary>
    /// Uses the client-credentials flow. It builds a new confidential client application from the
    /// id and secret on every call, so no token is reused between tests, and requests one app token
    /// for the scope. A null cloud counts as empty, so both the scope and the authority come from
    /// the empty-key rows; the authority is that base, plus the tenant, plus a fixed suffix.
    /// Passing true to WithAuthority asks MSAL to validate the authority.
    /// </summary>
    private static async Task<string> AcquireTokenAsync(string clientId, string tenant, string secret, string cloud)
    {
        var scope = GraphUrls[cloud ?? string.Empty] + StringTable.asp(1328319733);
        var authority = AuthorityUrls[cloud ?? string.Empty] + tenant + StringTable.asp(1328319682);
        var result = await ConfidentialClientApplicationBuilder.Create(clientId)
            .WithAuthority(authority, true)
            .WithClientSecret(secret)
            .Build()
            .AcquireTokenForClient(new[] { scope })
            .ExecuteAsync()
            .ConfigureAwait(false);
        return result.AccessToken;
    }

    /// <summary>
    /// Requests the folder collection for a user id and deserializes the array that
    /// GetJsonValueAsync extracts. When that property is absent, a fixed fallback JSON string from
    /// the table is parsed instead.
    /// </summary>
    private static async Task<List<MailFolder>> GetMailFoldersAsync(HttpClient client, string userId, string endpoint)
    {
        var url = endpoint + StringTable.asp(1328319486) + userId + StringTable.asp(1328319478);
        var json = await GetJsonValueAsync(client, url);
        var folders = JsonConvert.DeserializeObject<List<MailFolder>>(json ?? StringTable.asp(1328318696));
        return folders;
    }

    /// <summary>
    /// Reads the whole body and deserializes it into a Graph User whatever the status code, so
    /// callers must validate the Id themselves. UriBuilder turns the string into a Uri and throws
    /// on a malformed address.
    /// </summary>
    private static async Task<User> GetUserAsync(HttpClient client, string mailbox, string endpoint)
    {
        var url = endpoint + StringTable.asp(1328319486) + mailbox;
        using (var response = await client.GetAsync(new UriBuilder(url).Uri).ConfigureAwait(false))
        {
            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<User>(json);
        }
    }

    /// <summary>
    /// Parses the body as a JSON object and returns one top-level property as JSON text, or null
    /// when that property is absent. A body that is not a JSON object makes JObject.Parse throw,
    /// and the exception reaches the caller's catch block.
    /// </summary>
    private static async Task<string> GetJsonValueAsync(HttpClient client, string url)
    {
        using (var response = await client.GetAsync(new UriBuilder(url).Uri).ConfigureAwait(false))
        {
            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // The property name comes from the string table; callers deserialize this value, not
            // the whole body.
            return JObject.Parse(json)[StringTable.asp(1328319451)]?.ToString();
        }
    }

    /// <summary>
    /// Checks an EWS server. It validates the server and, when login is ticked, the credentials; no
    /// port is read because Connect takes only the server. It then logs in, probes the root folder,
    /// looks up three named folders under it, and downloads up to 200 messages from the first. The
    /// root probe and each message download have their own try blocks, so a failure there is logged
    /// in red and the test continues.
    /// </summary>
    private void TestEws(Ews ews)
    {
        var results = resultsTextBox;
        try
        {
            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (string.IsNullOrWhiteSpace(receiveServerTextBox.Text))
            {
                WriteError(StringTable.asp(1328320085), results);
                return;
            }

            if (receiveLoginCheckBox.Checked && string.IsNullOrWhiteSpace(receiveUsernameTextBox.Text))
            {
                WriteError(StringTable.asp(1328320227), results);
                return;
            }

            if (receiveLoginCheckBox.Checked && string.IsNullOrWhiteSpace(receivePasswordTextBox.Text))
            {
                WriteError(StringTable.asp(1328320192), results);
                return;
            }

            ews.Connect(receiveServerTextBox.Text);

            AppendColoredText(StringTable.asp(1328319108) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(StringTable.asp(1328320801) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (receiveLoginCheckBox.Checked)
            {
                ews.Login(receiveUsernameTextBox.Text, receivePasswordTextBox.Text);
                AppendColoredText(StringTable.asp(1328320821) + Environment.NewLine, Color.Green, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328320792) + Environment.NewLine, Color.Green, results);
            }
            AppendColoredText(Environment.NewLine, Color.White, results);

            AppendColoredText(StringTable.asp(1328320958) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // A failed root lookup is logged with its exception text, and the test goes on.
            try
            {
                ews.GetFolderId(EwsFolderId.Root);
                AppendColoredText(StringTable.asp(1328320879) + Environment.NewLine, Color.Green, results);
            }
            catch (Exception ex)
            {
                AppendColoredText(StringTable.asp(1328320924) + ex.Message + Environment.NewLine, Color.Red, results);
            }

            AppendColoredText(Environment.NewLine, Color.White, results);

            AppendColoredText(StringTable.asp(1328320893) + Environment.NewLine, Color.Blue, results);
            results.Update();

            AppendColoredText(Environment.NewLine, Color.White, results);

            AppendColoredText(StringTable.asp(1328321013) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // Each of the three checks searches directly under the root by name and then confirms
            // the found id with FolderExists. Red means not found and green means found, and the
            // same prefix and suffix strings frame every result line.
            var folderName = StringTable.asp(1328320990);
            var firstFolder = ews.FindFolder(EwsFolderId.Root, folderName);
            if (firstFolder == null || !ews.FolderExists(firstFolder.Id))
            {
                AppendColoredText(StringTable.asp(1328316998) + folderName + StringTable.asp(1328320554), Color.Red, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328316998) + folderName + StringTable.asp(1328320537), Color.Green, results);
            }
            results.Update();

            folderName = StringTable.asp(1328320637);
            var secondFolder = ews.FindFolder(EwsFolderId.Root, folderName);
            if (secondFolder == null || !ews.FolderExists(secondFolder.Id))
            {
                AppendColoredText(StringTable.asp(1328316998) + folderName + StringTable.asp(1328320554), Color.Red, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328316998) + folderName + StringTable.asp(1328320537), Color.Green, results);
            }
            results.Update();

            folderName = StringTable.asp(1328320578);
            var thirdFolder = ews.FindFolder(EwsFolderId.Root, folderName);
            if (thirdFolder == null || !ews.FolderExists(thirdFolder.Id))
            {
                AppendColoredText(StringTable.asp(1328316998) + folderName + StringTable.asp(1328320554), Color.Red, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328316998) + folderName + StringTable.asp(1328320537), Color.Green, results);
            }
            results.Update();

            AppendColoredText(Environment.NewLine, Color.White, results);

            AppendColoredText(StringTable.asp(1328320680) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // The indexed page view starts at 0 with size 200, so at most the first 200 messages
            // of the first folder are listed. Each one is downloaded in full to prove it can be
            // read, and a failed download logs one red line and moves on.
            foreach (var messageInfo in ews.GetMessageList(firstFolder.Id, EwsPageView.CreateIndexed(0, 200)))
            {
                try
                {
                    ews.GetMailMessage(messageInfo.Id);
                }
                catch (Exception)
                {
                    AppendColoredText(StringTable.asp(1328320640) + Environment.NewLine, Color.Red, results);
                }
            }

            AppendColoredText(StringTable.asp(1328320879) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);

            results.Update();
            FormatResults(results);
        }
        catch (Exception ex)
        {
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            ews.Disconnect();
            ews.Dispose();
        }
    }

    /// <summary>
    /// Appends text in the given color at the end of the box, first trimming the oldest text once
    /// the box grows past 4 × 256,000 = 1,024,000 characters. For example, with 1,100,000
    /// characters and the first newline at or after index 256,000 sitting at 256,050, the first
    /// 256,051 characters are cut, so only whole lines are kept. If no newline follows, IndexOf
    /// gives -1, cutEnd becomes 0 and is raised to 256,000. Cut moves the removed text to the
    /// clipboard.
    /// </summary>
    public void AppendColoredText(string text, Color color, RichTextBox box)
    {
        const int trimLength = 256000;
        if (box.Text.Length > trimLength * 4)
        {
            var cutEnd = box.Text.IndexOf('\n', trimLength) + 1;
            if (cutEnd < trimLength) cutEnd = trimLength;
            box.Select(0, cutEnd);
            box.Cut();

        }

        try
        {
            // Placing a zero-length selection at the end and setting its color before AppendText
            // is what gives the new text that color; earlier text keeps its own. Exceptions here
            // are swallowed so a logging failure does not end a test.
            box.SelectionStart = box.Text.Length;
            box.SelectionLength = 0;
            box.SelectionColor = color;
            box.AppendText(text);
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Called after a test has written its lines. It fixes the box width at 350 pixels and gives
    /// all text tab stops at 0 and 260 pixels, so a tab in a line moves the following text to a
    /// column 260 pixels from the left. The caret then returns to the start with no selection.
    /// </summary>
    private static void FormatResults(RichTextBox box)
    {
        box.Width = 350;
        box.SelectAll();
        box.SelectionTabs = new[] { 0, 260 };
        box.AcceptsTab = true;
        box.Select(0, 0);
    }

    /// <summary>
    /// Send mode index 0 is SMTP, 1 EWS and 2 Graph; -1 does nothing. Each client is created per
    /// click and owned by the worker.
    /// </summary>
    private void SendEmailButton_Click(object sender, EventArgs e)
    {
        switch (sendModeComboBox.SelectedIndex)
        {
            case 0: SendSmtp(new Smtp()); break;
            case 1: SendEws(new Ews()); break;
            case 2: SendGraph(); break;
        }
    }

    /// <summary>
    /// Sends one message over SMTP. It uses the same security mapping as the receive tests and
    /// validates the server, port, credentials (when login is ticked) and both addresses, in that
    /// order, before any connection is made. The designer disables the subject and body boxes and
    /// gives them preset text, so that preset text is what gets sent.
    /// </summary>
    private void SendSmtp(Smtp smtp)
    {
        var results = resultsTextBox;
        try
        {
            SslMode sslMode;
            switch (sendSecurityComboBox.SelectedIndex)
            {
                case 1: sslMode = SslMode.Explicit; break;
                case 2: sslMode = SslMode.Implicit; break;
                default: sslMode = SslMode.None; break;
            }

            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (string.IsNullOrWhiteSpace(sendServerTextBox.Text))
            {
                WriteError(StringTable.asp(1328320754), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendPortTextBox.Text))
            {
                WriteError(StringTable.asp(1328320130), results);
                return;
            }

            if (sendLoginCheckBox.Checked && string.IsNullOrWhiteSpace(sendUsernameTextBox.Text))
            {
                WriteError(StringTable.asp(1328320227), results);
                return;
            }

            if (sendLoginCheckBox.Checked && string.IsNullOrWhiteSpace(sendPasswordTextBox.Text))
            {
                WriteError(StringTable.asp(1328320192), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendFromTextBox.Text))
            {
                WriteError(StringTable.asp(1328319972), results);
                return;
            }

            if (!IsValidEmail(sendFromTextBox.Text))
            {
                WriteError(StringTable.asp(1328319965), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendToTextBox.Text))
            {
                WriteError(StringTable.asp(1328319537), results);
                return;
            }

            if (!IsValidEmail(sendToTextBox.Text))
            {
                WriteError(StringTable.asp(1328319508), results);
                return;
            }

            smtp.Connect(sendServerTextBox.Text, Convert.ToInt32(sendPortTextBox.Text), sslMode);
            AppendColoredText(StringTable.asp(1328319108) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(StringTable.asp(1328320801) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (sendLoginCheckBox.Checked)
            {
                smtp.Login(sendUsernameTextBox.Text, sendPasswordTextBox.Text);
                AppendColoredText(StringTable.asp(1328320821) + Environment.NewLine, Color.Green, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328320792) + Environment.NewLine, Color.Green, results);
            }
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();

            AppendColoredText(StringTable.asp(1328321315) + Environment.NewLine, Color.Blue, results);
            AppendColoredText(StringTable.asp(1328319620) + sendFromTextBox.Text + Environment.NewLine, Color.Green, results);
            AppendColoredText(StringTable.asp(1328319635) + sendToTextBox.Text + Environment.NewLine, Color.Green, results);
            // Replaces the client's enabled SMTP extensions with a fixed flag combination before
            // Send, so this set, not the library default, decides which server extensions the
            // client may use.
            smtp.EnabledExtensions = (SmtpExtensions)2031628L;
            smtp.Send(sendFromTextBox.Text, sendToTextBox.Text, sendSubjectTextBox.Text, sendBodyTextBox.Text);
            AppendColoredText(StringTable.asp(1328321335) + Environment.NewLine, Color.Green, results);

            AppendColoredText(Environment.NewLine, Color.White, results);

            results.Update();
        }
        catch (Exception ex)
        {
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            smtp.Disconnect();
            smtp.Dispose();
        }
    }

    /// <summary>
    /// Follows the same flow as SendSmtp, over EWS. No port or security field is read because
    /// Connect takes only the server, and sending is a single SendMessage call with the four text
    /// values.
    /// </summary>
    private void SendEws(Ews ews)
    {
        var results = resultsTextBox;
        try
        {
            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (string.IsNullOrWhiteSpace(sendServerTextBox.Text))
            {
                WriteError(StringTable.asp(1328320754), results);
                return;
            }

            if (sendLoginCheckBox.Checked && string.IsNullOrWhiteSpace(sendUsernameTextBox.Text))
            {
                WriteError(StringTable.asp(1328320227), results);
                return;
            }

            if (sendLoginCheckBox.Checked && string.IsNullOrWhiteSpace(sendPasswordTextBox.Text))
            {
                WriteError(StringTable.asp(1328320192), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendFromTextBox.Text))
            {
                WriteError(StringTable.asp(1328319972), results);
                return;
            }

            if (!IsValidEmail(sendFromTextBox.Text))
            {
                WriteError(StringTable.asp(1328319965), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendToTextBox.Text))
            {
                WriteError(StringTable.asp(1328319537), results);
                return;
            }

            if (!IsValidEmail(sendToTextBox.Text))
            {
                WriteError(StringTable.asp(1328319508), results);
                return;
            }

            ews.Connect(sendServerTextBox.Text);

            AppendColoredText(StringTable.asp(1328319108) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(StringTable.asp(1328320801) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (sendLoginCheckBox.Checked)
            {
                ews.Login(sendUsernameTextBox.Text, sendPasswordTextBox.Text);
                AppendColoredText(StringTable.asp(1328320821) + Environment.NewLine, Color.Green, results);
            }
            else
            {
                AppendColoredText(StringTable.asp(1328320792) + Environment.NewLine, Color.Green, results);
            }
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();

            AppendColoredText(StringTable.asp(1328321315) + Environment.NewLine, Color.Blue, results);
            AppendColoredText(StringTable.asp(1328319620) + sendFromTextBox.Text + Environment.NewLine, Color.Green, results);
            AppendColoredText(StringTable.asp(1328319635) + sendToTextBox.Text + Environment.NewLine, Color.Green, results);
            ews.SendMessage(sendFromTextBox.Text, sendToTextBox.Text, sendSubjectTextBox.Text, sendBodyTextBox.Text);
            AppendColoredText(StringTable.asp(1328321335) + Environment.NewLine, Color.Green, results);

            AppendColoredText(Environment.NewLine, Color.White, results);

            results.Update();
        }
        catch (Exception ex)
        {
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            ews.Disconnect();
            ews.Dispose();
        }
    }

    /// <summary>
    /// Sends through Graph as the From mailbox. It validates the three app credential fields and
    /// both addresses, builds an authorized client, resolves the From address to a user id, then
    /// posts a message built from the form to that user's send endpoint. There is no mailbox field
    /// here; the sender address doubles as the mailbox looked up.
    /// </summary>
    private async void SendGraph()
    {
        var results = resultsTextBox;
        var client = new HttpClient();
        try
        {
            results.Clear();
            AppendColoredText(StringTable.asp(1328319447) + Environment.NewLine, Color.Blue, results);
            results.Update();

            if (string.IsNullOrWhiteSpace(sendGraphClientIdTextBox.Text))
            {
                WriteError(StringTable.asp(1328319035), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendGraphTenantTextBox.Text))
            {
                WriteError(StringTable.asp(1328319007), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendGraphSecretTextBox.Text))
            {
                WriteError(StringTable.asp(1328319091), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendFromTextBox.Text))
            {
                WriteError(StringTable.asp(1328319972), results);
                return;
            }

            if (!IsValidEmail(sendFromTextBox.Text))
            {
                WriteError(StringTable.asp(1328319965), results);
                return;
            }

            if (string.IsNullOrWhiteSpace(sendToTextBox.Text))
            {
                WriteError(StringTable.asp(1328319537), results);
                return;
            }

            if (!IsValidEmail(sendToTextBox.Text))
            {
                WriteError(StringTable.asp(1328319508), results);
                return;
            }

            AppendColoredText(StringTable.asp(1328319606) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();

            AppendColoredText(StringTable.asp(1328319214) + Environment.NewLine, Color.Blue, results);
            results.Update();

            var endpoint = (GraphUrls[sendCloudComboBox.SelectedItem == null ? string.Empty : sendCloudComboBox.SelectedItem.ToString()] + StringTable.asp(1328319185));

            // This is the same blocking token fetch as in TestGraph, and it likewise relies on
            // ConfigureAwait(false) inside CreateGraphClientAsync.
            client = CreateGraphClientAsync(sendGraphClientIdTextBox.Text, sendGraphTenantTextBox.Text, sendGraphSecretTextBox.Text, sendCloudComboBox.SelectedItem == null ? string.Empty : sendCloudComboBox.SelectedItem.ToString())
                .ConfigureAwait(false).GetAwaiter().GetResult();
            AppendColoredText(StringTable.asp(1328319776) + Environment.NewLine, Color.Green, results);
            AppendColoredText(Environment.NewLine, Color.White, results);
            results.Update();

            AppendColoredText(StringTable.asp(1328319759) + Environment.NewLine, Color.Blue, results);
            results.Update();
            // The user is looked up by the From address; a null or unparsable id stops the method
            // before anything is sent.
            var user = await GetUserAsync(client, sendFromTextBox.Text, endpoint);

            if (user != null && Guid.TryParse(user.Id, out var userId) && userId != Guid.Empty)
            {
                AppendColoredText(StringTable.asp(1328319843) + Environment.NewLine, Color.Green, results);
                AppendColoredText(Environment.NewLine, Color.White, results);
                results.Update();
            }
            else
            {
                // This failure is written inline rather than through WriteError, with the same red
                // line and spacer.
                AppendColoredText(StringTable.asp(1328319569) + Environment.NewLine, Color.Red, results);
                AppendColoredText(Environment.NewLine, Color.White, results);
                results.Update();
                return;
            }

            AppendColoredText(StringTable.asp(1328319664) + Environment.NewLine, Color.Blue, results);
            results.Update();

            // The message fields come straight from the form: one To recipient, the From address,
            // the subject and the body content. The Bcc list is empty rather than null.
            var toRecipient = new Recipient { EmailAddress = new EmailAddress { Address = sendToTextBox.Text, }, };
            var fromRecipient = new Recipient { EmailAddress = new EmailAddress { Address = sendFromTextBox.Text, }, };

            var body = new ItemBody
            {
                Content = sendBodyTextBox.Text,
            };

            var message = new Message
            {
                Body = body,
                Subject = sendSubjectTextBox.Text,
                ToRecipients = new List<Recipient> { toRecipient, },
                From = fromRecipient,
                BccRecipients = new List<Recipient> (),
            };

            // The returned HttpResponseMessage is not inspected, so the lines below are written
            // whenever the POST completes without throwing, whatever its status code.
            await SendMessageAsync(client, userId.ToString(), message, endpoint);

            AppendColoredText(StringTable.asp(1328319620) + sendFromTextBox.Text + Environment.NewLine, Color.Green, results);
            AppendColoredText(StringTable.asp(1328319635) + sendToTextBox.Text + Environment.NewLine, Color.Green, results);
            AppendColoredText(StringTable.asp(1328319724) + Environment.NewLine, Color.Green, results);
            results.Update();
        }
        catch (Exception ex)
        {
            WriteError(ExceptionFormatter.MessageOf(ex), results);
        }
        finally
        {
            client.Dispose();
        }
    }

    /// <summary>
    /// The URL is the endpoint plus the same path piece used by GetUserAsync, the user id and a
    /// fixed suffix. The message is wrapped in an Envelope before serialization.
    /// </summary>
    private async Task<HttpResponseMessage> SendMessageAsync(HttpClient client, string userId, Message message, string endpoint)
    {
        var url = endpoint + StringTable.asp(1328319486) + userId + StringTable.asp(1328320301);
        var envelope = new Envelope<Message>(message);
        return await PostJsonAsync(client, url, envelope).ConfigureAwait(false);
    }

    /// <summary>
    /// Serializes the payload with Newtonsoft.Json into a UTF-8 string body with the shared media
    /// type and awaits the POST. The response is returned undisposed, so disposing it is the
    /// caller's job.
    /// </summary>
    private static async Task<HttpResponseMessage> PostJsonAsync(HttpClient client, string url, object payload)
    {
        HttpContent content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, StringTable.asp(1328319362));
        using (var request = client.PostAsync(new UriBuilder(url).Uri, content))
        {
            return await request.ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Filters typed keys in both port boxes. Control characters such as Backspace, digits and '.'
    /// pass; any other key is dropped by marking the event handled. Pasted text does not go through
    /// KeyPress, so the port parse in the workers can still see arbitrary text.
    /// </summary>
    private void PortTextBox_KeyPress(object sender, KeyPressEventArgs e)
    {
        if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
        {
            e.Handled = true;
        }
    }

    private static bool IsValidEmail(string email)
    {
        try
        {
            var address = new MailAddress(email);
            return address.Address == email;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The username and password boxes follow the checkbox. The mode and template handlers change
    /// Checked rather than the boxes, and this handler then enables or disables them; setting
    /// Checked to its current value raises no event.
    /// </summary>
    private void ReceiveLoginCheckBox_CheckStateChanged(object sender, EventArgs e)
    {
        if (receiveLoginCheckBox.Checked)
        {
            receiveUsernameTextBox.Enabled = true; receivePasswordTextBox.Enabled = true;
        }
        else
        {
            receiveUsernameTextBox.Enabled = false; receivePasswordTextBox.Enabled = false;
        }
    }

    private void SendLoginCheckBox_CheckStateChanged(object sender, EventArgs e)
    {
        if (sendLoginCheckBox.Checked)
        {
            sendPasswordTextBox.Enabled = true; sendUsernameTextBox.Enabled = true;
        }
        else
        {
            sendPasswordTextBox.Enabled = false; sendUsernameTextBox.Enabled = false;
        }
    }

    /// <summary>
    /// Resets the receive fields for the chosen mode. All Graph fields are first cleared and
    /// disabled, so switching modes discards any typed Graph credentials. IMAP and POP3 (0 and 1)
    /// open the server, port, security and login controls with login unticked. EWS (2) clears and
    /// locks the port, forces security index 2 and ticks login. Graph (3) clears and locks the
    /// server, port, security and login controls and opens the four Graph fields.
    /// </summary>
    private void ReceiveModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        receiveGraphClientIdTextBox.Clear();
        receiveGraphClientIdTextBox.Enabled = false;
        receiveGraphTenantTextBox.Clear();
        receiveGraphTenantTextBox.Enabled = false;
        receiveGraphSecretTextBox.Clear();
        receiveGraphSecretTextBox.Enabled = false;
        receiveGraphMailboxTextBox.Clear();
        receiveGraphMailboxTextBox.Enabled = false;

        switch (receiveModeComboBox.SelectedIndex)
        {
            case 0:
            case 1:
                receiveLoginCheckBox.Enabled = true;
                receiveLoginCheckBox.Checked = false;
                receiveSecurityComboBox.Enabled = true;
                receiveServerTextBox.Enabled = true;
                receivePortTextBox.Enabled = true;
                break;
            case 2:
                receiveServerTextBox.Enabled = true;
                receivePortTextBox.Clear();
                receivePortTextBox.Enabled = false;
                receiveSecurityComboBox.SelectedIndex = 2;
                receiveSecurityComboBox.Enabled = false;
                receiveLoginCheckBox.Enabled = true;
                receiveLoginCheckBox.Checked = true;
                break;
            case 3:
                receiveServerTextBox.Clear();
                receiveServerTextBox.Enabled = false;
                receivePortTextBox.Clear();
                receivePortTextBox.Enabled = false;
                receiveSecurityComboBox.SelectedIndex = 0;
                receiveSecurityComboBox.Enabled = false;
                receiveLoginCheckBox.Checked = false;
                receiveLoginCheckBox.Enabled = false;
                receiveGraphClientIdTextBox.Enabled = true;
                receiveGraphTenantTextBox.Enabled = true;
                receiveGraphSecretTextBox.Enabled = true;
                receiveGraphMailboxTextBox.Enabled = true;
                break;
        }

        // The cloud combo opens only for template 4 combined with Graph mode. SelectedIndexChanged
        // fires after the index changes, so when template 4 sets this mode the template index
        // already reads 4 and the combo is enabled.
        receiveCloudComboBox.Enabled = templateComboBox.SelectedIndex.Equals(4) && receiveModeComboBox.SelectedIndex.Equals(3);
    }

    /// <summary>
    /// Follows the receive-side pattern with three modes. SMTP (0) opens the server, port and
    /// security controls. EWS (1) clears and locks the port, forces security index 2 and ticks
    /// login. Graph (2) locks the server, port, security and login controls and opens the three
    /// Graph credential fields; there is no Graph mailbox field for sending.
    /// </summary>
    private void SendModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        sendGraphClientIdTextBox.Clear();
        sendGraphClientIdTextBox.Enabled = false;
        sendGraphTenantTextBox.Clear();
        sendGraphTenantTextBox.Enabled = false;
        sendGraphSecretTextBox.Clear();
        sendGraphSecretTextBox.Enabled = false;

        switch (sendModeComboBox.SelectedIndex)
        {
            case 0:
                sendServerTextBox.Enabled = true;
                sendLoginCheckBox.Checked = false;
                sendSecurityComboBox.Enabled = true;
                sendPortTextBox.Enabled = true;
                break;
            case 1:
                sendServerTextBox.Enabled = true;
                sendPortTextBox.Clear();
                sendPortTextBox.Enabled = false;
                sendSecurityComboBox.SelectedIndex = 2;
                sendSecurityComboBox.Enabled = false;
                sendLoginCheckBox.Checked = true;
                break;
            case 2:
                sendServerTextBox.Clear();
                sendServerTextBox.Enabled = false;
                sendPortTextBox.Clear();
                sendPortTextBox.Enabled = false;
                sendSecurityComboBox.SelectedIndex = 0;
                sendSecurityComboBox.Enabled = false;
                sendLoginCheckBox.Checked = false;
                sendLoginCheckBox.Enabled = false;
                sendGraphClientIdTextBox.Enabled = true;
                sendGraphTenantTextBox.Enabled = true;
                sendGraphSecretTextBox.Enabled = true;
                break;
        }

        // Enabled only for template 4 with Graph send mode, as on the receive side.
        sendCloudComboBox.Enabled = templateComboBox.SelectedIndex.Equals(4) && sendModeComboBox.SelectedIndex.Equals(2);
    }

    /// <summary>
    /// Applies one of five presets to both panels. Each case sets the mode index first, because the
    /// mode handler runs at once and clears or locks the server, port and security controls; the
    /// template's own values are written afterwards so they survive. SetLoginOptions then ticks or
    /// unticks both login boxes, and ClearCloudSelection drops any cloud choice for the non-Graph
    /// presets.
    /// </summary>
    private void TemplateComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (templateComboBox.SelectedIndex)
        {
            // Cases 0, 2 and 3 differ only in their server strings: IMAP with receive security 2
            // (implicit TLS) and SMTP with send security 1 (explicit TLS), on the same two port
            // strings from the table.
            case 0:
                receiveModeComboBox.SelectedIndex = 0;
                receiveServerTextBox.Text = StringTable.asp(1328321308);
                receivePortTextBox.Text = StringTable.asp(1328321379);
                receivePortTextBox.Enabled = true;
                receiveSecurityComboBox.SelectedIndex = 2;
                receiveSecurityComboBox.Enabled = true;

                sendModeComboBox.SelectedIndex = 0;
                sendServerTextBox.Text = StringTable.asp(1328321405);
                sendPortTextBox.Text = StringTable.asp(1328321344);
                sendPortTextBox.Enabled = true;
                sendSecurityComboBox.SelectedIndex = 1;
                sendSecurityComboBox.Enabled = true;
                SetLoginOptions(true);
                ClearCloudSelection();
                receiveUsernameTextBox.Focus();
                break;
            // Uses EWS on both sides with one shared server string; the ports are cleared and
            // locked because EWS connects without one.
            case 1:
                receiveModeComboBox.SelectedIndex = 2;
                receiveServerTextBox.Text = StringTable.asp(1328321370);
                receivePortTextBox.Clear();
                receivePortTextBox.Enabled = false;
                receiveSecurityComboBox.SelectedIndex = 2;
                receiveSecurityComboBox.Enabled = false;

                sendModeComboBox.SelectedIndex = 1;
                sendServerTextBox.Text = StringTable.asp(1328321370);
                sendPortTextBox.Clear();
                sendPortTextBox.Enabled = false;
                receiveSecurityComboBox.SelectedIndex = 1;
                receiveSecurityComboBox.Enabled = false;
                SetLoginOptions(true);
                ClearCloudSelection();
                receiveUsernameTextBox.Focus();
                break;
            case 2:
                receiveModeComboBox.SelectedIndex = 0;
                receiveServerTextBox.Text = StringTable.asp(1328321467);
                receivePortTextBox.Text = StringTable.asp(1328321379);
                receivePortTextBox.Enabled = true;
                receiveSecurityComboBox.SelectedIndex = 2;
                receiveSecurityComboBox.Enabled = true;

                sendModeComboBox.SelectedIndex = 0;
                sendServerTextBox.Text = StringTable.asp(1328321415);
                sendPortTextBox.Text = StringTable.asp(1328321344);
                sendPortTextBox.Enabled = true;
                sendSecurityComboBox.SelectedIndex = 1;
                sendSecurityComboBox.Enabled = true;
                SetLoginOptions(true);
                ClearCloudSelection();
                receiveUsernameTextBox.Focus();
                break;
            case 3:
                receiveModeComboBox.SelectedIndex = 0;
                receiveServerTextBox.Text = StringTable.asp(1328321507);
                receivePortTextBox.Text = StringTable.asp(1328321379);
                receivePortTextBox.Enabled = true;
                receiveSecurityComboBox.SelectedIndex = 2;
                receiveSecurityComboBox.Enabled = true;

                sendModeComboBox.SelectedIndex = 0;
                sendServerTextBox.Text = StringTable.asp(1328321485);
                sendPortTextBox.Text = StringTable.asp(1328321344);
                sendPortTextBox.Enabled = true;
                sendSecurityComboBox.SelectedIndex = 1;
                sendSecurityComboBox.Enabled = true;
                SetLoginOptions(true);
                ClearCloudSelection();
                receiveUsernameTextBox.Focus();
                break;
            // Uses Graph on both sides. Setting receive mode 3 runs its handler, which clears the
            // server box and enables the receive cloud combo because the template index already
            // reads 4. The server text is then refilled while the box stays disabled, and cloud
            // item 0 is selected so the tables use that row. The username and password boxes are
            // emptied, and SetLoginOptions(false) unticks and disables both login boxes.
            case 4:
                receiveModeComboBox.SelectedIndex = 3;
                receiveServerTextBox.Text = StringTable.asp(1328321495);
                receivePortTextBox.Clear();
                receivePortTextBox.Enabled = false;
                receiveSecurityComboBox.SelectedIndex = 2;
                receiveSecurityComboBox.Enabled = false;
                receiveUsernameTextBox.Enabled = false;
                receivePasswordTextBox.Enabled = false;
                receiveCloudComboBox.SelectedIndex = 0;

                sendModeComboBox.SelectedIndex = 2;
                sendServerTextBox.Text = StringTable.asp(1328321075);
                sendPortTextBox.Clear();
                sendPortTextBox.Enabled = false;
                receiveSecurityComboBox.SelectedIndex = 1;
                receiveSecurityComboBox.Enabled = false;
                sendCloudComboBox.SelectedIndex = 0;

                receiveUsernameTextBox.Clear();
                receivePasswordTextBox.Clear();
                sendUsernameTextBox.Clear();
                sendPasswordTextBox.Clear();
                SetLoginOptions(false);
                receiveGraphClientIdTextBox.Focus();
                break;
            // Index -1 or any other unknown index leaves the form as it is.
            default:
                return;
        }
    }

    /// <summary>
    /// Index -1 makes SelectedItem null, which the Graph code maps to the empty key in
    /// AuthorityUrls and GraphUrls.
    /// </summary>
    private void ClearCloudSelection()
    {
        receiveCloudComboBox.SelectedIndex = -1;
        sendCloudComboBox.SelectedIndex = -1;
    }

    /// <summary>
    /// Sets Checked before Enabled on both login boxes. The Checked change runs the checkbox
    /// handlers, which enable or disable the username and password boxes to match.
    /// </summary>
    private void SetLoginOptions(bool enabled)
    {
        receiveLoginCheckBox.Checked = enabled;
        sendLoginCheckBox.Checked = enabled;
        receiveLoginCheckBox.Enabled = enabled;
        sendLoginCheckBox.Enabled = enabled;
    }

    /// <summary>
    /// Shared error output: a red line, a spacer line in white, then an immediate repaint, because
    /// callers usually return right after this call.
    /// </summary>
    private void WriteError(string text, RichTextBox results)
    {
        AppendColoredText(text + Environment.NewLine, Color.Red, results);
        AppendColoredText(Environment.NewLine, Color.White, results);
        results.Update();
    }
}
