/*
 * An attached property that turns two left-button mouse-downs less than 400 ms apart into a call
 * of the attached ICommand. The command receives the element's ModelVM data. Setting the property
 * hooks MouseDown on the element and clearing it unhooks it. The last click time is one static
 * field shared by every element, so a click on one element followed quickly by a click on another
 * also counts as a double click.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WPFComponents.ModelPresenter
{
    public class AttachmentClickBehavior
    {

        /// <summary>
        /// Starts at DateTime.MinValue, so the very first click measures an enormous interval and
        /// never fires.
        /// </summary>
        private static DateTime LastClickTime = DateTime.MinValue;

        public static void SetDoubleClick(DependencyObject target, ICommand value)
        {
            target.SetValue(DoubleClickProperty, value);
        }

        public static ICommand GetDoubleClick(DependencyObject target)
        {
            return (ICommand)target.GetValue(DoubleClickProperty);
        }

        public static DependencyProperty DoubleClickProperty =
            DependencyProperty.RegisterAttached("DoubleClick", typeof(ICommand), typeof(AttachmentClickBehavior),
            new FrameworkPropertyMetadata((ICommand)null, new PropertyChangedCallback(DoubleClickChanged)));


        private static void DoubleClickChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = target as FrameworkElement;

            // The handler is attached only on the null to non-null transition.
            if (element != null)
            {
                if (e.NewValue != null && e.OldValue == null)
                {
                    element.MouseDown += Element_MouseDown;
                }
                else if (e.NewValue == null && e.OldValue != null)
                {
                    element.MouseDown -= Element_MouseDown;
                }
            }
        }

        private static void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // For example, presses at 10.000 s and 10.250 s give 250 ms, which is below 400,
                // so the command runs. The timestamp is updated on every left press, so a quick
                // third press fires again.
                double clickTime = DateTime.Now.Subtract(LastClickTime).TotalMilliseconds;
                LastClickTime = DateTime.Now;
                System.Console.WriteLine(string.Format("Double click time: {0}", clickTime));
                if (clickTime < 400)
                {
                    FrameworkElement element = (FrameworkElement)sender;
                    ICommand targetMethod = (ICommand)element.GetValue(DoubleClickProperty);

                    if (targetMethod != null)
                    {
                  
                        // The command runs only when DataContext is a ModelVM with non-null Data,
                        // and CanExecute is not consulted first.
                        ModelVM modelVM = element.DataContext as ModelVM;

                        if (modelVM != null && modelVM.Data != null)
                        {
                            targetMethod.Execute(modelVM.Data);
                        }
                    }
                }
            }
        }
    }
}
