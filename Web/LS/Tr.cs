using System.Web;

namespace LS
{
    /// <summary>
    /// Translation of the site's English texts into the user's language. The translations are not
    /// here yet, so each text stays English.
    /// </summary>
    public static class Tr
    {
        /// <summary>
        /// Where a translated text is written, which decides how it is encoded.
        /// </summary>
        public enum TranslationEncoding
        {
            /// <summary>Inside a quoted JavaScript string.</summary>
            JavaScript
        }

        public static string Do(string text, TranslationEncoding encoding)
        {
            return HttpUtility.JavaScriptStringEncode(text);
        }
    }
}
