// Stand-in for the vendor's cloud service (its API for linking an installation with a cloud site),
// which cannot be reached from here: every request is refused as unreachable, so that the web
// console's own error paths run. It links nothing, checks nothing and gives no sign-in codes.
using System;

namespace Ralvorix.Web.APIInterface
{
    /// <summary>
    /// Thrown when the cloud service does not answer a request.
    /// </summary>
    public class CloudApiException : Exception
    {
        public CloudApiException(string message) : base(message)
        {
        }
    }

    public static class CloudApi
    {
        /// <summary>
        /// Where users sign in to the cloud (and enter a sign-in code).
        /// </summary>
        public const string LoginEndPoint = "https://app.vendor.example";

        /// <summary>
        /// Sends a request (its name and values) to the cloud service and gives its answer; here it
        /// always throws CloudApiException, as the service is out of reach.
        /// </summary>
        public static string Request(string request, params string[] values)
        {
            throw new CloudApiException("The Cloud could not be reached (" + request + "): check the internet access and proxy settings of this installation.");
        }
    }
}
