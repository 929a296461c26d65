/*
 * Makes an element's command re-query CanExecute whenever the element's command parameter changes.
 * Setting UpdateCanExecuteOnParameterChange to true binds a private attached CommandParameter
 * property to the element's own ButtonBase.CommandParameterProperty. Each parameter change
 * therefore reaches OnCommandParameterChanged. That method raises CanExecuteChanged on the
 * element's Command and, when the parameter is an observable collection, subscribes a
 * CollectionChangedHandler. The handler then raises again on every edit of that collection.
 * Setting the flag to false clears the binding, and each handler detaches itself the next time its
 * collection changes.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace LorroTix.PrismExtensions.Commands
{
    public static class DelegateCommandService
    {
        #region UpdateCanExecuteOnParameterChange
        /// <summary>
        /// Defaults to false, so no binding or subscription exists until the flag is set.
        /// </summary>
        public static readonly DependencyProperty UpdateCanExecuteOnParameterChangeProperty =
            DependencyProperty.RegisterAttached("UpdateCanExecuteOnParameterChange", typeof(bool), typeof(DelegateCommandService),
            new PropertyMetadata(BooleanBoxes.FalseBox, OnUpdateCanExecuteOnParameterChangeChanged));

        [AttachedPropertyBrowsableForType(typeof(ICommandSource))]
        public static bool GetUpdateCanExecuteOnParameterChange(DependencyObject obj)
        {
            return BooleanBoxes.Unbox(obj.GetValue(UpdateCanExecuteOnParameterChangeProperty));
        }

        [AttachedPropertyBrowsableForType(typeof(ICommandSource))]
        public static void SetUpdateCanExecuteOnParameterChange(DependencyObject obj, bool value)
        {
            obj.SetValue(UpdateCanExecuteOnParameterChangeProperty, BooleanBoxes.Box(value));
        }

        /// <summary>
        /// True creates a binding from the element to itself, and false removes it, which stops
        /// further parameter notifications.
        /// </summary>
        private static void OnUpdateCanExecuteOnParameterChangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool newValue = BooleanBoxes.Unbox(e.NewValue);

            if (newValue)
            {
                var binding = new Binding();
                binding.Path = new PropertyPath(ButtonBase.CommandParameterProperty);
                binding.Source = d;

                BindingOperations.SetBinding(d, CommandParameterProperty, binding);
            }
            else
            {
                BindingOperations.ClearBinding(d, CommandParameterProperty);
            }
        }

        /// <summary>
        /// Private mirror of the element's CommandParameter that serves only as a binding target,
        /// so its change callback can watch the parameter.
        /// </summary>
        private static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(DelegateCommandService), new UIPropertyMetadata(null, OnCommandParameterChanged));

        /// <summary>
        /// Holds the element weakly, so subscribing to a collection does not by that alone keep the
        /// element alive.
        /// </summary>
        private class CollectionChangedHandler
        {
            WeakReference _commandSource;
            public CollectionChangedHandler(DependencyObject commandSource)
            {
                _commandSource = new WeakReference(commandSource);
            }

            public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                // A collected element or a flag turned off both lead to unsubscribing, but only
                // when the collection next raises an event.
                if (_commandSource.IsAlive == false)
                {
                    Detach(sender);
                    return;
                }

                var commandSource = (DependencyObject)_commandSource.Target;

                if (GetUpdateCanExecuteOnParameterChange(commandSource))
                {
                    RaiseCommandCanExecuteChanged(commandSource);
                }
                else
                {
                    Detach(sender);
                }
            }

            private void Detach(object sender)
            {
                ((INotifyCollectionChanged)sender).CollectionChanged -= this.OnCollectionChanged;
            }
        }

        /// <summary>
        /// CanExecuteChanged is raised first and the collection is subscribed afterwards; the
        /// parameter is read from the element, which the binding keeps equal to the new value.
        /// </summary>
        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (GetUpdateCanExecuteOnParameterChange(d))
            {
                RaiseCommandCanExecuteChanged(d);

                var commandSource = d as ICommandSource;
                if (commandSource != null)
                {
                    var newCollection = commandSource.CommandParameter as INotifyCollectionChanged;
                    if (newCollection != null)
                    {
                        var handler = new CollectionChangedHandler(d);
                        newCollection.CollectionChanged += handler.OnCollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Tries DelegateCommandBase first, then IRaiseCanExecuteChanged; a command that is neither
        /// gets no notification.
        /// </summary>
        private static void RaiseCommandCanExecuteChanged(DependencyObject d)
        {
            var explicitCommand = d.GetValue(ButtonBase.CommandProperty) as DelegateCommandBase;
            if (explicitCommand != null)
            {
                explicitCommand.RaiseCanExecuteChanged();
                return;
            }

            var commandSource = d.GetValue(ButtonBase.CommandProperty) as IRaiseCanExecuteChanged;
            if (commandSource != null)
                commandSource.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
