using System.Linq;

namespace LS.Models.InfoBlocks
{
    /// <summary>
    /// An information block that InfoBlock.aspx shows by its number (static=N): a title and a link.
    /// </summary>
    public class StaticInfoBlock
    {
        /// <summary>
        /// Warranty and end-of-life dates, which a cloud link adds (shown without one).
        /// </summary>
        public static readonly StaticInfoBlock LifecycleData = new StaticInfoBlock { InfoBlockId = 1, Title = "Lifecycle data", Link = "configuration/LinkWithCloudSite/Default.aspx" };

        /// <summary>
        /// What a scanning exclusion does (type=LS.Enums.InfoBlockType.ScanningExclusions).
        /// </summary>
        public static readonly StaticInfoBlock ScanningExclusions = new StaticInfoBlock { InfoBlockId = 2, Key = "type1", Title = "Assets, IP addresses and domains excluded here are not scanned by this scanning server.", Link = "Scanning/ScanningMethods/Default.aspx" };

        /// <summary>
        /// How InfoBlock.aspx names it: its number, or "type" and its InfoBlockType.
        /// </summary>
        private string Key { get; set; }

        public int InfoBlockId { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// A page of the console, relative to its root.
        /// </summary>
        public string Link { get; private set; }

        /// <summary>
        /// The block of that number or key; null for none.
        /// </summary>
        public static StaticInfoBlock Find(string id)
        {
            return new[] { LifecycleData, ScanningExclusions }.FirstOrDefault(block => (block.Key ?? block.InfoBlockId.ToString()) == id);
        }
    }
}
