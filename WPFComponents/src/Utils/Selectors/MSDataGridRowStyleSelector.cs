/*
 * Chooses DataGrid row styles: group items from the data-virtualization layer get MSGroupStyle and
 * all other items get MSGridRowStyle. Each style is found in the container's resources the first
 * time it is needed and cached for later rows.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.Utils.Selectors
{
    public class MSDataGridRowStyleSelector : StyleSelector
    {
        private Style _rowStyle;
        private Style _groupStyle;

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var control = container as FrameworkElement;
            if (control == null)
                return base.SelectStyle(item, container);

            if (item is WPFComponents.DataVirtualization.GroupItem)
            {
                // The style is cached only once found; a failed lookup returns null and is retried
                // on the next call.
                if (_groupStyle == null)
                {
                    _groupStyle = control.TryFindResource("MSGroupStyle") as Style;
                }
                return _groupStyle;
            }

            if (_rowStyle == null)
            {
                _rowStyle = control.TryFindResource("MSGridRowStyle") as Style;
            }
            return _rowStyle;
        }
    }
}
