// Stand-in for the paid Rebex library's cryptography settings: only the switch the scanning service sets.
namespace Rebex.Security.Cryptography
{
    public static class CryptoHelper
    {
        /// <summary>
        /// Whether Rebex's protocols use FIPS-approved algorithms only; the SSH and mail work that the stand-ins
        /// hand on to SSH.NET and MailKit chooses its own algorithms.
        /// </summary>
        public static bool UseFipsAlgorithmsOnly { get; set; }
    }
}
