using System.Collections.Generic;
using PrineMex.Domain;

namespace PrineMex.BL;

// The member whose type is the domain model's: out of the build until EventAlertDefinition is in it.
public partial interface IScanConfig
{
    IEnumerable<EventAlertDefinition> EventAlerts { get; }
}
