using System.Collections.Generic;
using PrineMex.Domain.ExtendedDisplay;

namespace PrineMex.BL;

// What the managers and repositories read of the configuration.
public partial interface IScanConfig
{
    List<ExtendedDisplayUni> ExtendedDisplayUniCache { get; }

    PrineMex.BL.Credentials.ICredentialManager CredentialManager { get; }

    PrineMex.DL.Infrastructure.ISqlRepository SqlRepository { get; }
}
