using System;

namespace Data.Models
{
    /// <summary>
    /// Marks a field property that model equality and hashing leave out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class IgnoreCompareAttribute : Attribute
    {
    }
}
