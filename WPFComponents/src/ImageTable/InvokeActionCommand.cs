/*
 * A trigger action that, when fired, finds an ICommand and runs it if CanExecute allows. Invoke
 * calls ResolveCommand, which prefers the bound Command property. Otherwise it searches the
 * associated FrameworkElement's DataContext for a public instance ICommand property whose name
 * equals CommandName. A non-null CommandParameter goes to both CanExecute and Execute; otherwise
 * Execute receives the trigger's own parameter while CanExecute gets null.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Interactivity;

namespace WPFComponents.ImageTable
{
    public class InvokeActionCommand : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// A plain field rather than a dependency property, so CommandName cannot be data-bound;
        /// reads and writes go through the Freezable preamble calls in CommandName.
        /// </summary>
        private string commandName;
        
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeActionCommand), null);
        
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeActionCommand), null);

        protected override void Invoke(object parameter)
        {
            if (this.AssociatedObject != null)
            {
                ICommand command = this.ResolveCommand();
                if ((command != null) && command.CanExecute(this.CommandParameter))
                {
                    if (this.CommandParameter != null)
                    {
                        command.Execute(this.CommandParameter);
                    }
                    else
                    {
                        command.Execute(parameter);
                    }
                }
            }
        }

        private ICommand ResolveCommand()
        {
            ICommand command = null;
            if (this.Command != null)
            {
                return this.Command;
            }
            if ((this.AssociatedObject != null) && !string.IsNullOrEmpty(this.commandName))
            {
                FrameworkElement associatedObject = this.AssociatedObject as FrameworkElement;
                if ((associatedObject != null) && (associatedObject.DataContext != null))
                {
                    // Reflection runs again on every invocation. The first property whose name
                    // matches case-sensitively by ordinal comparison wins, and if its value is
                    // null, command stays null.
                    foreach (PropertyInfo info in associatedObject.DataContext.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (typeof(ICommand).IsAssignableFrom(info.PropertyType) && string.Equals(info.Name, this.CommandName, StringComparison.Ordinal))
                        {
                            command = (ICommand)info.GetValue(associatedObject.DataContext, null);
                            break;
                        }
                    }
                }
            }
            if (command == null)
            {
                // A failure is only written to the console, and Invoke then does nothing.
                Console.WriteLine("InvokeActionCommand failed to resolve the command");
            }
            return command;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public string CommandName
        {
            get
            {
                base.ReadPreamble();
                return this.commandName;
            }
            set
            {
                // Assigning the current value again skips WritePostscript, so no change
                // notification is raised.
                if (this.CommandName != value)
                {
                    base.WritePreamble();
                    this.commandName = value;
                    base.WritePostscript();
                }
            }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { this.SetValue(CommandParameterProperty, value); }
        }
    }
}
