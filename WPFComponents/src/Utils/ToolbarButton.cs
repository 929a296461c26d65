/*
 * Dims the button to half opacity while it is disabled, and restores full opacity when it is
 * enabled again.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFComponents.Utils
{
    public class ToolbarButton : Button
    {
        public ToolbarButton()
        {
            IsEnabledChanged += OnIsEnabledChanged;
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Opacity = (bool)e.NewValue ? 1 : 0.5;
        }
    }
}
