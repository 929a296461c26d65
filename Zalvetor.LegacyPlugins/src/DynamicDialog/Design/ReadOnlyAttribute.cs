using System;

namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// A read-only string member is shown as a label carrying its TextAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : Attribute
    {
        public ReadOnlyAttribute(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
        }

        public bool IsReadOnly { get; set; }
    }
}
