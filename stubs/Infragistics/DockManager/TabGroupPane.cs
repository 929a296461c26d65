// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// Shows its content panes as tabs, each tab headed by its pane's header.
    /// </summary>
    public class TabGroupPane : TabControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var pane = item as ContentPane;
            var tab = element as TabItem;
            if (pane != null && tab != null)
            {
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Header") { Source = pane });
                tab.SetBinding(VisibilityProperty, new Binding("Visibility") { Source = pane });
            }
        }
    }
}
