/*
 * Defines the attached dependency property CloseWindowSetter, typed IDebuggerViewModel with a null
 * default, together with the static Get/Set pair WPF uses to read and write it. Every value change
 * invokes OnCloseWindowRequest on the target object.
 */
using System.Windows;

namespace Presentation.Debugger
{
    public class CloseWindowHandler
    {

        //Register Dependency Property
        public static readonly DependencyProperty CloseWindowSetterProperty
            = DependencyProperty.RegisterAttached("CloseWindowSetter", typeof(IDebuggerViewModel),
            typeof(CloseWindowHandler), new FrameworkPropertyMetadata(null, OnCloseWindowRequest));

        //get CloseWindow
        public static IDebuggerViewModel GetCloseWindowSetter(DependencyObject d)
        {
            // The cast relies on the property's registered type, which makes WPF reject values
            // that are not IDebuggerViewModel when they are set.
            return (IDebuggerViewModel)d.GetValue(CloseWindowSetterProperty);
        }

        // set
        public static void SetCloseWindowSetter(DependencyObject d, IDebuggerViewModel value)
        {
            d.SetValue(CloseWindowSetterProperty, value);
        }

        private static void OnCloseWindowRequest(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            var dialogWindow = e.NewValue as IDebuggerViewModel;
            if (window != null)
            {
            }
        }
        static void CloseWindow(Window window)
        {
            window.Close();
        }
    }
}
