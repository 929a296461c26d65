using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Common.Resources;
using WPFComponents.Utils;
using WPFComponents.ViewModels;
using WPFComponents.WPFGrid;

namespace WPFComponents.Controls.Grid
{
    /// <summary>
    /// The data grid of the table views. Its columns are built from ColumnDescriptors, each a
    /// column bound to the descriptor's path and shown through the descriptor's cell template
    /// resource. Sorting, double-clicks, key presses, selection changes and context menus are
    /// handed to the commands of the view model, which sorts and filters the rows itself.
    /// </summary>
    public class MSDataGrid : Microsoft.Windows.Controls.DataGrid
    {
        private readonly Dictionary<DataGridColumn, ColumnDescriptor> _descriptors = new Dictionary<DataGridColumn, ColumnDescriptor>();
        private int _anchorIndex = -1;
        private bool _selectingAll;

        public static readonly DependencyProperty ColumnDescriptorsProperty =
            DependencyProperty.Register("ColumnDescriptors", typeof(IList<ColumnDescriptor>), typeof(MSDataGrid),
                new PropertyMetadata(null, (d, e) => ((MSDataGrid)d).BuildColumns()));

        public static readonly DependencyProperty SortingCommandProperty =
            DependencyProperty.Register("SortingCommand", typeof(ICommand), typeof(MSDataGrid));

        public static readonly DependencyProperty ItemDoubleClickCommandProperty =
            DependencyProperty.Register("ItemDoubleClickCommand", typeof(ICommand), typeof(MSDataGrid));

        public static readonly DependencyProperty KeyDownCommandProperty =
            DependencyProperty.Register("KeyDownCommand", typeof(ICommand), typeof(MSDataGrid));

        public static readonly DependencyProperty SelectionChangedCommandProperty =
            DependencyProperty.Register("SelectionChangedCommand", typeof(ICommand), typeof(MSDataGrid));

        public static readonly DependencyProperty ContextMenuOpeningCommandProperty =
            DependencyProperty.Register("ContextMenuOpeningCommand", typeof(ICommand), typeof(MSDataGrid));

        public MSDataGrid()
        {
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            IsReadOnly = true;
            SelectionMode = DataGridSelectionMode.Extended;
        }

        public IList<ColumnDescriptor> ColumnDescriptors
        {
            get { return (IList<ColumnDescriptor>)GetValue(ColumnDescriptorsProperty); }
            set { SetValue(ColumnDescriptorsProperty, value); }
        }

        /// <summary>
        /// Receives a GridSortEventArgs; when the view model sets Handled, the grid only shows the
        /// new sort arrow.
        /// </summary>
        public ICommand SortingCommand
        {
            get { return (ICommand)GetValue(SortingCommandProperty); }
            set { SetValue(SortingCommandProperty, value); }
        }

        public ICommand ItemDoubleClickCommand
        {
            get { return (ICommand)GetValue(ItemDoubleClickCommandProperty); }
            set { SetValue(ItemDoubleClickCommandProperty, value); }
        }

        public ICommand KeyDownCommand
        {
            get { return (ICommand)GetValue(KeyDownCommandProperty); }
            set { SetValue(KeyDownCommandProperty, value); }
        }

        public ICommand SelectionChangedCommand
        {
            get { return (ICommand)GetValue(SelectionChangedCommandProperty); }
            set { SetValue(SelectionChangedCommandProperty, value); }
        }

        /// <summary>
        /// Receives a MenuEventArgs for the current row; the entries it holds afterwards make the
        /// menu, and no entries means no menu.
        /// </summary>
        public ICommand ContextMenuOpeningCommand
        {
            get { return (ICommand)GetValue(ContextMenuOpeningCommandProperty); }
            set { SetValue(ContextMenuOpeningCommandProperty, value); }
        }

        /// <summary>
        /// The columns as the user left them: in display order, with their current width and
        /// visibility. A column that differs from its descriptor is marked IsChanged.
        /// </summary>
        public IEnumerable<ColumnDescriptor> GetCurrentColumnsLayout()
        {
            var result = new List<ColumnDescriptor>();
            var shown = Columns.Where(c => _descriptors.ContainsKey(c)).OrderBy(c => c.DisplayIndex).ToList();
            int position = 0;
            foreach (var column in shown)
            {
                var original = _descriptors[column];
                var current = Copy(original);
                current.Width = column.ActualWidth;
                current.IsVisible = column.Visibility == Visibility.Visible;
                current.IsChanged = original.IsChanged
                                    || current.IsVisible != original.IsVisible
                                    || (original.Width.HasValue && !AreClose(original.Width.Value, column.ActualWidth))
                                    || ColumnDescriptors.IndexOf(original) != position;
                result.Add(current);
                position++;
            }

            // Descriptors without a column (not enabled) keep their place at the end.
            if (ColumnDescriptors != null)
            {
                result.AddRange(ColumnDescriptors.Where(d => !_descriptors.ContainsValue(d)).Select(Copy));
            }
            return result;
        }

