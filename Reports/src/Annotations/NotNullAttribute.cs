using System;

namespace Zalvetor.Mobile.UI.Controls.Annotations
{
    /// <summary>
    /// Marks a value (parameter, return value, field or property) that is never null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue | AttributeTargets.Delegate)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
