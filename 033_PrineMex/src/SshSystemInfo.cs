using System;
using System.IO;
using System.Text;
using PrineMex.Utilities.Credentials;
using PrineMex.Utilities.Strings;
using Renci.SshNet;

/// <summary>
/// A Unix host's identity as its shell gives it over SSH (SSH.NET): host name, kernel name, release
/// and version (uname), and the system's description (macOS's product name, the release's
/// PRETTY_NAME, else the kernel's name and release). A credential of the SSH key kind logs in with
/// its key (the password as its passphrase), the others with the password.
/// </summary>
internal sealed class SshSystemInfo : ISystemInfoProvider, IDisposable
{
	private const string DescriptionCommand = "if command -v sw_vers >/dev/null 2>&1; then echo \"$(sw_vers -productName) $(sw_vers -productVersion)\"; " +
		"elif [ -r /etc/os-release ]; then . /etc/os-release; echo \"$PRETTY_NAME\"; else uname -sr; fi";

	private readonly SshClient _client;
	private readonly Exception _error;

	public SshSystemInfo(string host, int port, ICredential credential)
	{
		try
		{
			var user = credential.Username ?? string.Empty;
			var password = credential.Password?.SecureStringToString() ?? string.Empty;
			AuthenticationMethod[] methods;
			if (credential.SshSubType == SshCredentialSubType.SshKey || credential.Type == CredentialType.SshKeyfile)
			{
				var key = new MemoryStream(Encoding.UTF8.GetBytes(credential.SSHKey?.SecureStringToString() ?? string.Empty));
				methods = new AuthenticationMethod[] { new PrivateKeyAuthenticationMethod(user, password.Length > 0 ? new PrivateKeyFile(key, password) : new PrivateKeyFile(key)) };
			}
			else
			{
				var interactive = new KeyboardInteractiveAuthenticationMethod(user);
				interactive.AuthenticationPrompt += (s, e) => { foreach (var prompt in e.Prompts) prompt.Response = password; };
				methods = new AuthenticationMethod[] { new PasswordAuthenticationMethod(user, password), interactive };
			}

			_client = new SshClient(new ConnectionInfo(host, port, user, methods) { Timeout = TimeSpan.FromSeconds(15) });
			_client.Connect();
		}
		catch (Exception ex)
		{
			_error = ex;
		}
	}

	public Exception checkIfValid() => _error ?? (_client.IsConnected ? null : new InvalidOperationException("The SSH connection is closed."));

	public string getHostName() => Run("uname -n");

	public string getKernelName() => Run("uname -s");

	public string getKernelRelease() => Run("uname -r");

	public string getKernelVersion() => Run("uname -v");

	public string getDescription() => Run(DescriptionCommand);

	private string Run(string command)
	{
		if (checkIfValid() != null) return string.Empty;
		using (var run = _client.RunCommand(command))
		{
			return run.ExitStatus == 0 ? (run.Result ?? string.Empty).Trim() : string.Empty;
		}
	}

	public void Dispose() => _client?.Dispose();
}
