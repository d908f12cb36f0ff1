/*
 * Describes how one Active Directory attribute maps to a SQL column and an optional length limit,
 * and trims string values to that limit before they are stored.
 */
using PrineMex.Utilities.Strings;

namespace PrineMex.AD
{
    public class AdField
    {
        private readonly string _adName;
        private readonly string _sqlName;
        /// <summary>
        /// Zero, the default, means no limit, and Trim then returns every value unchanged.
        /// </summary>
        private readonly int _sqlMaxLength;

        public AdField(string adName, string sqlName, int sqlMaxLength = 0)
        {
            _adName = adName;
            _sqlName = sqlName;
            _sqlMaxLength = sqlMaxLength;
        }

        public string ADName { get { return _adName; } }

        public string SQLName { get { return _sqlName; } }

        public int SQLMaxLength { get { return _sqlMaxLength; } }

        /// <summary>
        /// Trim input string to SQLMAxLength.
        /// </summary>
        public object Trim(object o)
        {
            // Only strings are changed: other values, and any value when the limit is zero or
            // negative, are returned as given; whitespace is stripped before Left is applied, so
            // the limit counts only the trimmed text.
            if (SQLMaxLength > 0)
            {
                var str = o as string;
                if (str != null)
                {
                    return str.Trim().Left(SQLMaxLength);
                }
            }

            return o;
        }
    }
}
