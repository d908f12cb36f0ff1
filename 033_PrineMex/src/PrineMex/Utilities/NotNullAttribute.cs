using System;

namespace PrineMex.Utilities;

/// <summary>
/// Marks a parameter, field or return value that is never null (for code analysis; nothing checks it at run time).
/// </summary>
[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.ReturnValue)]
public sealed class NotNullAttribute : Attribute
{
}
