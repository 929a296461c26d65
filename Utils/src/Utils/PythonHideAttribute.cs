using System;

namespace Utils
{
    /// <summary>
    /// Marks a member that is meant for .NET callers only and should not be offered to Python
    /// scripts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Event)]
    public sealed class PythonHideAttribute : Attribute
    {
    }
}
