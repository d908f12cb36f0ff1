using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace PrineMex;

/// <summary>
/// The Windows service PrineMex. Its start runs the scanning service in an application domain of
/// its own (AppDomainDelegate, then PrineMexService), its stop stops it there and unloads the domain.
/// </summary>
public class ServiceHost : ServiceBase
{
    private AppDomain domain;
    private AppDomainDelegate service;

    public ServiceHost()
    {
        ServiceName = Domain.Constants.ServiceName;
    }

    protected override void OnStart(string[] args) => StartService();

    protected override void OnStop() => StopService();

    private void StartService()
    {
        domain = AppDomain.CreateDomain("PrineMex", null, AppDomain.CurrentDomain.SetupInformation);
        service = (AppDomainDelegate)domain.CreateInstanceAndUnwrap(typeof(AppDomainDelegate).Assembly.FullName, typeof(AppDomainDelegate).FullName);
        service.Start();
    }

    private void StopService()
    {
        // Not service?.Stop(): the call that ?. compiles to skips the proxy under Mono, and Stop
        // would run in this domain, on the proxy's own empty fields.
        if (service != null) service.Stop();
        if (domain != null) AppDomain.Unload(domain);
        service = null;
        domain = null;
    }

    /// <summary>
    /// As a service (the service manager, or Debian's mono-service) with no arguments; in the
    /// foreground with --console, until Ctrl+C.
    /// </summary>
    public static void Main(string[] args)
    {
        if (!args.Contains("--console"))
        {
            Run(new ServiceHost());
            return;
        }

        var host = new ServiceHost();
        var stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        host.StartService();
        Console.WriteLine("PrineMex is running; Ctrl+C stops it.");
        stop.WaitOne();
        host.StopService();
        Console.WriteLine("PrineMex stopped.");
    }
}
