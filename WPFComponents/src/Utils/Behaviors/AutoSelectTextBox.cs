/*
 * Attached property that makes a TextBox select all its text whenever it gains focus. Setting
 * AutoSelectAll to true hooks the GotFocus handler, and setting it to false unhooks it. The
 * handler queues SelectAll on the dispatcher so that it runs after the focusing input has been
 * processed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WPFComponents.Utils.Behaviors
{
    public class AutoSelectTextBox
    {
        #region Properties

        /// <summary>
        /// Defaults to false, so text boxes keep normal focus behaviour unless they opt in.
        /// </summary>
        public static readonly DependencyProperty AutoSelectAllProperty =
            DependencyProperty.RegisterAttached(
                "AutoSelectAll",
                typeof(bool),
                typeof(AutoSelectTextBox),
                new UIPropertyMetadata(false, AutoSelectAllPropertyChanged));

        public static bool GetAutoSelectAll(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoSelectAllProperty);
        }

        public static void SetAutoSelectAll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoSelectAllProperty, value);
        }

        #endregion
        
        /// <summary>
        /// Targets that are not TextBoxes are ignored. WPF calls this only when the value actually
        /// changes, so each true that adds the handler is paired with one false that removes it.
        /// </summary>
        public static void AutoSelectAllPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            
            if (textBox != null)
            {
                if ((bool)e.NewValue)
                {
                    textBox.GotFocus += textBox_GotFocus;
                }
                else
                {
                    textBox.GotFocus -= textBox_GotFocus;
                }
            }
        }

        private static void textBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Have to use a dispatcher because otherwise the mouse come obliterating the
            // selection immediately after the GotFocus event.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ContextIdle,
                new System.Action(delegate
                {
                    var textBox = sender as TextBox;
                    if (textBox != null)
                    {
                        textBox.SelectAll();
                        // Releasing mouse capture stops the mouse press that gave focus from
                        // driving the text box any further, so the full selection stays in place.
                        textBox.ReleaseMouseCapture();
                    }
                }));
        }
    }
}
