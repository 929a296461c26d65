/*
 * Lets a RoutedCommand from the attached element's CommandBindings be answered by an ICommand
 * property of the element's DataContext, so the routed CanExecute and Executed go to the
 * view-model command. The wiring happens on DataContextChanged: the binding whose
 * RoutedCommand.Name equals CommandName is paired with the DataContext property of the same name.
 * _command and _commandBinding hold the current pairing. UnInitializeCommand clears it before a
 * new DataContext is wired and on detaching.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace WPFComponents.Utils.Behaviors
{
    /// <summary>
    /// Can make a RoutedCommand execute on a VM command.
    /// If we want to know where the command was invoked, we need to set the CommandParameter to "$source" (for example) and
    /// set the RoutedCommand to receive this parameter. CommandParameter will not work with null! minimum should be whitespace.
    /// Set on a parent of the control glow whose CommandBindings the command is in.
    /// </summary>
     public class ActionCommandBindingBehavior : Behavior<UIElement>
    {
        /// <summary>
        /// Must equal both the RoutedCommand's Name and the view-model property name; with null or
        /// no match nothing is wired.
        /// </summary>
        public static readonly DependencyProperty CommandNameProperty = DependencyProperty.Register("CommandName",
            typeof(string), typeof(ActionCommandBindingBehavior), new UIPropertyMetadata(null));

        public string CommandName
        {
            get { return (string)GetValue(CommandNameProperty); }
            set { SetValue(CommandNameProperty, value); }
        }

        /// <summary>
        /// Casts AssociatedObject; the DataContextChanged handler that uses it is subscribed only
        /// when the element is a FrameworkElement.
        /// </summary>
        private FrameworkElement Parent
        {
            get { return (FrameworkElement)AssociatedObject; }
        }

        #region overrides

        protected override void OnDetaching()
        {
            base.OnDetaching();

            UnInitializeCommand();

            ((FrameworkElement)AssociatedObject).DataContextChanged -= AssociatedObject_DataContextChanged;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            var associatedObject = AssociatedObject as FrameworkElement;
            if (associatedObject == null)
            {
                return;
            }
            associatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
        }
        #endregion overrides

        #region EventHandlers

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Drops the handlers tied to the previous view model, so the old command stops
            // answering the binding before a new one is wired.
            if (e.OldValue != null)
            {
                UnInitializeCommand();
            }

            bool success = false;

            FrameworkElement associatedObjectParent = Parent;

            // Bindings are scanned in order. The first whose command name matches and whose
            // DataContext has a property of that name wins, and the loop stops there.
            for (int i = 0; i < AssociatedObject.CommandBindings.Count; i++)
            {
                var routedCommand = AssociatedObject.CommandBindings[i].Command as RoutedCommand;
                if (routedCommand != null && !string.IsNullOrEmpty(routedCommand.Name) && routedCommand.Name == CommandName)
                {
                    // Without a view model there is nothing to bind, and the method returns
                    // without looking at later bindings.
                    if (Parent.DataContext == null)
                    {
                        return;
                    }

                    // Finds a public instance property by exact name through reflection. For
                    // example, CommandName "Save" needs a RoutedCommand named "Save" and a
                    // view-model property Save that returns an ICommand.
                    PropertyInfo property = Parent.DataContext.GetType().GetProperty(CommandName);
                    if (property != null)
                    {
                        var vmCommand = property.GetValue(associatedObjectParent.DataContext, null) as ICommand;
                        // If the property value is not an ICommand, InitializeCommand receives
                        // null and leaves the binding untouched, but the loop still stops.
                        InitializeCommand(AssociatedObject.CommandBindings[i], vmCommand);
                        success = true;
                        break;
                    }
                }
            }
        }

        #endregion EventHandlers

        #region private funcs

        private void UnInitializeCommand()
        {
            // Handlers are removed only while a view-model command is set; _commandBinding keeps
            // its last value.
            if (_command != null)
            {
                if (_commandBinding != null)
                {
                    _commandBinding.CanExecute -= commandBinding_CanExecute;
                    _commandBinding.Executed -= commandBinding_Executed;
                }

                _command = null;
            }
        }

        private void InitializeCommand(CommandBinding commandBinding, ICommand vmCommand)
        {
            if (vmCommand != null)
            {
                _command = vmCommand;
                _commandBinding = commandBinding;
                commandBinding.CanExecute += commandBinding_CanExecute;
                commandBinding.Executed += commandBinding_Executed;
            }
        }

        private void commandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking the event handled stops the routed Executed event from travelling further up
            // the tree.
            _command.Execute(e.Parameter);
            e.Handled = true;
        }

        private void commandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Reports the view-model command's answer for the same parameter that the routed
            // command carries.
            e.CanExecute = _command.CanExecute(e.Parameter);
        }

        private ICommand _command;
        private CommandBinding _commandBinding;

        #endregion private funcs
    }
}
