using System.Globalization;
using System.Text.RegularExpressions;
using LS.Enums;

namespace LS
{
    /// <summary>
    /// The user a request runs for. The sign-in and the user's row (id, roles, formats) are not
    /// here yet, so no one is signed in: the user has no id, is no helpdesk agent and reads dates
    /// in the request's culture.
    /// </summary>
    public class User
    {
        public string UserId { get; private set; }

        /// <summary>
        /// The user's date and time pattern, in .NET's pattern letters.
        /// </summary>
        public string DateTimeFormat
        {
            get { return Formats.ShortDatePattern + " " + Formats.ShortTimePattern; }
        }

        private static DateTimeFormatInfo Formats
        {
            get { return CultureInfo.CurrentCulture.DateTimeFormat; }
        }

        public static User Current()
        {
            return new User();
        }

        public bool IsAgent()
        {
            return false;
        }

        /// <summary>
        /// The user's pattern of the given kind in moment.js's letters: "dddd, MMMM d, yyyy h:mm tt"
        /// gives "dddd, MMMM D, YYYY h:mm A". The three flags show their meaning in no caller (each
        /// passes false, true, false) and change nothing.
        /// </summary>
        public string GetJMoment(DateTimeFormats format, bool flag1, bool flag2, bool flag3)
        {
            string pattern = format == DateTimeFormats.LongDateFormat ? Formats.LongDatePattern : Formats.LongDatePattern + " " + Formats.LongTimePattern;
            return Regex.Replace(pattern, "'[^']*'|(?<!d)d{1,2}(?!d)|y+|t+|f+", m =>
                m.Value[0] == '\'' ? "[" + m.Value.Trim('\'') + "]"
                : m.Value[0] == 'd' ? m.Value.ToUpperInvariant()
                : m.Value[0] == 'y' ? (m.Length == 2 ? "YY" : "YYYY")
                : m.Value[0] == 't' ? "A" : new string('S', m.Length));
        }
    }
}
