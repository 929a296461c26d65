/*
 * Combo box whose editable text box can span several lines, set by the MaxLines dependency
 * property (default 1), and whose drop-down toggle is enabled only while the box has items. Both
 * are wired in OnApplyTemplate, so they take effect only for templates that contain the named
 * parts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace WPFComponents.Reports.MultipleReportWindow.Controls
{
    public class MultiLineComboBox : ComboBox
    {
        public static readonly DependencyProperty MaxLinesProperty =
            DependencyProperty.Register("MaxLines", typeof(int), typeof(MultiLineComboBox), new UIPropertyMetadata(1));

        public int MaxLines
        {
            get { return (int)GetValue(MaxLinesProperty); }
            set { SetValue(MaxLinesProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (GetTemplateChild("PART_EditableTextBox") is TextBox box)
            {
                Binding bind = new Binding("MaxLines") {Source = this, Mode = BindingMode.OneWay};
                box.SetBinding(TextBox.MaxLinesProperty, bind);

                // Read once per template application: MaxLines 3 gives the return key, an
                // automatic vertical scroll bar and wrapping; 1 gives no wrapping and a hidden
                // scroll bar.
                var isMultiLine = MaxLines > 1;
                box.AcceptsReturn = isMultiLine;
                box.VerticalScrollBarVisibility = isMultiLine ? ScrollBarVisibility.Auto : ScrollBarVisibility.Hidden;
                box.TextWrapping = isMultiLine ? TextWrapping.WrapWithOverflow : TextWrapping.NoWrap;
                box.MaxLines = MaxLines;
            }

            if (!(GetTemplateChild("Placement") is Grid grd))
                return;

            foreach (var child in grd.Children)
            {
                if (!(child is ToggleButton))
                    continue;

                var tgl = child as ToggleButton;
                var bind = new Binding("HasItems") { Source = this, Mode = BindingMode.OneWay };
                tgl.SetBinding(IsEnabledProperty, bind);
                // Only the first ToggleButton in the grid is bound.
                break;
            }
        }
    }
}
