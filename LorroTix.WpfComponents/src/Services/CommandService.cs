/*
 * Turns a double-click on a UIElement into command execution through attached properties, and
 * supplies a routed command that closes the window it is executed on. Setting DoubleClickCommand
 * adds or removes the mouse handler. The handler reads the command, parameter and target from the
 * element at click time, so the three properties can be set in any order. The static constructor
 * creates the close command and registers its class-wide Window binding before any member of the
 * class is used.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace LorroTix.WpfComponents.Services
{
    public static class CommandService
    {

        #region Attached Properties and Associated Methods

        #region DoubleClickCommand
        public static readonly DependencyProperty DoubleClickCommandProperty = DependencyProperty.RegisterAttached("DoubleClickCommand", typeof(ICommand), typeof(CommandService), new UIPropertyMetadata(OnDoubleClickCommandChanged));


        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static ICommand GetDoubleClickCommand(UIElement obj)
        {
            return (ICommand)obj.GetValue(DoubleClickCommandProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetDoubleClickCommand(UIElement obj, ICommand value)
        {
            obj.SetValue(DoubleClickCommandProperty, value);
        }

        private static void OnDoubleClickCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement uie = d as UIElement;

            if (uie == null)
                throw new InvalidOperationException("A double-click command can be set to a UIElement only.");

            // The handler is added only when the value goes from null to a command, and removed
            // only when it goes back to null. Replacing one command with another keeps the single
            // existing handler rather than stacking a second one.
            if ((e.NewValue != null) && (e.OldValue == null))
            {
                uie.AddHandler(Control.MouseDoubleClickEvent, new MouseButtonEventHandler(OnMouseDoubleClick));
            }
            else if ((e.NewValue == null) && (e.OldValue != null))
            {
                uie.RemoveHandler(Control.MouseDoubleClickEvent, new MouseButtonEventHandler(OnMouseDoubleClick));
            }
        }

        private static void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender is the element the handler was attached to, so the command, parameter and
            // target are read from that element rather than from a child that was clicked.
            UIElement uie = (UIElement)sender;

            ICommand command = GetDoubleClickCommand(uie);
            object parameter = GetDoubleClickCommandParameter(uie);

            if (command != null)
            {
                // Routed commands are executed against a target. When no DoubleClickCommandTarget
                // is set (null), RoutedCommand falls back to the element with keyboard focus.
                RoutedCommand routed = command as RoutedCommand;

                if (routed != null)
                {
                    IInputElement commandTarget = GetDoubleClickCommandTarget(uie);

                    // Both branches check CanExecute first, so a disabled command does nothing on
                    // double-click.
                    if (routed.CanExecute(parameter, commandTarget))
                        routed.Execute(parameter, commandTarget);
                }
                else if (command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            }
        }
        #endregion

        #region DoubleClickCommandParameter
        public static readonly DependencyProperty DoubleClickCommandParameterProperty = DependencyProperty.RegisterAttached("DoubleClickCommandParameter", typeof(object), typeof(CommandService));


        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static object GetDoubleClickCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(DoubleClickCommandParameterProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetDoubleClickCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(DoubleClickCommandParameterProperty, value);
        }
        #endregion

        #region DoubleClickCommandTarget
        public static readonly DependencyProperty DoubleClickCommandTargetProperty = DependencyProperty.RegisterAttached("DoubleClickCommandTarget", typeof(IInputElement), typeof(CommandService));


        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static IInputElement GetDoubleClickCommandTarget(DependencyObject obj)
        {
            return (IInputElement)obj.GetValue(DoubleClickCommandTargetProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static void SetDoubleClickCommandTarget(DependencyObject obj, IInputElement value)
        {
            obj.SetValue(DoubleClickCommandTargetProperty, value);
        }
        #endregion

        #endregion


        #region CloseWindowCommand
        private static readonly RoutedCommand _closeWindowCommand;

        static CommandService()
        {
            _closeWindowCommand = new RoutedCommand("CloseWindow", typeof(CommandService));

            // The class binding lets every Window handle CloseWindowCommand when the command
            // routes to it, with no per-window CommandBindings needed.
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(CloseWindowCommand, ExecuteCloseWindowCommand));
        }

        private static void ExecuteCloseWindowCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Window window = sender as Window;

            // Closing goes through the normal Window.Close path, so Closing handlers can still
            // cancel it.
            if (window != null)
                window.Close();
        }

        public static RoutedCommand CloseWindowCommand
        {
            get { return _closeWindowCommand; }
        }
        #endregion
    }

}
