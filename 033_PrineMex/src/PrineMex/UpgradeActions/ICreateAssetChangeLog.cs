/*
 * Upgrade action that also exposes a step to build change logs for existing assets.
 */
namespace PrineMex.UpgradeActions;

public interface ICreateAssetChangeLog : IUpgradeAction
{
	void CreateAssetChangeLogForExistingAssets();
}
