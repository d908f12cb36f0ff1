namespace PrineMex.UpgradeActions;

/// <summary>
/// The upgrade action that fills the recognition tables from the assets (PrefillRecognition).
/// </summary>
public interface IPrefillRecognition : IUpgradeAction
{
}

/// <summary>
/// The upgrade action that sets the negotiated terms where they are not set (CheckNegotiatedTerms).
/// </summary>
public interface ICheckNegotiatedTerms : IUpgradeAction
{
}

/// <summary>
/// The upgrade action that unlinks the cloud installation and keeps its data (PerformUnlinkCloudInstallationWithoutDataDeletion).
/// </summary>
public interface IPerformUnlinkCloudInstallationWithoutDataDeletion : IUpgradeAction
{
}
