// What DiContainer registers for reads of other Windows machines over WMI (the WMI scanner, drivers, certificates,
// Hyper-V hosts, SQL Server instances and cluster nodes) and of an Exchange server: no file of the first commit calls
// these, so each is the thinnest type that lets the container build and verify.

namespace Ralvorix.Scanning.Windows.Wmi.Interfaces
{
    public interface IWmiScanner { }
}

namespace Ralvorix.Scanning.Windows.Wmi
{
    using Ralvorix.Scanning.Windows.Wmi.Interfaces;

    public class WmiScanner : IWmiScanner { }
}

namespace Ralvorix.Scanning.Windows.DriverScanning
{
    public interface IDriverScanner { }
    public class DriverScanner : IDriverScanner { }
}

namespace Ralvorix.Scanning.Windows.CertificateScanning
{
    public interface ICertificateScanner { }
    public interface ICertificateScanningService { }
    public class CertificateScanner : ICertificateScanner { }
    public class CertificateScanningService : ICertificateScanningService { }
}

namespace Ralvorix.Scanning.Windows.HyperVScanning
{
    public interface IHyperVManager { }
    public class HyperVManager : IHyperVManager { }
}

namespace PrineMex.IBL
{
    public interface IWmiSqlServerManager { }
    public interface IWmiWindowsClusterNodeManager { }
    public interface IExchangeClient { }
}

namespace PrineMex.BL
{
    using PrineMex.IBL;

    public class WmiSqlServerManager : IWmiSqlServerManager { }
    public class WmiWindowsClusterNodeManager : IWmiWindowsClusterNodeManager { }
    public class ExchangeClient : IExchangeClient { }
}
