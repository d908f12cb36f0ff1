using System.Collections.Generic;
using PrineMex.BL.DatabaseCache;
using PrineMex.Domain;
using PrineMex.Domain.Scanning;

namespace PrineMex.BL;

// The members whose types are the domain model's (issue 12): out of the build until
// ScannedItemInterval, IScanningAsset and EventAlertDefinition are in it.
public partial interface IScanConfig
{
    TsysWaitTimeCache TsysWaitTime { get; }

    /// <summary>
    /// Whether the asset's name, domain, IP address or type is excluded from scanning.
    /// </summary>
    bool AssetIsExcluded(IScanningAsset myAsset);

    IEnumerable<EventAlertDefinition> EventAlerts { get; }
}
