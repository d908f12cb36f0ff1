using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrineMex.BL;
using PrineMex.BL.Credentials;
using PrineMex.Domain.PerformanceCounters;
using PrineMex.Domain.Scanning;
using PrineMex.Utilities.BaseClasses;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.DataSource;
using PrineMex.Utilities.Strings;
using Ralvorix.Scanning.DataSource;
using Ralvorix.Scanning.SSH;
using Rebex.Net;
using Xunit;

namespace Tests.Service
{
    /// <summary>
    /// The IP scanner's SSH scan, and the rescan queue's performance scan over SSH, against Debian's sshd on
    /// 127.0.0.1 (a configuration, host key and authorized key of its own, for the user running the tests),
    /// stopped by its process id.
    /// </summary>
    public class SshScanTests
    {
        [Fact]
        public void SshScanClassifiesTheHostWithTheCredentialThatLogsIn()
        {
            var folder = Path.Combine(Path.GetTempPath(), "sshd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // sshd refuses to start without its privilege separation directory.
            Directory.CreateDirectory("/run/sshd");
            foreach (var key in new[] { "host", "user", "other" })
                Run("ssh-keygen", $"-q -t rsa -b 2048 -m PEM -N \"\" -f {folder}/{key}");
            // Only the user key is authorized, so the other key is always refused.
            File.Copy($"{folder}/user.pub", $"{folder}/authorized_keys");
            var port = ProbeTests.FreePort();
            // StrictModes no lets sshd accept key files in a temporary folder whatever their
            // ownership and modes. With PAM and passwords off, only key logins work.
            File.WriteAllLines($"{folder}/sshd_config", new[]
            {
                $"Port {port}", "ListenAddress 127.0.0.1", $"HostKey {folder}/host", $"PidFile {folder}/sshd.pid", $"AuthorizedKeysFile {folder}/authorized_keys",
                "StrictModes no", "UsePAM no", "PasswordAuthentication no", "KbdInteractiveAuthentication no", "PermitRootLogin prohibit-password",
            });
            // -D keeps sshd in the foreground, so its process id is the one killed at the end. -e
            // sends its log to standard error.
            var sshd = Process.Start(new ProcessStartInfo("/usr/sbin/sshd", $"-D -e -f {folder}/sshd_config") { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                // Up to 50 connection attempts, 100 ms apart, until sshd accepts.
                for (var i = 0; i < 50 && !Listening(port); i++) Thread.Sleep(100);
                var asset = new ScanningAsset { IpAddress = "127.0.0.1", SshPort = port, Mac = "00:11:22:33:44:55", SameSubnet = true };
                asset.Credentials.Add(Key(1, File.ReadAllText($"{folder}/other")));
                asset.Credentials.Add(Key(2, File.ReadAllText($"{folder}/user")));
                // Credential 3 is the same key as 2. The scan stops at the first login that works,
                // so 3 is never tried.
                asset.Credentials.Add(Key(3, File.ReadAllText($"{folder}/user")));
                var remembered = new RememberedCredentials();

                MacAddressHelper.ScanSshWithCredentials(asset, null, remembered);

                Assert.True(asset.LoginSucceeded);
                Assert.Equal(new[] { 1, 2 }, asset.CredentialsTried.Select(c => c.Id));
                Assert.Equal(2, asset.CredentialsUsed.Single().Id);
                // The working credential is remembered under the asset's MAC address, with its
                // family and id.
                Assert.Equal("00:11:22:33:44:55 Ssh 2", remembered.Last);
                Assert.Equal(AssetTypes.Linux, asset.AssetType);
                Assert.Equal(Run("uname", "-n"), asset.Hostname);
                Assert.Contains("Kernel: Linux", asset.Description);
                Assert.Contains("Release: " + Run("uname", "-r"), asset.Description);
                // 12 is the length of "PRETTY_NAME="; the value's quotes are dropped.
                Assert.EndsWith(File.ReadAllLines("/etc/os-release").Single(l => l.StartsWith("PRETTY_NAME=")).Substring(12).Trim('"'), asset.Description);

                // The rescan queue's performance scan: the counters read through the logged-on session, and the sudo
                // of a key login is the password of the same user's password credential.
                using (var session = new SshHelper().CreateNewSsh())
                {
                    session.Connect("127.0.0.1", port);
                    session.Login(Environment.UserName, new SshPrivateKey(Encoding.ASCII.GetBytes(File.ReadAllText($"{folder}/user")), ""));
                    var own = Password(5, Environment.UserName, "own");
                    // A key credential's sudo comes from the password credentials. The one of user
                    // "other" is passed over for the one of the logged-in user.
                    var source = new SshDataSource(asset.CredentialsUsed.Single().GetSudo(new[] { Password(4, "other", "theirs"), own }), session.UserName, session.ServerName, session);
                    Assert.Equal(new[] { "cpu", "disk", "memory" }, new PerformanceCountersManager().Scan(source, PerformanceMetrics.All).Metrics.Keys.OrderBy(k => k));
                    Assert.Equal("own", source.Sudo.Password.SecureStringToString());
                    // A password credential is its own sudo, even with no list to choose from.
                    Assert.Same(own.Password, own.GetSudo(null).Password);
                }

                var refused = new ScanningAsset { IpAddress = "127.0.0.1", SshPort = port };
                // With only the refused key there is one try, no credential used, and the type
                // stays Unknown.
                refused.Credentials.Add(Key(1, File.ReadAllText($"{folder}/other")));
                MacAddressHelper.ScanSshWithCredentials(refused, null, remembered);
                Assert.False(refused.LoginSucceeded);
                Assert.Single(refused.CredentialsTried);
                Assert.Empty(refused.CredentialsUsed);
                Assert.Equal(AssetTypes.Unknown, refused.AssetType);
            }
            finally
            {
                // kill sends SIGTERM, and the wait is bounded at 5 seconds before the folder is
                // deleted.
                Process.Start("kill", sshd.Id.ToString())?.WaitForExit();
                sshd.WaitForExit(5000);
                Directory.Delete(folder, true);
            }
        }

        private static SystemCredential Key(int id, string key)
        {
            return new SystemCredential { Id = id, DisplayName = "key " + id, Type = CredentialType.Ssh, SshSubType = SshCredentialSubType.SshKey, Username = Environment.UserName, SSHKey = key.StringToSecureString() };
        }

        private static SystemCredential Password(int id, string user, string password)
        {
            return new SystemCredential { Id = id, DisplayName = "password " + id, Type = CredentialType.Ssh, SshSubType = SshCredentialSubType.Password, Username = user, Password = password.StringToSecureString() };
        }

        private static string Run(string program, string arguments)
        {
            var p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            var output = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return output;
        }

        private static bool Listening(int port)
        {
            try
            {
                using (var c = new TcpClient()) c.Connect(IPAddress.Loopback, port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Records only the last credential stored for an address. Every other member throws, so
        /// any call to one of them fails the test.
        /// </summary>
        private sealed class RememberedCredentials : ICredentialManager
        {
            public string Last;

            public void SetCorrectCredentialForIpMacAddress(string address, CredentialFamily family, int credentialId) => Last = $"{address} {family} {credentialId}";

            public KeyRing GetAllCredentialsForIp(string ipAddress, string macAddress = null) => throw new NotSupportedException();

            public KeyRing GetAllCredentialsForDomain(string domain) => throw new NotSupportedException();

            public KeyRing GetAllCredentialsForAsset(IScanningAsset asset, string oldIpAddress, bool skipLaps = false) => throw new NotSupportedException();

            public void SetCorrectCredentialForAssetUnique(string assetUnique, CredentialFamily family, int credentialId) => throw new NotSupportedException();

            public void SetCorrectCredentialForDomain(string domain, CredentialFamily family, int credentialId) => throw new NotSupportedException();
        }
    }
}
