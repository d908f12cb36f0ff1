/*
 * Provisioning states numbered from 0, so NotConfigured is the default value.
 */
namespace PrineMex.VproAmt;

public enum ProvisioningState
{
	NotConfigured,
	SetupInProgress,
	Configured,
	Unknown
}
