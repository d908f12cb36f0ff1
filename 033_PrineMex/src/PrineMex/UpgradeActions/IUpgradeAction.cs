/*
 * Contract for an upgrade step that receives a version string when executed.
 */
namespace PrineMex.UpgradeActions;

public interface IUpgradeAction
{
	void Execute(string version);
}
