// The passive scanning that DiContainer registers (listening on the network for devices rather than asking them);
// the files that import its namespaces use none of its types and no file of the first commit calls it, so it is
// the thinnest type that lets the container build and verify.
namespace Ralvorix.PassiveScanning
{
    public interface IPassiveScanner { }

    public class PassiveScanner : IPassiveScanner { }
}

namespace Ralvorix.PassiveScanning.Domain
{
}
