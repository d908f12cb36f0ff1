using System;
using System.Diagnostics.CodeAnalysis;

namespace Ralvorix.GatherLogs.Domain
{
    /// <summary>
    /// Inherited from base Exception object - used to contain the Xml data
    /// of Ralvorix exception xml file
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "Nope..")]
    public class CustomException : Exception
    {
        /// <summary>
        /// This variable contains the XML data of a Ralvorix exception
        /// </summary>
        internal string Data;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Status Message</param>
        /// <param name="data">XML Message</param>
        internal CustomException(string message, string data = "")
            : base(message)
        {
            // Without XML data, this stays an empty string rather than null.
            this.Data = data;
        }
    }
}
