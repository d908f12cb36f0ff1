using System.Threading.Tasks;

namespace PrineMex.IBL.Helper;

/// <summary>
/// Lets the scanning jobs wait until the installation's first-run setup is done.
/// </summary>
public interface IFirstRunHelper
{
    Task WaitForFirstRun();
}
