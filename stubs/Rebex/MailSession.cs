// Stand-in for what the paid Rebex library's Imap, Pop3 and Smtp classes share (connect, log in,
// disconnect) and for its SslMode, handing the work on to MailKit's clients.
using System;
using MailKit;
using MailKit.Security;

namespace Rebex.Net
{
    public enum SslMode { None, Implicit, Explicit }

    /// <summary>The session settings that the form sets; MimeKit's parser is lenient already.</summary>
    public sealed class MailSettings
    {
        public bool IgnoreUnparsableSignatures { get; set; }
        public bool IgnoreUnparsableHeaders { get; set; }
    }

    public abstract class MailSession<T> : IDisposable where T : MailService
    {
        protected readonly T Client;

        protected MailSession(T client)
        {
            Client = client;
        }

        public void Connect(string serverName, int serverPort, SslMode security)
        {
            var options = security == SslMode.Implicit ? SecureSocketOptions.SslOnConnect
                : security == SslMode.Explicit ? SecureSocketOptions.StartTls : SecureSocketOptions.None;
            Client.Connect(serverName, serverPort, options);
        }

        public void Login(string userName, string password) => Client.Authenticate(userName, password);

        /// <summary>Says goodbye to the server when a session is open; does nothing otherwise.</summary>
        public void Disconnect()
        {
            if (Client.IsConnected) Client.Disconnect(true);
        }

        public void Dispose() => Client.Dispose();
    }
}
