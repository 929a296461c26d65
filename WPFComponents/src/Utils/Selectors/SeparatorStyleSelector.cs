using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.Utils.Selectors
{
    /// <summary>
    /// Style selector for menu items.
    /// Returns the separator style for separators and the default menu item style otherwise.
    /// </summary>
    public class SeparatorStyleSelector : StyleSelector
    {
        #region StyleSelector
        /// <summary>
        /// Search and return needed item style.
        /// </summary>
        /// <param name="item">Target item. Usually a menu item view model.</param>
        /// <returns>Needed item style.</returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The container is cast straight to FrameworkElement, so any other container type
            // throws; a missing resource yields null.
            Style style = null;
            if(item is ViewModels.SeparatorMenuItemVM)
            {//Item is separator
                style = ((FrameworkElement)container).TryFindResource("SeparatorStyle") as Style;
            }
            else
            {//Item is a default menu item
                style = ((FrameworkElement)container).TryFindResource("MenuItemStyle") as Style;
            }
            return style;
        }
        #endregion
    }
}
