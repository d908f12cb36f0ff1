using System;

namespace Ralvorix.GatherLogs.Util
{
    /// <summary>
    /// Prints messages to the console in the colour of their kind, and logs them
    /// </summary>
    internal class Print
    {
        private static readonly Logger Log = new Logger();

        /// <summary>
        /// Keeps the current colour, so the message prints untinted.
        /// </summary>
        internal void ConsoleMessage(string message) => this.Write("MESSAGE", message, Console.ForegroundColor);

        internal void Info(string message) => this.Write("INFO", message, ConsoleColor.Cyan);

        internal void Success(string message) => this.Write("SUCCESS", message, ConsoleColor.Green);

        internal void Warning(string message) => this.Write("WARNING", message, ConsoleColor.Yellow);

        internal void Error(Exception exception)
        {
            this.Write("ERROR", exception.Message, ConsoleColor.Red);
            // The message is already logged by Write. This adds the full exception with its stack
            // trace, which the console does not show.
            Log.Write("ERROR", exception.ToString());
        }

        private void Write(string level, string message, ConsoleColor color)
        {
            var previous = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(message);
            // Restores the colour so later output is not tinted.
            Console.ForegroundColor = previous;
            Log.Write(level, message);
        }
    }
}
