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

        public int InfoBlockId { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// A page of the console, relative to its root.
        /// </summary>
        public string Link { get; private set; }

        /// <summary>
        /// The block of that number; null for none.
        /// </summary>
        public static StaticInfoBlock Find(string id)
        {
            return new[] { LifecycleData }.FirstOrDefault(block => block.InfoBlockId.ToString() == id);
        }
    }
}
