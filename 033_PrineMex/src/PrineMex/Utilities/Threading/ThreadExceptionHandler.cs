using System;
using PrineMex.Logging;

namespace PrineMex.Utilities.Threading;

/// <summary>
/// Made at the start of a scanning or job thread: an exception that no code of the thread catches
/// is written to the service log. The handler is hooked once for the application domain.
/// </summary>
public class ThreadExceptionHandler
{
    static ThreadExceptionHandler() =>
        AppDomain.CurrentDomain.UnhandledException += (sender, e) => Logger.Error("Unhandled exception in thread", e.ExceptionObject as Exception);
}
