using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Win32;
using Ralvorix.GatherLogs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.GatherLogs
{
    /// <summary>
    /// Runs the log gatherer from its arguments on an install folder made here, found through
    /// Mono's file-backed registry.
    /// </summary>
    public class GathererTests : IDisposable
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\Ralvorix_is1";
        private readonly string root = Path.Combine(Path.GetTempPath(), "gather-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter console = new StringWriter();
        private readonly TextWriter previousConsole = Console.Out;

        public GathererTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "gather-registry"));
            this.SetInstallLocation(Path.Combine(this.root, "Service"));
            this.Write("Service/log/service.txt", "service started");
            this.Write("Service/log/service.log", "not a txt file");
            this.Write("Service/log/InfraAgents/agent.txt", "infra agent");
            this.Write("logfiles/site.log", "website");
            this.Write("Service/Installer_1.txt", "installed");
            Console.SetOut(this.console);
        }

        public void Dispose()
        {
            Console.SetOut(this.previousConsole);
            Directory.Delete(this.root, true);
        }

        [Fact]
        public void MainGathersTheChosenScansIntoTheZip()
        {
            Assert.Equal(0, Program.Main(new[] { "-s", "-w", $"-d:{this.Out("run")}" }));

            using (var zip = this.OpenZip("run"))
            {
                Assert.Equal(new[] { "InfraAgents/agent.txt", "log/service.txt", "logfiles/site.log" }, Entries(zip));
                using (var reader = new StreamReader(zip.GetEntry("log/service.txt").Open()))
                {
                    Assert.Equal("service started", reader.ReadToEnd());
                }
            }
        }

        [Fact]
        public void ArgumentsChooseTheScansAndRefuseInputErrors()
        {
            Assert.Equal(0, Program.Main(new[] { "-h", $"-d:{this.Out("help")}" }));
            Assert.Contains("-ldb", this.console.ToString());
            Assert.Equal(1, Program.Main(new[] { "-x" }));
            Assert.Equal(1, Program.Main(new[] { "-d" }));
            Assert.Equal(1, Program.Main(new[] { "-s:yes" }));
            Assert.False(Directory.Exists(this.Out("help")));

            var configFile = this.Write("switches.txt", $"-w{Environment.NewLine}-d:'{this.Out("config")}'");
            Assert.Equal(0, Program.Main(new[] { $"-c:'{configFile}'" }));
            using (var zip = this.OpenZip("config"))
            {
                Assert.Equal(new[] { "logfiles/site.log" }, Entries(zip));
            }

            Assert.Equal(0, Program.Main(new[] { $"-d:{this.Out("all")}" }));
            using (var zip = this.OpenZip("all"))
            {
                Assert.Contains("log/service.txt", Entries(zip));
                Assert.Contains("logfiles/site.log", Entries(zip));
                Assert.Contains("Service/Installer_1.txt", Entries(zip));
            }
        }

        [Fact]
        public void AFileOverTheSizeLimitIsZippedSeparately()
        {
            using (var big = File.Create(Path.Combine(this.root, "Service/log/big.txt")))
            {
                big.SetLength(157286401L);
            }

            Assert.Equal(0, Program.Main(new[] { "-s", $"-d:{this.Out("big")}" }));

            using (var zip = this.OpenZip("big"))
            {
                Assert.DoesNotContain("log/big.txt", Entries(zip));
                Assert.Contains("log/service.txt", Entries(zip));
            }

            var separate = Directory.GetFiles(this.Out("big"), "big.txt_*.zip").Single();
            using (var zip = ZipFile.OpenRead(separate))
            {
                Assert.Equal(157286401L, zip.GetEntry("big.txt").Length);
            }
        }

        [Fact]
        public void ScansAreSkippedWithoutAnInstallOrADatabase()
        {
            Assert.Equal(0, Program.Main(new[] { "-l", "-cf", $"-d:{this.Out("nodb")}" }));
            Assert.Contains("Skipping License because the SQL connection failed!", this.console.ToString());
            Assert.Contains("Skipping Configuration because the SQL connection failed!", this.console.ToString());

            this.SetInstallLocation(string.Empty);
            Assert.Equal(0, Program.Main(new[] { "-s", "-i", $"-d:{this.Out("none")}" }));
            Assert.Contains("Skipping ServiceLog because Ralvorix is not installed!", this.console.ToString());
            Assert.Contains("Skipping Install because Ralvorix is not installed!", this.console.ToString());

            using (var zip = this.OpenZip("none"))
            {
                Assert.Empty(Entries(zip));
            }
        }

        private static string[] Entries(ZipArchive zip)
        {
            return zip.Entries.Select(e => e.FullName).Where(n => !n.StartsWith("GatherLogs_")).OrderBy(n => n).ToArray();
        }

        private ZipArchive OpenZip(string run)
        {
            return ZipFile.OpenRead(Directory.GetFiles(this.Out(run), "GatherLogOutput_*.zip").Single());
        }

        private string Out(string run) => Path.Combine(this.root, "out", run);

        private string Write(string relativePath, string text)
        {
            var path = Path.Combine(this.root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private void SetInstallLocation(string location)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(UninstallKey))
            {
                key.SetValue("InstallLocation", location);
            }
        }
    }
}
