/*
 * Reads the file versions of the LsAgent and lspush executables from a Client folder beside the
 * application base directory. When an installed file is newer than the latest version stored in
 * the system config, it raises that stored version. Execute loads the config through one
 * DatabaseContext, checks both agents and saves the config once, and only if either value changed.
 * Any exception is logged rather than thrown.
 */
using PrineMex.Enums;
using PrineMex.BL;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.IBL.Echo;
using PrineMex.IDL;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Strings;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace PrineMex.UpgradeActions
{
    public class VerifyAndUpdateAgentVersions
    {
        private readonly IEchoGroupManager _echoGroupManager;
        private readonly ISystemConfigRepository _systemConfigRepository;

        public VerifyAndUpdateAgentVersions(IEchoGroupManager echoGroupManager, ISystemConfigRepository systemConfigRepository)
        {
            _echoGroupManager = echoGroupManager ?? throw new ArgumentNullException(nameof(echoGroupManager));
            _systemConfigRepository = systemConfigRepository ?? throw new ArgumentNullException(nameof(systemConfigRepository));
        }

        public void Execute(IDbConnection sqlConnection)
        {
            try
            {
                using (var databaseContext = new DatabaseContext(sqlConnection))
                {
                    SystemConfig config = _systemConfigRepository.GetConfig(databaseContext);
                    // The non-short-circuiting | makes both agents get checked even when the first
                    // one already changed the config.
                    if (UpdateAgentVersion(databaseContext, config, Agent.LsAgent) | UpdateAgentVersion(databaseContext, config, Agent.LsPush))
                    {
                        _systemConfigRepository.UpdateAndSave(config, databaseContext);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error verifying agent versions", ex);
            }
        }

        internal bool UpdateAgentVersion(DatabaseContext context, ISystemConfig constant, Agent agent)
        {
            string text = ((agent == Agent.LsAgent) ? constant.LatestLsAgentClientVersion : constant.LatestLspushVersion);
            string versionFile = GetInstalledAgentVersion(agent);
            // An empty result means the executable is missing, could not be read or has no file
            // version, and the stored value is left alone.
            if (string.IsNullOrEmpty(versionFile))
            {
                return false;
            }

            // Only a positive result from CompareVersions for the installed version against the
            // stored one updates the config. Otherwise nothing is changed and false is returned.
            if (MyStrings.CompareVersions(versionFile, text) > 0)
            {
                if (agent == Agent.LsAgent)
                {
                    constant.LatestLsAgentClientVersion = versionFile;
                    // A newer LsAgent version also calls ResetLastChangedForAllGroups on the group
                    // manager, which a newer lspush version does not.
                    _echoGroupManager.ResetLastChangedForAllGroups(context);
                }
                else
                {
                    constant.LatestLspushVersion = versionFile;
                }

                return true;
            }

            return false;
        }

        internal string GetInstalledAgentVersion(Agent agent)
        {
            string result = string.Empty;
            // Path.Combine keeps the ".." segment, which is resolved when the file is accessed and
            // points to a Client folder next to the base directory.
            string text = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..\\Client\\");
            string empty = string.Empty;
            empty = ((agent == Agent.LsAgent) ? "LsAgent-windows.exe" : "lspush.exe");
            try
            {
                string text2 = Path.Combine(text, empty);
                // A missing file is not logged and leaves the result empty. Only an exception
                // reaches the log message below.
                if (File.Exists(text2))
                {
                    result = FileVersionInfo.GetVersionInfo(text2).FileVersion;
                }
            }
            catch
            {
                Logger.LogSection(LogSection.UpgradeActions, LogLevel.Error, EnumHelper.GetDescription(agent) + " was not found in " + text);
            }

            return result;
        }
    }
}
