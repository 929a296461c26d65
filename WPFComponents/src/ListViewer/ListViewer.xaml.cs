/*
 * Lists a bindable collection with a live text filter and raises ItemSelected when the user
 * confirms the selected item. Setting Items takes the collection's default view and installs
 * FilterItem on it. Changing Filter refreshes that view so the predicate reruns for every item.
 * Confirmation comes from a double-click accepted by WpfHelpers.VerifyEventInside, or from Enter
 * while the list holds keyboard focus. SelectedItem binds two-way by default, so callers see the
 * current choice.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WPFComponents.Utils;

namespace WPFComponents.ListViewer
{
    /// <summary>
    /// Interaction logic for ListViewer.xaml
    /// </summary>
    public partial class ListViewer
    {
        public ListViewer()
        {
            InitializeComponent();

        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void OnItemSelected(object item)
        {
            // Copies the delegate first so a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = ItemSelected;
            if (handler != null) handler(this,new ItemSelectedEventArgs(item));
        }

        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items",
            typeof(IEnumerable),
            typeof(ListViewer),
            new PropertyMetadata(OnItemsValueChanged));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem",
            typeof(object),
            typeof(ListViewer),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public static readonly DependencyProperty ItemsTemplateProperty = DependencyProperty.Register(
            "ItemsTemplate",
            typeof(DataTemplate),
            typeof(ListViewer));

        public static readonly DependencyProperty FilterProperty = DependencyProperty.Register(
            "Filter",
            typeof(string),
            typeof(ListViewer),
            new PropertyMetadata(OnFilterChanged));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title",
            typeof(string),
            typeof(ListViewer));

        public static readonly DependencyProperty RemovingAllowedProperty = DependencyProperty.Register(
            "RemovingAllowed",
            typeof(bool),
            typeof(ListViewer));


        /// <summary>
        /// Null until Items yields a view; OnFilterChanged skips refreshing while it is null.
        /// </summary>
        private ICollectionView _collectionView;

        private static void OnItemsValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var viewer = (ListViewer)dependencyObject;
            viewer.SetupCollectionView();
        }

        private void SetupCollectionView()
        {
            // The default view is shared by every binding to the same collection, so this filter
            // applies wherever that view is shown.
            _collectionView = CollectionViewSource.GetDefaultView(Items);
            if (_collectionView != null)
            {
                // Assigning Filter makes the view evaluate FilterItem for each item right away.
                _collectionView.Filter = FilterItem;
            }

        }

        private bool FilterItem(object item)
        {
            // Null, empty or whitespace-only filter text shows every item.
            if (String.IsNullOrEmpty(Filter) || String.IsNullOrEmpty(Filter.Trim())) return true;

            // Case-insensitive substring match on ToString; the filter text is not trimmed, so
            // "ap" matches "Apple" but "ap " does not.
            return item.ToString().ToLower().Contains(Filter.ToLower());
        }

        public IEnumerable Items
        {
            get
            {
                return (IEnumerable)GetValue(ItemsProperty);
            }
            set
            {
                SetValue(ItemsProperty, value);
            }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public DataTemplate ItemsTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ItemsTemplateProperty);
            }
            set
            {
                SetValue(ItemsTemplateProperty, value);
            }
        }

        private static void OnFilterChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var viewer = (ListViewer)dependencyObject;
            // Refresh reruns FilterItem with the new text; before a view exists the text is simply
            // stored and applies once FilterItem is installed.
            if (viewer._collectionView != null) viewer._collectionView.Refresh();

        }

        public string Filter
        {
            get
            {
                return (string)GetValue(FilterProperty);
            }
            set
            {
                SetValue(FilterProperty, value);
            }
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        public bool RemovingAllowed
        {
            get
            {
                return (bool)GetValue(RemovingAllowedProperty);
            }
            set
            {
                SetValue(RemovingAllowedProperty, value);
            }
        }

        private void ListOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks with no selection are ignored; otherwise the event is raised only when
            // WpfHelpers.VerifyEventInside accepts the list, the event and the selected item.
            if (SelectedItem == null) return;
            if (WpfHelpers.VerifyEventInside(list, e, SelectedItem)) OnItemSelected(SelectedItem);

        }

        private void ListOnKeyUp(object sender, KeyEventArgs e)
        {
            // Enter confirms only with a selection present and keyboard focus inside the list.
            if (SelectedItem == null || e.Key != Key.Enter || !list.IsKeyboardFocusWithin) return;
            OnItemSelected(SelectedItem);
        }
    }




}
