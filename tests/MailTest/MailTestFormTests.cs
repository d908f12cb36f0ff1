using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using Rebex.Net;
using Xunit;

namespace Tests.MailTest
{
    /// <summary>
    /// Drives the mail test tool's form, built as its Main builds it, through its own controls, against
    /// the servers that tests/MailTest/servers.sh starts on 127.0.0.1 (tests/run starts them). The
    /// form's texts are the string table's numbers: 1328320821 logged in, 1328320792 no login,
    /// 1328320836 a folder line, 1328320879 and 1328321335 done.
    /// </summary>
    public class MailTestFormTests : IDisposable
    {
        /// <summary>
        /// These must match the accounts that servers.sh creates.
        /// </summary>
        private const string Server = "127.0.0.1", User = "mailtest", Password = "mailtest";
        private readonly MailTestForm form = new MailTestForm();

        public MailTestFormTests()
        {
            form.Show();
        }

        public void Dispose() => form.Dispose();

        [Fact]
        public void ImapListsTheFolderTreeWithAndWithoutLogin()
        {
            Receive(0, "143", true);
            // INBOX, Archive and Archive/2024: each folder once, children after their parent.
            Assert.Matches("1328320821\n\n1328320893\n(1328320836){3}1328320879\n", Results);
            // The same tree is expected on port 1143 with login turned off.
            Receive(0, "1143", false);
            Assert.Matches("1328320792\n\n1328320893\n(1328320836){3}1328320879\n", Results);

            // GetMessageCount is private and reached by reflection, so renaming it breaks this
            // test.
            var count = typeof(MailTestForm).GetMethod("GetMessageCount", BindingFlags.NonPublic | BindingFlags.Static);
            using (var imap = new Imap())
            {
                imap.Connect(Server, 143, SslMode.None);
                imap.Login(User, Password);
                // Archive/2024 holds the one message servers.sh put there; a folder that fails to open counts 0.
                Assert.Equal(1, count.Invoke(null, new object[] { imap, imap.GetFolderList("Archive")[0] }));
                Assert.Equal(0, count.Invoke(null, new object[] { imap, new Rebex.Net.ImapFolder("Missing", "/") }));
            }
        }

        [Fact]
        public void Pop3CountsTheMailboxAfterLogin()
        {
            Receive(1, "110", true);
            Assert.EndsWith("1328320821\n1328320879\n\n", Results);
        }

        [Fact]
        public void SmtpDeliversIntoTheMailboxWithAndWithoutLogin()
        {
            var withLogin = Send("587", true, User + "@localhost");
            Assert.EndsWith("1328321335\n\n", Results);
            var withoutLogin = Send("25", false, User + "@localhost");
            Assert.EndsWith("1328321335\n\n", Results);

            using (var client = new ImapClient())
            {
                client.Connect(Server, 143, SecureSocketOptions.None);
                client.Authenticate(User, Password);
                client.Inbox.Open(FolderAccess.ReadOnly);
                foreach (var subject in new[] { withLogin, withoutLogin })
                {
                    // Delivery is asynchronous, so the inbox is polled up to 40 × 250 ms, 10
                    // seconds, and NoOp lets the server report new mail.
                    for (var i = 0; i < 40 && client.Inbox.Search(SearchQuery.SubjectContains(subject)).Count == 0; i++)
                    {
                        Thread.Sleep(250);
                        client.NoOp();
                    }
                    // The subject is a new GUID, so exactly one match shows that the message was
                    // delivered once.
                    Assert.Single(client.Inbox.Search(SearchQuery.SubjectContains(subject)));
                }
            }
        }

        [Fact]
        public void InputChecksStopBeforeTheServer()
        {
            Get<TextBox>("receiveServerTextBox").Text = " ";
            Get<Button>("testConnectionButton").PerformClick();
            // A blank server name must be refused before any connection is tried.
            Assert.Equal("1328319447\n1328320085\n\n", Results);

            Send("25", false, "not an address");
            Assert.Equal("1328319447\n1328319508\n\n", Results);
        }

        [Fact]
        public void WrongPasswordShowsTheServersRefusal()
        {
            Receive(0, "143", true, "wrong");
            // The line after the failure number is the server's own refusal text.
            Assert.EndsWith("1328320801\nAuthentication failed.\n\n", Results);
        }

        private string Results => Get<RichTextBox>("resultsTextBox").Text;

        /// <summary>
        /// Fields are found by their designer names, so renaming a control gives a null reference
        /// here.
        /// </summary>
        private T Get<T>(string name) => (T)typeof(MailTestForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private void Receive(int mode, string port, bool login, string password = Password)
        {
            Get<ComboBox>("receiveModeComboBox").SelectedIndex = mode;
            Get<ComboBox>("receiveSecurityComboBox").SelectedIndex = 0;
            Get<TextBox>("receiveServerTextBox").Text = Server;
            Get<TextBox>("receivePortTextBox").Text = port;
            Get<CheckBox>("receiveLoginCheckBox").CheckState = login ? CheckState.Checked : CheckState.Unchecked;
            Get<TextBox>("receiveUsernameTextBox").Text = User;
            Get<TextBox>("receivePasswordTextBox").Text = password;
            Get<Button>("testConnectionButton").PerformClick();
        }

        /// <summary>Sends a message with a new subject over SMTP and gives that subject back.</summary>
        private string Send(string port, bool login, string to)
        {
            var subject = Guid.NewGuid().ToString("N");
            Get<ComboBox>("sendModeComboBox").SelectedIndex = 0;
            Get<ComboBox>("sendSecurityComboBox").SelectedIndex = 0;
            Get<TextBox>("sendServerTextBox").Text = Server;
            Get<TextBox>("sendPortTextBox").Text = port;
            Get<CheckBox>("sendLoginCheckBox").CheckState = login ? CheckState.Checked : CheckState.Unchecked;
            Get<TextBox>("sendUsernameTextBox").Text = User;
            Get<TextBox>("sendPasswordTextBox").Text = Password;
            Get<TextBox>("sendFromTextBox").Text = User + "@localhost";
            Get<TextBox>("sendToTextBox").Text = to;
            Get<TextBox>("sendSubjectTextBox").Text = subject;
            Get<Button>("sendEmailButton").PerformClick();
            return subject;
        }
    }
}
