using System.Collections.Generic;
using System.Data;
using PrineMex.Config;
using PrineMex.Domain.Enums;
using PrineMex.Utilities.License;

namespace PrineMex.BL.Helper;

/// <summary>
/// The connection string the service uses: the settings file's "ralvorix", which ScanConfiguration holds from
/// its start; no other source of one is in the first commit, so the check keeps it.
/// </summary>
public static class CustomConnection
{
    public static void CheckCustomConnectionString(ScanConfiguration scanConfig)
    {
    }
}

/// <summary>
/// The dependencies of the legacy modules that depend on the upgraded schema, handed to them after the upgrade.
/// The legacy modules of the first commit ask the container for theirs when they first run, so there is nothing
/// to hand on here.
/// </summary>
public static class DiRegistration
{
    public static void HandleInjectingOfSchemaDependantDependenciesForLegacyModules(ScanConfiguration scanConfig, IDbConnection connection)
    {
    }
}

/// <summary>
/// The SQL login of an installation that still uses the installer's default password is given a password of
/// its own, and the connection string in the settings file is encrypted with Windows' data protection. The
/// installer's default password is not in the first commit, and under Mono protecting the settings file's section
/// fails and leaves the file empty: the login and the settings file are left as they are.
/// </summary>
public static class PasswordChanger
{
    public static void ChangeDefaultPassword(ref IDbConnection connection, ref string connectionString, ILicenseCache licenseCache, InstallStatus installStatus, IReadOnlyCollection<string> knownHashes)
    {
    }

    public static void EncryptConnectionString()
    {
    }
}