        private void BuildColumns()
        {
            Columns.Clear();
            _descriptors.Clear();
            if (ColumnDescriptors == null)
            {
                return;
            }

            foreach (var descriptor in ColumnDescriptors.Where(d => d.IsEnabled))
            {
                var column = new DataGridTemplateBoundColumn
                {
                    Header = string.IsNullOrEmpty(descriptor.Title) ? string.Empty : ResourceService.GetString(descriptor.Title) ?? descriptor.Title,
                    CanUserSort = descriptor.CanSort,
                    SortMemberPath = descriptor.Name,
                    Visibility = descriptor.IsVisible ? Visibility.Visible : Visibility.Collapsed
                };
                if (!string.IsNullOrEmpty(descriptor.BindingPath))
                {
                    column.Binding = new Binding(descriptor.BindingPath) { Mode = BindingMode.OneWay };
                }
                if (!string.IsNullOrEmpty(descriptor.Template))
                {
                    column.CellTemplate = TryFindResource(descriptor.Template) as DataTemplate;
                }
                if (!string.IsNullOrEmpty(descriptor.HeaderTemplate))
                {
                    column.HeaderTemplate = TryFindResource(descriptor.HeaderTemplate) as DataTemplate;
                }
                if (descriptor.Width.HasValue)
                {
                    column.Width = descriptor.Width.Value;
                }
                if (descriptor.MinWidth.HasValue)
                {
                    column.MinWidth = descriptor.MinWidth.Value;
                }
                if (descriptor.MaxWidth.HasValue)
                {
                    column.MaxWidth = descriptor.MaxWidth.Value;
                }

                _descriptors[column] = descriptor;
                Columns.Add(column);
            }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            var command = SortingCommand;
            if (command == null || string.IsNullOrEmpty(eventArgs.Column.SortMemberPath))
            {
                base.OnSorting(eventArgs);
                return;
            }

            var direction = eventArgs.Column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            bool replaceExisting = (Keyboard.Modifiers & ModifierKeys.Shift) == 0;
            var args = new GridSortEventArgs(eventArgs.Column.SortMemberPath, direction, replaceExisting);
            if (command.CanExecute(args))
            {
                command.Execute(args);
            }

            if (!args.Handled)
            {
                base.OnSorting(eventArgs);
                return;
            }

            eventArgs.Handled = true;
            if (replaceExisting)
            {
                foreach (var column in Columns.Where(c => c != eventArgs.Column))
                {
                    column.SortDirection = null;
                }
            }
            eventArgs.Column.SortDirection = direction;
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (SelectedItem != null)
            {
                Execute(ItemDoubleClickCommand, new ItemEventArgs(SelectedItem));
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.A && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                _selectingAll = true;
            }

            Execute(KeyDownCommand, e);
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
            _selectingAll = false;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            int index = SelectedIndex;
            if (!shift || _anchorIndex < 0)
            {
                _anchorIndex = index;
            }

            var args = new SelectionChangedArgs(e, _anchorIndex, index, shift, ctrl) { SellectAll = _selectingAll };
            Execute(SelectionChangedCommand, args);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            var command = ContextMenuOpeningCommand;
            if (command == null)
            {
                base.OnContextMenuOpening(e);
                return;
            }

            var args = new MenuEventArgs(CurrentItem ?? SelectedItem);
            Execute(command, args);
            if (args.MenuItems == null || args.MenuItems.Count == 0)
            {
                e.Handled = true;
                return;
            }

            var menu = new ContextMenu();
            foreach (var item in args.MenuItems)
            {
                menu.Items.Add(CreateMenuItem(item));
            }
            ContextMenu = menu;
            base.OnContextMenuOpening(e);
        }

        private static MenuItem CreateMenuItem(ContextMenuItemVM item)
        {
            var menuItem = new MenuItem { Header = item.Title, Command = item.Command };
            if (item.Items != null)
            {
                foreach (var child in item.Items)
                {
                    menuItem.Items.Add(CreateMenuItem(child));
                }
            }
            return menuItem;
        }

        private static void Execute(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        private static bool AreClose(double a, double b)
        {
            return System.Math.Abs(a - b) < 0.5;
        }

        private static ColumnDescriptor Copy(ColumnDescriptor descriptor)
        {
            return new ColumnDescriptor(descriptor.Name, descriptor.Title, descriptor.BindingPath, descriptor.Template, descriptor.CanSort, descriptor.Width, descriptor.IsVisible)
            {
                HeaderTemplate = descriptor.HeaderTemplate,
                ColumnRule = descriptor.ColumnRule,
                CanHide = descriptor.CanHide,
                IsEnabled = descriptor.IsEnabled,
                IsSystem = descriptor.IsSystem,
                IsField = descriptor.IsField,
                IsFilterable = descriptor.IsFilterable,
                MinWidth = descriptor.MinWidth,
                MaxWidth = descriptor.MaxWidth,
                IsChanged = descriptor.IsChanged
            };
        }
    }
}
