using System;

namespace PrineMex.Utilities.Exceptions;

public static class ExceptionExtensions
{
    public static Exception GetInnermostException(this Exception ex)
    {
        while (ex.InnerException != null) ex = ex.InnerException;
        return ex;
    }

    /// <summary>
    /// "prefix: innermost message", or the innermost message alone.
    /// </summary>
    public static string GetInnermostExceptionMessage(this Exception ex, string prefix = null) =>
        (prefix == null ? "" : prefix + ": ") + ex.GetInnermostException().Message;
}
