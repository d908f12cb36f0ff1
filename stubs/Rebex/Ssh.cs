// Stand-in for the paid Rebex library's SSH session (Rebex.Net.Ssh), only the members the scanning service calls,
// handing the work on to SSH.NET: the connection reads the server's identification, the login opens SSH.NET's
// client, and commands run through it.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Renci.SshNet;

namespace Rebex.Net
{
    public interface ILogWriter
    {
        void Write(string message);
    }

    public class SshPrivateKey
    {
        public SshPrivateKey(byte[] key, string password)
        {
            Key = new PrivateKeyFile(new MemoryStream(key), string.IsNullOrEmpty(password) ? null : password);
        }

        internal PrivateKeyFile Key { get; }
    }

    public class SshConnectionState
    {
        public bool Connected { get; internal set; }
    }

    public class SshSessionInfo
    {
        public string ServerIdentification { get; internal set; }
    }

    public class SshParameters
    {
        public bool Compression { get; set; }
    }

    public class SshSettings
    {
        public SshParameters SshParameters { get; } = new SshParameters();
    }

    public class Ssh : IDisposable
    {
        private SshClient client;
        private int port;

        public ILogWriter LogWriter { get; set; }

        /// <summary>In milliseconds.</summary>
        public int Timeout { get; set; } = 60000;

        public SshSessionInfo Session { get; private set; }

        public SshSettings Settings { get; } = new SshSettings();

        public string ServerName { get; private set; }

        public string UserName { get; private set; }

        public SshConnectionState GetConnectionState() => new SshConnectionState { Connected = Session != null };

        public void Connect(string serverName, int serverPort)
        {
            // Unlike Rebex, whose Connect opens the SSH session itself, this only reads the
            // server's identification line and closes the socket; the session opens at Login.
            using (var tcp = new TcpClient())
            {
                if (!tcp.ConnectAsync(serverName, serverPort).Wait(Timeout)) throw new TimeoutException($"No SSH server answered on {serverName}:{serverPort}.");
                tcp.ReceiveTimeout = Timeout;
                var line = new StreamReader(tcp.GetStream(), Encoding.ASCII).ReadLine() ?? string.Empty;
                ServerName = serverName;
                port = serverPort;
                Session = new SshSessionInfo { ServerIdentification = line.Trim() };
                LogWriter?.Write("Connected to " + line.Trim());
            }
        }

        public void Login(string userName, string password) => Open(new SshClient(ServerName, port, userName, password), userName);

        public void Login(string userName, SshPrivateKey key) => Open(new SshClient(ServerName, port, userName, key.Key), userName);

        /// <summary>
        /// The command's standard output (SSH.NET's).
        /// </summary>
        public string RunCommand(string command) => client.RunCommand(command).Result;

        public void Disconnect()
        {
            client?.Disconnect();
            Session = null;
        }

        public void Dispose() => client?.Dispose();

        private void Open(SshClient ssh, string userName)
        {
            ssh.ConnectionInfo.Timeout = TimeSpan.FromMilliseconds(Timeout);
            ssh.Connect();
            client?.Dispose();
            client = ssh;
            UserName = userName;
            LogWriter?.Write("Logged in as " + userName);
        }
    }
}
