// Stand-in for Microsoft SQL Server: starts the TDS server on 127.0.0.1 with the settings of SqlServer.exe.config or the arguments.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs.SqlServer
{
    internal static class Program
    {
        /// <summary>
        /// Listens on 127.0.0.1 and serves each connection on its own thread. Each setting (Port,
        /// User, Password, DataFolder) comes from an argument "-Key:value" or else from the settings
        /// file; the data folder is taken relative to this program's folder. Port 0 takes a free port.
        /// The process id is written to SqlServer.pid in the data folder, to stop it with kill.
        /// </summary>
        internal static void Main(string[] args)
        {
            string Setting(string key) => args.Where(a => a.StartsWith($"-{key}:", StringComparison.OrdinalIgnoreCase))
                .Select(a => a.Substring(key.Length + 2)).LastOrDefault() ?? ConfigurationManager.AppSettings[key];

            var folder = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Setting("DataFolder"))).FullName;
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(Setting("Port")));
            listener.Start();
            File.WriteAllText(Path.Combine(folder, "SqlServer.pid"), Process.GetCurrentProcess().Id.ToString());
            Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}, data in {folder}");

            string user = Setting("User"), password = Setting("Password");
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                var session = new Session(client, folder, user, password);
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }
    }
}
