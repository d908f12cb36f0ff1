/*
 * Reads a text file of version/action line pairs from the folder of the executing assembly, maps
 * each action name to one of four injected upgrade actions and runs it with its version.
 * GetUpgradeItems parses the whole file into entries first. HandleUpgrade then runs them in order,
 * and after each success RemoveUpgradePair rewrites the file without that pair. Failed pairs stay
 * in the file, so the number of failures so far is also the pair position of the current entry in
 * the rewritten file. When the last pair is removed, the file is deleted.
 */
using PrineMex.Enums;
using PrineMex.DL;
using PrineMex.Domain;
using PrineMex.IBL.Echo;
using PrineMex.IDL;
using PrineMex.Logging;
using PrineMex.Utilities.Strings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace PrineMex.UpgradeActions
{
    /// <summary>
    /// Runs the one-time actions listed in PrineMex.UpgradeActions.txt, which sits beside the
    /// executing assembly. The file holds "key=value" lines in pairs: a version line followed by an
    /// action line.
    /// </summary>
    public class UpgradeActionManager
    {
        private readonly IPerformUnlinkCloudInstallationWithoutDataDeletion _dataDeletionAction;
        private readonly IPrefillRecognition _prefillRecognitionAction;
        private readonly ICheckNegotiatedTerms _checkNegotiatedTerms;
        private readonly ICreateAssetChangeLog _createAssetChangeLog;

        /// <summary>
        /// Each of the four actions is required, and a null argument throws ArgumentNullException
        /// naming that parameter.
        /// </summary>
        public UpgradeActionManager(IPerformUnlinkCloudInstallationWithoutDataDeletion dataDeletionAction, IPrefillRecognition prefillRecognitionAction, ICheckNegotiatedTerms checkNegotiatedTerms, ICreateAssetChangeLog createAssetChangeLog)
        {
            _dataDeletionAction = dataDeletionAction ?? throw new ArgumentNullException("dataDeletionAction");
            _prefillRecognitionAction = prefillRecognitionAction ?? throw new ArgumentNullException("prefillRecognitionAction");
            _checkNegotiatedTerms = checkNegotiatedTerms ?? throw new ArgumentNullException("checkNegotiatedTerms");
            _createAssetChangeLog = createAssetChangeLog ?? throw new ArgumentNullException("createAssetChangeLog");
        }

        public void HandleUpgrade()
        {
            // All entries are read once before any action runs. An action that throws is logged
            // and the loop goes on to the next entry. Its pair stays in the file for the next start.
            int failedCount = 0;
            foreach (UpgradeEntry upgradeI in GetUpgradeItems())
            {
                try
                {
                    ExecuteUpgrade(upgradeI.Action, upgradeI.Version);
                    RemoveUpgradePair(failedCount);
                }
                catch (Exception ex)
                {
                    failedCount++;
                    Logger.AlwaysLogSection(LogSection.UpgradeActions, LogLevel.Error, "Unable to perform upgrade action", null, ex);
                }
            }
        }

        private void ExecuteUpgrade(string actionName, string version)
        {
            IUpgradeAction actionByName = GetActionByName(actionName);
            // An unknown name only logs and returns without throwing, so HandleUpgrade treats it
            // as done and removes its pair.
            if (actionByName == null)
            {
                Logger.AlwaysLogSection(LogSection.UpgradeActions, LogLevel.Error, $"No upgradeaction {actionName} can be found. This action is skipped.");
                return;
            }

            Logger.AlwaysLogSection(LogSection.UpgradeActions, LogLevel.Info, $"upgradeaction {actionName} has been found and will be executed.");
            // The version read from the pair's first line is handed to the action.
            actionByName.Execute(version);
        }

        /// <summary>
        /// The file's action text reaches this switch already trimmed and lowercased by GetAction,
        /// so the names match without regard to case.
        /// </summary>
        private IUpgradeAction GetActionByName(string actionName)
        {
            switch (actionName)
            {
                case "unlinkcloudinstallationwithoutdatadeletion":
                    return _dataDeletionAction;
                case "prefillrecognition":
                    return _prefillRecognitionAction;
                case "checknegotiatedterms":
                    return _checkNegotiatedTerms;
                case "createassetchangelog":
                    return _createAssetChangeLog;
            }

            return null;
        }

        private static void RemoveUpgradePair(int pairIndex)
        {
            string upgradefilename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "PrineMex.UpgradeActions.txt");
            // Drops the version and action lines of the pair at pairIndex (the failed pairs before it
            // stay). When no lines remain, the file is deleted, so the next start finds no file and
            // runs nothing.
            string[] lines = File.ReadAllLines(upgradefilename);
            string[] array = lines.Take(pairIndex * 2).Concat(lines.Skip(pairIndex * 2 + 2)).ToArray();
            if (array.Length > 0)
            {
                File.WriteAllLines(upgradefilename, array);
            }
            else
            {
                File.Delete(upgradefilename);
            }
        }

        private static IEnumerable<UpgradeEntry> GetUpgradeItems()
        {
            List<UpgradeEntry> upgradeItems = new List<UpgradeEntry>();
            try
            {
                string[] upgradeFileContent = GetUpgradeFileContent();
                // Steps two lines at a time. With an odd line count the last version line has no
                // partner, so reading j + 1 throws. The catch below logs it, and the entries built
                // so far are still returned.
                for (int j = 0; j < upgradeFileContent.Length; j += 2)
                {
                    upgradeItems.Add(CreateUpgradeItem(upgradeFileContent[j], upgradeFileContent[j + 1]));
                }
            }
            catch (Exception ex)
            {
                Logger.AlwaysLogSection(LogSection.UpgradeActions, LogLevel.Error, "Unable to handle UpgradeFile", null, ex);
            }

            return upgradeItems;
        }

        private static string[] GetUpgradeFileContent()
        {
            // Stays empty when the file does not exist, so GetUpgradeItems yields no entries and
            // HandleUpgrade does nothing.
            string[] array = new string[0];
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? string.Empty, "PrineMex.UpgradeActions.txt");
            if (File.Exists(path))
            {
                Logger.AlwaysLogSection(LogSection.UpgradeActions, LogLevel.Info, "Reading from upgradefile");
                array = File.ReadAllLines(path);
            }

            return array;
        }

        /// <summary>
        /// The first line of a pair is taken as the version and the second as the action, whatever
        /// keys they carry.
        /// </summary>
        private static UpgradeEntry CreateUpgradeItem(string versionFileLine, string actionFileLine)
        {
            string item = GetAction(actionFileLine);
            string item2 = GetVersion(versionFileLine);
            return new UpgradeEntry
            {
                Version = item2,
                Action = item
            };
        }

        private static string GetVersion(string versionLine)
        {
            // Only the text between the first and second '=' is kept, so "version=1.2" gives
            // "1.2", and a line with no '=' gives "Unknown version".
            string[] array = versionLine.Split('=');
            string result = "Unknown version";
            if (array.Length >= 2)
            {
                result = array[1].Trim();
            }

            return result;
        }

        private static string GetAction(string actionLine)
        {
            string[] array = actionLine.Split('=');
            string result = "unknown action";
            if (array.Length >= 2)
            {
                // "Action = PrefillRecognition" becomes "prefillrecognition", the form
                // GetActionByName compares against.
                result = array[1]
                    .Trim()
                    .ToLowerInvariant();
            }

            return result;
        }

        /// <summary>
        /// One parsed pair: the trimmed version text and the trimmed, lowercased action name.
        /// </summary>
        private struct UpgradeEntry
        {
            public string Version;

            public string Action;
        }
    }
}
