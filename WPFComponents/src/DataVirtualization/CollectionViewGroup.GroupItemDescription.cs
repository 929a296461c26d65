using System;
using System.ComponentModel;
using System.Globalization;

namespace WPFComponents.DataVirtualization
{
    /// <summary>
    /// GroupItemDescription
    /// </summary>
    public class GroupItemDescription : GroupDescription
    {
        /// <summary>
        /// GroupItemDescription
        /// </summary>
        /// <param name="propertyName"></param>
        public GroupItemDescription(string propertyName)
        {
            // Name holds the property name the grouping is keyed on and cannot change after
            // construction.
            Name = propertyName;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// SortDirection
        /// </summary>
        internal ListSortDirection?     SortDirection { get; set; }

        /// <summary>
        /// SortHandler
        /// </summary>
        internal CompareItemsHandler    SortHandler { get; set; }

        /// <summary>
        /// GroupNameFromItem
        /// </summary>
        /// <param name="item"></param>
        /// <param name="level"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public override object GroupNameFromItem(object item, int level, CultureInfo culture)
        {
            // Grouping is never computed through this description; a caller that relies on the
            // base grouping gets an exception.
            throw new NotSupportedException();
        }
    }
}
