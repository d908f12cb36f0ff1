using System.Linq;
using PrineMex.BL;

namespace PrineMex.Domain.Scanning;

public partial class ScanningAsset
{
    public ScanningAsset()
    {
    }

    /// <summary>
    /// An asset to scan under the configuration: its sections' wait times are the configuration's (tsysWaitTime by
    /// section, as the computer scan sets them).
    /// </summary>
    public ScanningAsset(IScanConfig config)
    {
        var intervals = config?.TsysWaitTime?.GetData();
        if (intervals != null)
        {
            TblWaitTime = intervals.Where(i => i.SDescriptor != null).GroupBy(i => i.SDescriptor).ToDictionary(g => g.Key, g => g.First());
        }
    }
}
