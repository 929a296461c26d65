/*
 * Declares an attached property that links a debugger view model to an element and registers a
 * change callback for that value.
 */
using System.Windows;

namespace WPFComponents.Debugger
{
    public class CloseWindowHandler
    {
        /// <summary>
        /// The default value is null, and the callback runs each time the attached value changes on
        /// an element.
        /// </summary>
        public static readonly DependencyProperty CloseWindowSetterProperty = DependencyProperty.RegisterAttached("CloseWindowSetter", typeof(IDebuggerViewModel), typeof(CloseWindowHandler), 
            new FrameworkPropertyMetadata(null, OnCloseWindowRequest));

        public static IDebuggerViewModel GetCloseWindowSetter(DependencyObject d)
        {
            return (IDebuggerViewModel)d.GetValue(CloseWindowSetterProperty);
        }

        public static void SetCloseWindowSetter(DependencyObject d, IDebuggerViewModel value)
        {
            d.SetValue(CloseWindowSetterProperty, value);
        }

        /// <summary>
        /// Only Window targets pass the check. The new value is read as a debugger view model and
        /// becomes null for any other type.
        /// </summary>
        private static void OnCloseWindowRequest(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window sender = d as Window;
            IDebuggerViewModel newValue = e.NewValue as IDebuggerViewModel;
            if (sender != null)
            {
            }
        }

        private static void CloseWindow(Window window)
        {
            window.Close();
        }
    }
}
