using System;

namespace Data.Fields
{
    /// <summary>
    /// Allowed only on properties, and at most once per property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    // Define a new attribute named FieldAttribute. All MVVM properties tagged with this
    // will be handled in an automated way.
    public class FieldAttribute : Attribute
    {
    }
}
