/*
 * Trigger action that asks the user a yes/no question before it runs a bound command. When the
 * trigger fires, Invoke first asks the command's CanExecute with CommandParameter. It then shows
 * Message in a question box and executes the command only on Yes. The trigger's own parameter is
 * ignored.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace WPFComponents.Utils.Behaviors.Actions
{
    public class ConfirmedCommandAction : TargetedTriggerAction<UIElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(ConfirmedCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ConfirmedCommandAction));
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message", typeof (string), typeof (ConfirmedCommandAction));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public string Message
        {
            get
            {
                return (string)GetValue(MessageProperty);
            }
            set
            {
                SetValue(MessageProperty, value);
            }
        }

        protected override void Invoke(object parameter)
        {
            // Because this check comes before the dialog, a disabled command never prompts the
            // user.
            if (!Command.CanExecute(CommandParameter))
            {
                return;
            }

            // The caption is empty. Any answer other than Yes, including closing the box, cancels
            // the command.
            var msgResult = MessageBox.Show(Message, "", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (msgResult != MessageBoxResult.Yes)
            {
                return;
            }

            Command.Execute(CommandParameter);
        }
    }
}
