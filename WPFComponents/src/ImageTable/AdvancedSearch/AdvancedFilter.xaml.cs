/*
 * Runs an advanced search panel whose search fields move between two collections:
 * SearchFieldsToAdd holds the fields still available and AdditionalSearchFields holds those on
 * show. The add and remove commands move one field from one list to the other, inserting it before
 * the first item with a larger Index. That keeps Index order as long as the target list is already
 * sorted. The clear commands call Clear on fields, waiting one second via a DispatcherTimer when a
 * TextSearchField is involved. The control is its own DataContext, and setting IsActive to false
 * clears every shown field.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    /// <summary>
    /// Interaction logic for AdvancedFilter.xaml
    /// </summary>
    public partial class AdvancedFilter : INotifyPropertyChanged
    {

        #region Binding Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Commands
        public bool CanAddSearchFields
        {
            // False when the collection is null or empty. Changes to the collection do not raise
            // this property, so the add and remove commands raise it by hand.
            get { return SearchFieldsToAdd != null && SearchFieldsToAdd.Any(); }
        }


        public ICommand RemoveSearchFieldCommand { get; protected set; }

        public ICommand ClearSearchFieldCommand { get; protected set; }
        public ICommand ExpandAdvancedSearchCommand { get; protected set; }

        public ICommand AddSearchFieldCommand { get; protected set; }
        public ICommand ClearAllSearchFieldsCommand { get; protected set; }
        #endregion

        #region data
        private bool _isAdvancedSearchExpanded;

        /// <summary>
        /// Starts true in the constructor and is flipped only by ExpandAdvancedSearchCommand; the
        /// private setter raises PropertyChanged so bindings follow the toggle.
        /// </summary>
        public bool IsAdvancedSearchExpanded
        {
            get
            {
                return _isAdvancedSearchExpanded;
            }
            private set
            {
                _isAdvancedSearchExpanded = value;
                OnPropertyChanged("IsAdvancedSearchExpanded");
            }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public static readonly DependencyProperty IsActiveProperty =
           DependencyProperty.Register("IsActive",
                typeof(bool), typeof(AdvancedFilter),
                new UIPropertyMetadata(IsActivePropertyChanged));

        /// <summary>
        /// Acts only when IsActive becomes false, clearing the shown fields; setting it to true
        /// does nothing here.
        /// </summary>
        static void IsActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
            {
                AdvancedFilter thisobj = (AdvancedFilter)d;
                thisobj.ExecuteClearAllSearchFieldsCommand();
            }
        }

        public ObservableCollection<SearchField> AdditionalSearchFields
        {
            get { return (ObservableCollection<SearchField>)GetValue(AdditionalSearchFieldsProperty); }
            set { SetValue(AdditionalSearchFieldsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for AdditionalSearchFields.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty AdditionalSearchFieldsProperty =
            DependencyProperty.Register("AdditionalSearchFields", typeof(ObservableCollection<SearchField>), typeof(AdvancedFilter), new UIPropertyMetadata(AdditionalSearchFieldsPropertyChanged));

        static void AdditionalSearchFieldsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdvancedFilter thisobj = (AdvancedFilter)d;
            // An empty property name tells listeners that every property may have changed, so
            // CanAddSearchFields and the other bindings are re-read after the collection is
            // replaced.
            thisobj.OnPropertyChanged(string.Empty);
        }

        public ObservableCollection<SearchField> SearchFieldsToAdd
        {
            get { return (ObservableCollection<SearchField>)GetValue(SearchFieldsToAddProperty); }
            set { SetValue(SearchFieldsToAddProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SearchFieldsToAddProperty.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SearchFieldsToAddProperty =
            DependencyProperty.Register("SearchFieldsToAdd", typeof(ObservableCollection<SearchField>), typeof(AdvancedFilter), new UIPropertyMetadata(SearchFieldsToAddPropertyChanged));

        private static void SearchFieldsToAddPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AdvancedFilter thisobj = (AdvancedFilter)d;
            thisobj.OnPropertyChanged(string.Empty);
        }
        #endregion
        #region Constructor
        public AdvancedFilter()
        {
            // The control binds to itself, so the XAML loaded by InitializeComponent resolves its
            // commands and properties against this instance.
            DataContext = this;

            IsAdvancedSearchExpanded = true;



            AddSearchFieldCommand = new ActionCommand<SearchField>(ExecuteAddSearchFieldCommand, CanExecuteAddSearchFieldCommand);
            ClearAllSearchFieldsCommand = new ActionCommand(ExecuteClearAllSearchFieldsCommand, CanExecuteClearAllSearchFieldsCommand);

            RemoveSearchFieldCommand = new ActionCommand<SearchField>(ExecuteRemoveSearchFieldCommand);
            ClearSearchFieldCommand = new ActionCommand<SearchField>(ExecuteClearSearchFieldCommand, CanExecuteClearSearchFieldCommand);

            ExpandAdvancedSearchCommand = new ActionCommand(ExecuteExpandAdvancedSearchCommand);
            InitializeComponent();
        }

        #endregion

        #region Behavior Methods


        /// <summary>
        /// The field argument is ignored; the command is enabled whenever at least one field is
        /// still available.
        /// </summary>
        private bool CanExecuteAddSearchFieldCommand(SearchField field)
        {
            if (SearchFieldsToAdd == null)
                return false;

            return SearchFieldsToAdd.Any();
        }

        /// <summary>
        /// The insert position is the count of leading shown fields whose Index is not greater than
        /// the new one. Example: shown Indexes 1, 3, 5 and a field with Index 4 gives a count of 2,
        /// so it lands between 3 and 5. A field with an equal Index goes after the existing ones.
        /// </summary>
        private void ExecuteAddSearchFieldCommand(SearchField field)
        {
            SearchFieldsToAdd.Remove(field);

            int index = 0;
            foreach (var item in AdditionalSearchFields)
            {
                if (item.Index > field.Index)
                    break;
                index++;
            }

            AdditionalSearchFields.Insert(index, field);
            // SearchFieldsToAdd shrank, so the add button's enabled state may have changed.
            OnPropertyChanged("CanAddSearchFields");
        }

        private void ExecuteClearAllSearchFieldsCommand()
        {


            // If any shown field is a TextSearchField, all fields, not only the text ones, are
            // cleared together after one second. The Tick handler stops its own timer so Clear
            // runs once. It enumerates AdditionalSearchFields at tick time, so fields added during
            // the wait are cleared too.
            if (AdditionalSearchFields.Any(f => f is TextSearchField))
            {
                DispatcherTimer dispatcherTimer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromSeconds(1)
                };
                dispatcherTimer.Tick +=
                    (sender1, e1) =>
                    {
                        dispatcherTimer.Stop();
                        foreach (SearchField field in AdditionalSearchFields)
                            field.Clear();
                    };
                dispatcherTimer.Start();
            }
            else
            {
                foreach (SearchField field in AdditionalSearchFields)
                    field.Clear();
            }
        }

        /// <summary>
        /// Disabled when the collection is null or when no shown field HasValue.
        /// </summary>
        private bool CanExecuteClearAllSearchFieldsCommand()
        {
            if (AdditionalSearchFields == null)
                return false;

            return AdditionalSearchFields.Any(f => f.HasValue);
        }

        private void ExecuteClearSearchFieldCommand(SearchField field)
        {
            // A single text field is cleared with the same one-second delay; other field types are
            // cleared at once.
            if (field is TextSearchField)
            {
                DispatcherTimer dispatcherTimer = new DispatcherTimer()
                {
                    Interval = TimeSpan.FromSeconds(1)
                };
                dispatcherTimer.Tick +=
                    (sender1, e1) =>
                    {
                        dispatcherTimer.Stop();
                        field.Clear();
                    };
                dispatcherTimer.Start();
            }
            else

            {
                field.Clear();
            }
        }

        /// <summary>
        /// Depends only on the field passed as the command parameter, so it needs no instance
        /// state.
        /// </summary>
        private static bool CanExecuteClearSearchFieldCommand(SearchField field)
        {
            return field.HasValue;
        }

        /// <summary>
        /// Mirror of the add command: it returns the field to the available list at the position
        /// found by the same Index scan. It then raises CanAddSearchFields because that list grew.
        /// </summary>
        private void ExecuteRemoveSearchFieldCommand(SearchField field)
        {
            AdditionalSearchFields.Remove(field);

            int index = 0;
            foreach (var item in SearchFieldsToAdd)
            {
                if (item.Index > field.Index)
                    break;
                index++;
            }

            SearchFieldsToAdd.Insert(index, field);
            OnPropertyChanged("CanAddSearchFields");
        }

        private void ExecuteExpandAdvancedSearchCommand()
        {
            IsAdvancedSearchExpanded = !IsAdvancedSearchExpanded;
        }

        /// <summary>
        /// Opens the clicked button's own context menu anchored to the button, which assumes the
        /// sender is a Button with a ContextMenu set.
        /// </summary>
        private void AddFieldClick(object sender, RoutedEventArgs e)
        {
            ContextMenu cm = ((Button)sender).ContextMenu;
            cm.PlacementTarget = (Button)sender;
            cm.IsOpen = true;
        }
        #endregion        
    }
}
