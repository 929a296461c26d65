using System;

namespace Data.Core
{
    /// <summary>
    /// Names the ICustomSort that orders the rows of the type it marks and of its subclasses; the
    /// grids create one per table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class CustomSortAttribute : Attribute
    {
        public CustomSortAttribute(Type sortType)
        {
            SortType = sortType;
        }

        public Type SortType { get; private set; }

        /// <summary>
        /// A new sort for rows of the given type, from the attribute on the type itself; null when
        /// the type has none.
        /// </summary>
        public static ICustomSort CreateSort(Type rowType)
        {
            var attribute = rowType == null ? null : (CustomSortAttribute)GetCustomAttribute(rowType, typeof(CustomSortAttribute), true);
            return attribute == null ? null : (ICustomSort)Activator.CreateInstance(attribute.SortType);
        }
    }
}
