/*
 * Attached properties that run a command when a UIElement receives KeyDown. Setting KeyDownCommand
 * subscribes the shared OnKeyDown handler. The parameter and target properties are read only when
 * a key goes down, so they can be set in any order. A RoutedCommand is raised against
 * KeyDownCommandTarget. Any other ICommand gets the parameter, or the KeyEventArgs when the
 * parameter is null.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WPFComponents.Utils.Behaviors
{
    public class KeyboardExtensions
    {
        /// <summary>
        /// Its change callback attaches and detaches the KeyDown handler, so this is the only
        /// property whose change acts at once.
        /// </summary>
        public static readonly DependencyProperty KeyDownCommandProperty =
              DependencyProperty.RegisterAttached("KeyDownCommand",
              typeof(ICommand),
              typeof(KeyboardExtensions),
              new UIPropertyMetadata(OnKeyDownCommandChanged));

        public static readonly DependencyProperty KeyDownCommandParameterProperty =
           DependencyProperty.RegisterAttached("KeyDownCommandParameter",
           typeof(object),
           typeof(KeyboardExtensions),
           null);

        /// <summary>
        /// Read only on the RoutedCommand path; a null target lets WPF route from the element that
        /// has keyboard focus.
        /// </summary>
        public static readonly DependencyProperty KeyDownCommandTargetProperty =
           DependencyProperty.RegisterAttached("KeyDownCommandTarget",
           typeof(IInputElement),
           typeof(KeyboardExtensions),
           null);

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static ICommand GetKeyDownCommand(UIElement obj)
        {
            return (ICommand)obj.GetValue(KeyDownCommandProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetKeyDownCommand(UIElement obj, ICommand value)
        {
            obj.SetValue(KeyDownCommandProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static object GetKeyDownCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(KeyDownCommandParameterProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetKeyDownCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(KeyDownCommandParameterProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static IInputElement GetKeyDownCommandTarget(DependencyObject obj)
        {
            return (IInputElement)obj.GetValue(KeyDownCommandTargetProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetKeyDownCommandTarget(DependencyObject obj, IInputElement value)
        {
            obj.SetValue(KeyDownCommandTargetProperty, value);
        }

        private static void OnKeyDownCommandChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;

            if (element == null)
            {
                // The handler is hooked to UIElement.KeyDown, so any other owner is rejected when
                // the property is set.
                throw new InvalidOperationException("A Key-Down command can be set to a UIElement only.");
            }

            // Subscribes only on a change from null to a command and unsubscribes only on a change
            // from a command to null. Swapping one command for another keeps the single existing
            // subscription, because OnKeyDown reads the current command on each key.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.KeyDown += OnKeyDown;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                element.KeyDown -= OnKeyDown;
            }
        }

        private static void OnKeyDown(object sender,
            KeyEventArgs e)
        {
            var element = (UIElement)sender;

            // Values are read at key time, so a binding that has changed since subscription is
            // honoured.
            ICommand command = GetKeyDownCommand(element);
            object commandParameter = GetKeyDownCommandParameter(element);

            if (command != null)
            {
                var routedCommand = command as RoutedCommand;
                if (routedCommand != null)
                {
                    IInputElement commandTarget = GetKeyDownCommandTarget(element);
                    // The routed path passes the parameter as it is, including null, with no
                    // KeyEventArgs substitution.
                    if (routedCommand.CanExecute(commandParameter, commandTarget))
                    {
                        routedCommand.Execute(commandParameter, commandTarget);
                    }
                }
                else
                {
                    if (command.CanExecute(commandParameter))
                    {
                        // A null parameter makes the KeyEventArgs itself the argument, for example
                        // so a view model can inspect e.Key, although CanExecute was asked with
                        // null; the event is not marked handled.
                        if (commandParameter != null) command.Execute(commandParameter);
                        else command.Execute(e);
                    }
                }
            }
        }
    }
}
