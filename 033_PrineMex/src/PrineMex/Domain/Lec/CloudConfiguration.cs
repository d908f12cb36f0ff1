using PrineMex.Domain.Lec.Enums;

namespace PrineMex.Domain.Lec;

/// <summary>
/// The link of this installation to the vendor's cloud, as the cloud reports it.
/// </summary>
public class CloudConfiguration
{
    public CloudConfigurationStatus Status { get; set; }
}
