using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using LS.Enums;

namespace LS
{
    /// <summary>
    /// Translation of the site's English texts into the user's language, from htbltranslations.
    /// A text without a translation stays English.
    /// </summary>
    public static class Tr
    {
        /// <summary>
        /// Where a translated text is written, which decides how it is encoded.
        /// </summary>
        public enum TranslationEncoding
        {
            /// <summary>As HTML: the translation as it is stored, markup included.</summary>
            Html,

            /// <summary>As HTML text: encoded.</summary>
            HtmlEncode,

            /// <summary>Inside a quoted JavaScript string.</summary>
            JavaScript
        }

        public static string Do(string text, TranslationEncoding encoding)
        {
            var language = User.Current().Lang;
            if (language != Language.English && Translations(language).TryGetValue(text, out var translation))
            {
                text = translation;
            }

            return encoding == TranslationEncoding.Html ? text
                : encoding == TranslationEncoding.HtmlEncode ? HttpUtility.HtmlEncode(text) : HttpUtility.JavaScriptStringEncode(text);
        }

        /// <summary>
        /// A language's translations, read once for each value of Application["LanguageUpdate"],
        /// which a change of the translations renews.
        /// </summary>
        private static Dictionary<string, string> Translations(Language language)
        {
            var key = "LS.Tr." + (int)language + "." + HttpContext.Current.Application["LanguageUpdate"];
            if (!(HttpRuntime.Cache[key] is Dictionary<string, string> translations))
            {
                translations = DB.ExecuteDataset("SELECT english, translation FROM htbltranslations WHERE languageid = @language", DB.NewDBParameter("@language", (int)language))
                    .AsEnumerable().GroupBy(row => row.Field<string>("english")).ToDictionary(group => group.Key, group => group.First().Field<string>("translation"));
                HttpRuntime.Cache[key] = translations;
            }

            return translations;
        }
    }
}
