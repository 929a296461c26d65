/*
 * A ListBox that runs a bindable command on its selected item when the user double-clicks an item
 * or presses Enter, and that scrolls each new selection into view. Setting SelectionCommand makes
 * the property callback attach static mouse and key handlers to that instance, and clearing it
 * detaches them. Both input paths end in one helper that reads the command back from the property
 * and passes it the current SelectedItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace WPFComponents.Utils
{
    public class SelectionCommandListBox : ListBox
    {
        #region Static Members

        public static readonly DependencyProperty SelectionCommandProperty =
            DependencyProperty.Register("SelectionCommand", typeof(ICommand), typeof(SelectionCommandListBox), new PropertyMetadata(null, PropertyChangedCallback));

        /// <summary>
        /// Runs on every change of SelectionCommand. Going from null to a command only registers
        /// and going from a command to null only unregisters. Swapping one command for another
        /// unregisters before it registers, so the handlers never stack.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                UnregisterEvents(dependencyObject as ListBox);
            }
            if (e.NewValue != null)
            {
                RegisterEvents(dependencyObject as ListBox);
            }
        }
        #endregion

        #region Properties

        public ICommand SelectionCommand
        {
            get { return (ICommand)GetValue(SelectionCommandProperty); }
            set { SetValue(SelectionCommandProperty, value); }
        }

        #endregion

        #region T'or

        private static void RegisterEvents(ListBox list)
        {
            list.MouseDoubleClick += ListOnMouseDoubleClick;
            list.KeyUp += ListOnKeyUp;
        }

        private static void ListOnKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            // Only Enter triggers the command, and only when an item is selected.
            if (keyEventArgs.Key != Key.Enter) return;
            var list = sender as ListBox;
            if (list.SelectedItem == null) return;
            ExecuteCommandOnSelectedItem(list);
        }

        private static void ExecuteCommandOnSelectedItem(ListBox list)
        {
            // The command is read from the property at the moment of input, and a null command
            // does nothing; Execute is called directly with the selected item.
            var command = GetCommand(list);
            if (command == null) return;
            command.Execute(list.SelectedItem);
        }

        private static ICommand GetCommand(ListBox list)
        {
            return list.GetValue(SelectionCommandProperty) as ICommand;
        }

        private static void ListOnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var list = sender as ListBox;
            var dep = (DependencyObject)mouseButtonEventArgs.OriginalSource;
            while (!(dep is Control)) dep = VisualTreeHelper.GetParent(dep);
            if (!(dep is ListBoxItem || dep is ScrollViewer)) return;
            if (!WpfHelpers.VerifyEventInside(list, mouseButtonEventArgs, list.SelectedItem)) return;
            ExecuteCommandOnSelectedItem(list);
        }

        private static void UnregisterEvents(ListBox list)
        {
            list.MouseDoubleClick -= ListOnMouseDoubleClick;
            list.KeyUp -= ListOnKeyUp;
        }
        #endregion

        #region C'tor
        public SelectionCommandListBox()
        {
            SelectionChanged += OnSelectionChanged;
        }
        #endregion

        #region Events
        /// <summary>
        /// Scroll selected item into view when changed.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Need to dispatch for scroll to wait for listbox to finish updating
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                (Action)(() =>
                    {
                        // SelectedItem is read when the queued call runs, not when the event
                        // fired, so a quick second selection scrolls to the latest item.
                        ScrollIntoView(SelectedItem);
                    }));            
        }
        #endregion
    }
}
