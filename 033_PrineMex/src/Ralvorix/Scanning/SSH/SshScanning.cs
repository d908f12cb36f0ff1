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
    /// <summary>
    /// A logged-on SSH session as the source of a Linux host's readings: each command runs on the host, under sudo
    /// with its password when the credentials give one.
    /// </summary>
    public class SshDataSource
    {
        private readonly Sudo sudo;
        private readonly Ssh session;

        public SshDataSource(Sudo sudo, string userName, string serverName, Ssh session)
        {
            this.sudo = sudo;
            this.session = session;
            UserName = userName;
            ServerName = serverName;
        }

        public string UserName { get; }

        public string ServerName { get; }

        public string Run(string command, bool elevated = false) =>
            session.RunCommand(elevated && sudo?.Password != null ? $"echo '{sudo.Password.Replace("'", "'\\''")}' | sudo -S -p '' {command}" : command);
    }
}

namespace PrineMex.Utilities.Credentials
{
    using PrineMex.Utilities.Strings;

    /// <summary>
    /// The password that sudo asks on a Linux host: the one of the host's Unix password credential.
    /// </summary>
    public class Sudo
    {
        public string Password { get; set; }
    }

    public static class SudoExtensions
    {
        /// <summary>
        /// Sudo for an SSH login: the password of the first Unix password credential among those for the host, or
        /// the login's own.
        /// </summary>
        public static Sudo GetSudo(this ICredential credential, IEnumerable<ICredential> credentials) =>
            new Sudo { Password = (credentials.FirstOrDefault(c => c.Type == CredentialType.UnixPassword) ?? credential).Password?.SecureStringToString() };
    }
}

namespace PrineMex.Utilities.DataSource
{
    // RescanQueue imports it beside Ralvorix.Scanning.DataSource and uses none of its types.
}
