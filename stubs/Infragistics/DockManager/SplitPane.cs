// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// Shows its panes side by side in equal shares: in one row, or in one column when
    /// <see cref="Orientation"/> is Vertical.
    /// </summary>
    [ContentProperty("Panes")]
    public class SplitPane : ItemsControl
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(Orientation), typeof(SplitPane),
            new FrameworkPropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

        public SplitPane()
        {
            ItemsPanel = CreatePanel(Orientation);
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public ItemCollection Panes
        {
            get { return Items; }
        }

        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SplitPane)d).ItemsPanel = CreatePanel((Orientation)e.NewValue);
        }

        private static ItemsPanelTemplate CreatePanel(Orientation orientation)
        {
            var panel = new FrameworkElementFactory(typeof(UniformGrid));
            panel.SetValue(orientation == Orientation.Vertical ? UniformGrid.ColumnsProperty : UniformGrid.RowsProperty, 1);
            return new ItemsPanelTemplate(panel);
        }
    }
}
