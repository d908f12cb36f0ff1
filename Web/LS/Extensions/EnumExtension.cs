using System;
using System.ComponentModel;
using System.Linq;

namespace LS.Extensions
{
    public static class EnumExtension
    {
        /// <summary>
        /// The value's [Description], or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().FirstOrDefault()?.Description ?? value.ToString();
        }
    }
}
