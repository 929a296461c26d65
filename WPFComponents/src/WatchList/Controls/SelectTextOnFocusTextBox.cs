using System.Windows.Controls;
using System.Windows.Input;

namespace WPFComponents.WatchList.Controls
{
    /// <summary>
    /// A text box that selects its whole text when it gets the focus, so typing replaces it; a
    /// click that gives it the focus selects the text too.
    /// </summary>
    public class SelectTextOnFocusTextBox : TextBox
    {
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            SelectAll();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
            {
                // Without this the click would put the caret where it lands and undo the selection.
                e.Handled = true;
                Focus();
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }
    }
}
