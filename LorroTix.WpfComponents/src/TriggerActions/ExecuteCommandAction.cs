/*
 * Runs a bound command when its trigger fires. Invoke reads Command, CommandParameter and
 * CommandTarget from dependency properties, so each can be bound in XAML. It checks CanExecute
 * before Execute, so a command that cannot run is skipped without error.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace LorroTix.WpfComponents.TriggerActions
{
    public sealed class ExecuteCommandAction : TriggerAction<UIElement>
    {
        #region CommandProperty

        /// <summary>Identifies the <see cref="Command"/> dependency property.</summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(ExecuteCommandAction));

        /// <summary>
        /// The <see cref="ICommand"/> to execute.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        #endregion CommandProperty

        #region CommandParameterProperty

        /// <summary>Identifies the <see cref="CommandParameter"/> dependency property.</summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(ExecuteCommandAction));

        /// <summary>
        /// The parameter with which to execute the <see cref="Command"/>.
        /// </summary>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        #endregion CommandParameterProperty

        #region CommandTargetProperty

        /// <summary>Identifies the <see cref="CommandTarget"/> dependency property.</summary>
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register(
            "CommandTarget", typeof(IInputElement), typeof(ExecuteCommandAction));

        /// <summary>
        /// The element on which to raise the specified command.
        /// </summary>
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        #endregion CommandTargetProperty

        #region Overrides of TriggerAction

        /// <summary>
        /// The trigger's own parameter is ignored, and the command always receives
        /// CommandParameter. Nothing happens while the action is detached or has no Command set.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                var command = Command;
                if (command != null)
                {
                    var parameter2 = CommandParameter;
                    var target = CommandTarget;
                    // Routed commands are executed against a target element that routing starts
                    // from, so they take a separate path.
                    var routedCommand = command as RoutedCommand;
                    if (routedCommand != null)
                    {
                        if (target == null)
                        {
                            // Without an explicit target, routing starts at the element the action
                            // is attached to, so command bindings on it or its ancestors handle
                            // the command.
                            target = AssociatedObject;
                        }
                        // Both calls use the same parameter and target, so the check matches what
                        // Execute would route to.
                        if (routedCommand.CanExecute(parameter2, target))
                        {
                            routedCommand.Execute(parameter2, target);
                        }
                    }
                    else
                    {
                        // A plain ICommand never sees CommandTarget; that property only affects
                        // routed commands.
                        if (command.CanExecute(parameter2))
                        {
                            command.Execute(parameter2);
                        }
                    }
                }
            }
        }

        #endregion Overrides of TriggerAction
    }
}
