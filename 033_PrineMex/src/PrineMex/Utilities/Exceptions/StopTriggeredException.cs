using System;

namespace PrineMex.Utilities.Exceptions;

/// <summary>
/// Ends the service start on purpose at a test point (ServiceStart's QATriggerFail setting).
/// </summary>
public class StopTriggeredException : Exception
{
    public StopTriggeredException(string message) : base(message)
    {
    }
}
