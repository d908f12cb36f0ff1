using System.Collections.Generic;
using System.IO;
using PrineMex.UpgradeActions;
using Xunit;

namespace Tests.Service
{
    public class UpgradeActionTests
    {
        [Fact]
        public void UpgradeFileRunsItsActionsInOrderWithTheirVersionsAndIsRemovedWhenDone()
        {
            // The manager reads this file next to its own assembly, as the deletion check below
            // bears out.
            var file = Path.Combine(Path.GetDirectoryName(typeof(UpgradeActionManager).Assembly.Location), "PrineMex.UpgradeActions.txt");
            // Each Version line applies to the Action after it. Names match without regard to
            // case, and an unknown action runs nothing.
            File.WriteAllLines(file, new[]
            {
                "Version = 5.2", "Action = PrefillRecognition", "Version = 6.0", "Action = NoSuchAction", "Version = 7.1", "Action = checknegotiatedterms",
            });
            var runs = new List<string>();
            // One Action type fills all four slots, so only the name shows which slot ran.
            var manager = new UpgradeActionManager(new Action("unlink", runs), new Action("prefill", runs), new Action("terms", runs), new Action("changelog", runs));

            manager.HandleUpgrade();

            Assert.Equal(new[] { "prefill 5.2", "terms 7.1" }, runs);
            Assert.False(File.Exists(file));
            // With the file gone, a second call runs nothing.
            manager.HandleUpgrade();
            Assert.Equal(2, runs.Count);
        }

        [Fact]
        public void AFailedActionStaysInTheFileAndTheActionAfterItThatSucceededIsRemoved()
        {
            var file = Path.Combine(Path.GetDirectoryName(typeof(UpgradeActionManager).Assembly.Location), "PrineMex.UpgradeActions.txt");
            File.WriteAllLines(file, new[] { "Version = 5.2", "Action = PrefillRecognition", "Version = 7.1", "Action = checknegotiatedterms" });
            var runs = new List<string>();
            var manager = new UpgradeActionManager(new Action("unlink", runs), new Action("failing", runs), new Action("terms", runs), new Action("changelog", runs));

            manager.HandleUpgrade();

            Assert.Equal(new[] { "terms 7.1" }, runs);
            // The failed action keeps its Version and Action lines, while the succeeded one after
            // it is removed.
            Assert.Equal(new[] { "Version = 5.2", "Action = PrefillRecognition" }, File.ReadAllLines(file));
            File.Delete(file);
        }

        private sealed class Action : IPerformUnlinkCloudInstallationWithoutDataDeletion, IPrefillRecognition, ICheckNegotiatedTerms, ICreateAssetChangeLog
        {
            private readonly string name;
            private readonly List<string> runs;

            public Action(string name, List<string> runs)
            {
                this.name = name;
                this.runs = runs;
            }

            /// <summary>
            /// The failing instance throws with the version as its message and records nothing.
            /// </summary>
            public void Execute(string version) => runs.Add(name == "failing" ? throw new System.InvalidOperationException(version) : name + " " + version);

            public void CreateAssetChangeLogForExistingAssets() => runs.Add(name + " existing");
        }
    }
}
