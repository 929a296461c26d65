// Stand-in for the toolkit's Microsoft.Windows.Controls.MessageBox, written for this project from the
// calls its parts make: it hands on to the framework's System.Windows.MessageBox.
using System.Windows;

namespace Microsoft.Windows.Controls
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }
    }
}
