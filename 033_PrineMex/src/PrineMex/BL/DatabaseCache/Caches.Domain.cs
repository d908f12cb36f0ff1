using PrineMex.Domain.Enums;

namespace PrineMex.BL.DatabaseCache;

// The settings row's members whose types are the domain model's: out of the build until
// InstallStatus and InstallationMode are in it.
public partial class TsysConfigCachedRow
{
    public InstallStatus InstallStatus { get; set; }

    public InstallationMode InstallationMode { get; set; }
}
