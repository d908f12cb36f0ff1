using System;

/// <summary>
/// Gives the text that the form writes in red for a failure: the exception's own message, such as a
/// server's refusal.
/// </summary>
internal static class ExceptionFormatter
{
    internal static string MessageOf(Exception ex) => ex.Message;
}
