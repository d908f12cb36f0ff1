using System;
using System.ComponentModel;
using System.Reflection;

namespace PrineMex.Utilities;

public static class EnumHelper
{
    /// <summary>
    /// The value's [Description], or its name when it has none.
    /// </summary>
    public static string GetDescription(this Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
}
