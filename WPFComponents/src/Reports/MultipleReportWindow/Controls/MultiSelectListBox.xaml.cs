/*
 * A multi-select list control that turns any ItemsSource into a list of display strings and keeps
 * an optional boolean property on each source item in step with the selection. When ItemsSource
 * changes, reflection reads the PathToDisplay property (or ToString) of each item into ListSource,
 * and items whose PathToCheck property is true are pre-selected. On each selection change the
 * selected strings are joined into LabelText, and the changed positions are written back to the
 * matching source items. Position i in ListSource always stands for element i of ItemsSource, and
 * both handlers rely on that order.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;

namespace WPFComponents.Reports.MultipleReportWindow.Controls
{
    /// <summary>
    /// Interaction logic for MultiSelectListBox.xaml
    /// </summary>
    public partial class MultiSelectListBox : UserControl
    {
        /// <summary>
        /// Set to the XAML-declared myListBox in the constructor; its SelectedItems hold display
        /// strings, not source items.
        /// </summary>
        private readonly ListBox _listBox;

        #region Dependency properties
        public static readonly DependencyProperty PathToDisplayProperty = 
            DependencyProperty.Register("PathToDisplay", typeof(string), typeof(MultiSelectListBox));

        public string PathToDisplay
        {
            get { return (string)GetValue(PathToDisplayProperty); }
            set { SetValue(PathToDisplayProperty, value); }
        }

        public static readonly DependencyProperty PathToCheckProperty = 
            DependencyProperty.Register("PathToCheck", typeof(string), typeof(MultiSelectListBox));

        public string PathToCheck
        {
            get { return (string)GetValue(PathToCheckProperty); }
            set { SetValue(PathToCheckProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(MultiSelectListBox), new PropertyMetadata(OnItemsSourceChanged));

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var listStrings = new List<string>();
            var combo = d as MultiSelectListBox;

            // A null source leaves the previous ListSource in place; an empty one clears it.
            if (e.NewValue == null)
            {
                return;
            }

            var collection = (e.NewValue as IEnumerable).Cast<object>();
            if (combo != null && !collection.Any())
            {
                combo.ListSource = new ObservableCollection<string>();
                return;
            }
            if (combo != null)
            {
                if (!string.IsNullOrEmpty(combo.PathToDisplay))
                {
                    // The property is looked up on the first item's type only, so every item must
                    // expose that property for GetValue to succeed; null values become empty
                    // strings.
                    PropertyInfo prop = collection.First().GetType().GetProperty(combo.PathToDisplay);

                    listStrings.AddRange((from object item in collection.Cast<object>()
                                          select prop.GetValue(item, null)).Select(value => value == null ? "" : value.ToString()));
                }
                else
                {
                    listStrings.AddRange(from object item in collection.Cast<object>()
                                         select item.ToString());
                }

                // Built in source order, which lets later code pair ListSource.ElementAt(i) with
                // collection.ElementAt(i).
                combo.ListSource = new ObservableCollection<string>(listStrings);

                if (!string.IsNullOrEmpty(combo.PathToCheck))
                {
                    PropertyInfo prop = collection.First().GetType().GetProperty(combo.PathToCheck);

                    // Non-bool check properties are ignored, so nothing is pre-selected for them.
                    if (prop.PropertyType == typeof(bool))
                    {
                        for (int i = 0; i < collection.Count(); i++)
                        {
                            if ((bool)prop.GetValue(collection.ElementAt(i), null))
                            {
                                // Each Add raises SelectionChanged, which writes true back to the
                                // same source item.
                                combo._listBox.SelectedItems.Add(combo.ListSource.ElementAt(i));
                            }
                        }
                    }
                }
            }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(MultiSelectListBox), new UIPropertyMetadata(false));

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(MultiSelectListBox), new UIPropertyMetadata(string.Empty));
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public static readonly DependencyProperty ListSourceProperty =
            DependencyProperty.Register("ListSource", typeof(ObservableCollection<string>), typeof(MultiSelectListBox), new UIPropertyMetadata(null));

        public ObservableCollection<string> ListSource
        {
            get { return (ObservableCollection<string>)GetValue(ListSourceProperty); }
            set { SetValue(ListSourceProperty, value); }
        }

        /// <summary>
        /// Live list of the inner ListBox, so callers see display strings and changes take effect
        /// immediately.
        /// </summary>
        public IList SelectedItems
        {
            get { return _listBox.SelectedItems; }
        }
        #endregion

        public MultiSelectListBox()
        {
            InitializeComponent();

            _listBox = myListBox;
            _listBox.SelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Items are cast to string because ListSource only ever holds strings; for selections
            // "A" and "B" this yields "A; B; ".
            string listBoxSelectedItems = _listBox.SelectedItems.Cast<object>().Aggregate("", (current, item) => current + ((string)item + "; "));

            var addedItems = new List<int>();
            var removedItems = new List<int>();

            // Matching is by string equality, so with ListSource ["A","B","A"] an added "A"
            // records both indices 0 and 2.
            for (int i = 0; i < ListSource.Count(); i++)
            {
                if (e.AddedItems != null && e.AddedItems.Contains(ListSource.ElementAt(i)))
                {
                    addedItems.Add(i);
                }

                if (e.RemovedItems != null && e.RemovedItems.Contains(ListSource.ElementAt(i)))
                {
                    removedItems.Add(i);
                }
            }

            if (!string.IsNullOrEmpty(listBoxSelectedItems))
            {
                // Removes only the final semicolon: "A; B; " (length 6) becomes "A; B " via
                // Remove(4, 1).
                listBoxSelectedItems = listBoxSelectedItems.Remove(listBoxSelectedItems.Length - 2, 1);
            }
            LabelText = listBoxSelectedItems;

            if (string.IsNullOrEmpty(PathToCheck))
            {
                return;
            }

            // Indices gathered from ListSource are applied to ItemsSource, relying on both having
            // the same order and count.
            var collection = ItemsSource.Cast<object>();
            if (!collection.Any())
            {
                return;
            }
            PropertyInfo prop = collection.First().GetType().GetProperty(PathToCheck, BindingFlags.Public | BindingFlags.Instance);
            // Write-back needs a public, writable bool instance property; otherwise the label is
            // still updated but source items are left unchanged.
            if (null != prop && prop.CanWrite && prop.PropertyType == typeof(bool))
            {
                foreach (int i in addedItems)
                {
                    prop.SetValue(collection.ElementAt(i), true, null);
                }

                foreach (int i in removedItems)
                {
                    prop.SetValue(collection.ElementAt(i), false, null);
                }
            }
        }

        /// <summary>
        /// Closes the drop-down by clearing IsDropDownOpen.
        /// </summary>
        private void PART_closePopupButton_Click(object sender, RoutedEventArgs e)
        {
            IsDropDownOpen = false;
        }
    }
}
