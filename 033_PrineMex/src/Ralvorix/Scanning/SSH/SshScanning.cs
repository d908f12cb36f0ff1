using System.Collections.Generic;
using System.Linq;
using PrineMex.Domain.Scanning;
using PrineMex.Logging;
using PrineMex.Utilities.Credentials;
using Rebex.Net;

namespace Ralvorix.Scanning.SSH
{
    public class SshHelper
    {
        /// <summary>
        /// A new SSH session, not connected yet.
        /// </summary>
        public Ssh CreateNewSsh() => new Ssh();
    }

    /// <summary>
    /// The SSH session's log lines in the asset's scan log, under the section given.
    /// </summary>
    public class RebexLogger : ILogWriter
    {
        private readonly IScanningAsset asset;
        private readonly LogSection section;

        public RebexLogger(IScanningAsset asset, LogSection section)
        {
            this.asset = asset;
            this.section = section;
        }

        public void Write(string message) => Logger.LogSection(section, LogLevel.Trace, asset, message);
    }
}

namespace Ralvorix.Scanning.DataSource
{
    using PrineMex.Utilities.DataSource;

    /// <summary>
    /// A logged-on SSH session as the source of a host's readings: each command runs as the login's user, and the
    /// sudo that the login's credentials allow goes with it.
    /// </summary>
    public class SshDataSource : IDataSource
    {
        private readonly Ssh session;

        public SshDataSource(Sudo sudo, string userName, string serverName, Ssh session)
        {
            Sudo = sudo;
            this.session = session;
            UserName = userName;
            ServerName = serverName;
        }

        public Sudo Sudo { get; }

        public string UserName { get; }

        public string ServerName { get; }

        public string ExecuteCommand(string command) => session.RunCommand(command);
    }
}

namespace PrineMex.Utilities.DataSource
{
    using System;
    using System.Security;

    /// <summary>
    /// The password that sudo asks the login's user for on a Linux host; without one, sudo runs only what needs none.
    /// </summary>
    public class Sudo
    {
        public SecureString Password { get; set; }
    }

    public static class SudoExtensions
    {
        /// <summary>
        /// Sudo for an SSH login: the credential's own password, or, for a key, that of a password credential of the
        /// same user among the host's SSH credentials.
        /// </summary>
        public static Sudo GetSudo(this ICredential credential, IEnumerable<ICredential> credentials)
        {
            bool IsPassword(ICredential c) => c.Type == CredentialType.UnixPassword || c.Type == CredentialType.Ssh && c.SshSubType == SshCredentialSubType.Password;
            var withPassword = IsPassword(credential) ? credential
                : credentials?.FirstOrDefault(c => IsPassword(c) && string.Equals(c.Username, credential.Username, StringComparison.Ordinal));
            return new Sudo { Password = withPassword?.Password };
        }
    }
}
