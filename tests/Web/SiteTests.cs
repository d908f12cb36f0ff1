using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Tests.Web
{
    /// <summary>
    /// Requests the web console's pages as Web/start serves them (nginx and fastcgi-mono-server4)
    /// on a free port of 127.0.0.1; Web/stop ends both afterwards.
    /// </summary>
    public class SiteTests : IDisposable
    {
        private readonly string site;
        private readonly int port;

        public SiteTests()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Web", "Web.csproj"))) dir = dir.Parent;
            this.site = Path.Combine(dir.FullName, "Web");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.Equal(0, this.Run("start"));
        }

        public void Dispose()
        {
            this.Run("stop");
            Directory.Delete(Path.Combine(Path.GetTempPath(), "web-console-" + this.port), true);
        }

        [Fact]
        public void StylePageIsServedWithWhatItsClassComputes()
        {
            using (var client = new WebClient())
            {
                string css = client.DownloadString($"http://127.0.0.1:{this.port}/css/style.aspx");
                Assert.Equal("text/css", client.ResponseHeaders["Content-Type"]);
                // The path prefix of the site at the root, and the modern look that web.config sets.
                Assert.Contains("background: url(\"/images/Windows16.png\") no-repeat center;", css);
                Assert.Contains("border-radius: 6px;", css);
            }
        }

        private int Run(string script)
        {
            using (var process = Process.Start(new ProcessStartInfo(Path.Combine(this.site, script), this.port.ToString()) { UseShellExecute = false }))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
