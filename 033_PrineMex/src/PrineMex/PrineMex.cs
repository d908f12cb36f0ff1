/*
 * Controls the service lifecycle. The constructor configures log4net from Log4Net.config next to
 * the assembly and then initializes the app logger. Start builds the DI container once, resolves
 * the service starter and starts the sweeper. Stop stops the sweeper, disposes the container and
 * clears the reference, so a later Start rebuilds the container.
 */
using System;
using System.IO;
using System.Reflection;
using PrineMex.IBL;
using PrineMex.Logging;
using PrineMex.Utilities.Exceptions;
using PrineMex.Interfaces;
using log4net;
using log4net.Config;

namespace PrineMex
{
    public class PrineMexService : IPrineMex
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private IServiceStart serviceStart;

        public PrineMexService()
        {
            XmlConfigurator.Configure(new FileInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Log4Net.config")));
            log.Info("Logging initialized");
            Logger.Initialize();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.Error("Unhandled exception", (Exception)e.ExceptionObject);
        }

        public void Start()
        {
            // Logs unhandled exceptions in the app domain. The handler is attached in Start, and
            // Stop never detaches it.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            if (serviceStart == null)
            {
                try
                {
                    DiContainer.Initialize();

                    serviceStart = DiContainer.GetInstance<IServiceStart>();
                }
                catch (Exception ex)
                {
                    log.Error("Error: " + ex.Message);
                    // The log records the outer message, while the thrown exception carries the
                    // innermost one, so the caller sees the root failure rather than a wrapper.
                    throw new Exception("Error: " + ex.GetInnermostException().Message);
                }
            }

            try
            {
                serviceStart.StartSweeper();
            }
            catch (Exception ex)
            {
                log.Error("Error: " + ex.Message);
                // Sweeper start failures are logged and rethrown unchanged, so the host receives
                // the original exception.
                throw;
            }
        }

        public void Stop()
        {
            serviceStart?.StopSweeper();
            DiContainer.Dispose();
            serviceStart = null;
        }
    }
}
