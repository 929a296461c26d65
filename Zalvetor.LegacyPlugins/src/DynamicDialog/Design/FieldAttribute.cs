using System;

namespace Zalvetor.LegacyPlugins.DynamicDialog.Design
{
    /// <summary>
    /// Gives a section member a control in the dialog. Coordinates and sizes left at zero are not
    /// set, so the dialog places and sizes the control itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
