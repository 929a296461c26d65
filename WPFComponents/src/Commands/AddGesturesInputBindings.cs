/*
 * Defines an attached Target property for WPF menu items: when it is set on a MenuItem whose
 * Command is a TriggerCommand with a KeyGesture, a KeyBinding for that gesture is added to the
 * target element's InputBindings, so the shortcut reaches the command through the target.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WPFComponents.Commands
{
    internal class AddGesturesInputBindings
    {
        public static readonly DependencyProperty TargetProperty =
        DependencyProperty.RegisterAttached(
            "Target",
            typeof(FrameworkElement),
            typeof(AddGesturesInputBindings),
            new UIPropertyMetadata(null, AddToWindows_CallBack));


        public static FrameworkElement GetTarget(DependencyObject obj)
        {
            return (FrameworkElement)obj.GetValue(TargetProperty);
        }

        public static void SetTarget(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(TargetProperty, value);

        }

        /// <summary>
        /// Runs on every value change: each non-null assignment adds another binding, and clearing
        /// to null removes none.
        /// </summary>
        static void AddToWindows_CallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement target = GetTarget(d);
            if (target == null)
            {
                return;
            }

            MenuItem menuItem = d as MenuItem;

            if (menuItem != null)
            {
                var triggerCommand = menuItem.Command as TriggerCommand;

                if (triggerCommand != null)
                {
                    // Other commands, or a TriggerCommand without a gesture, add nothing.
                    if (triggerCommand.KeyGesture != null)
                        target.InputBindings.Add(new KeyBinding(triggerCommand, triggerCommand.KeyGesture.Key, triggerCommand.KeyGesture.Modifiers));
                }
            }
        }

    }
}
