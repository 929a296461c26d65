/*
 * Backs a timeline view with a filter on event types. Initialize copies a table's rows into Data,
 * records the earliest and latest timestamps, gives each event a color and adds one filter menu
 * entry per distinct runtime data type. Hidden types are kept as descriptions in a set that
 * FilterItem checks. Each command that changes that set reassigns FilterItemHandler, which raises
 * a property change. Initialize must run before EventInteractionCommand is used, because opening a
 * document reads the stored table's project id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using Common.TimelineLibrary.Controls;
using Logic.DataContent;
using WPFComponents.Core;
using WPFComponents.DataBinding.Models;
using WPFComponents.ModelPresenter;
using WPFComponents.ProjectTree;
using WPFComponents.Services.Document;
using WPFComponents.Views;
using WPFComponents.ViewModels;
using WPFComponents.Utils.MVVM;
using BaseViewModel = WPFComponents.Utils.MVVM.BaseViewModel;
using WPFComponents.WPFGrid;

namespace WPFComponents.ModelViewers
{
    public class TimeLineViewViewModel : BaseViewModel, IDisposable
    {
        private DateTimeOffset _minDate;
        private DateTimeOffset _maxDate;
        private DateTimeOffset _currentDate;
        private ITableData _tableData;
        private Predicate<object> _filterItemHandler;

        /// <summary>
        /// Holds the LocalizedTypeName values of hidden event types; while it is empty, FilterItem
        /// lets every item through.
        /// </summary>
        private readonly HashSet<string> _filteredTypes = new HashSet<string>();

        public TimeLineViewViewModel()
        {
            EventInteractionCommand = new ActionCommand<GenericTimelineEventArgs>(EventInteractionCommandExecute);
            ContextMenuItemCommand = new ActionCommand<MenuModelTypeFilter>(ContextMenuItemCommandExecute);
            ShowAllCommand = new ActionCommand(ShowAllCommandExecute);
            HideAllCommand = new ActionCommand(HideAllCommandExecute);
            ModelTypes = new ObservableCollection<MenuModelTypeFilter>();

            // Set before any data is loaded; the filter set is empty at this point, so everything
            // passes.
            FilterItemHandler = FilterItem;
        }

        public DateTimeOffset MinDate
        {
            get { return _minDate; }
            set
            {
                if (_minDate != value)
                {
                    _minDate = value;
                    OnPropertyChanged("MinDate");
                }
            }
        }

        public DateTimeOffset MaxDate
        {
            get { return _maxDate; }
            set
            {
                if (_maxDate != value)
                {
                    _maxDate = value;
                    OnPropertyChanged("MaxDate");
                }
            }
        }

        public DateTimeOffset CurrentDate
        {
            get { return _currentDate; }
            set
            {
                if (_currentDate != value)
                {
                    _currentDate = value;
                    OnPropertyChanged("CurrentDate");
                }
            }
        }

        public ICommand EventInteractionCommand { get; set; }

        public bool IsDisposed { get; private set;}

        /// <summary>
        /// The table must contain at least one row and every row must be a TimeLineModelVM,
        /// otherwise First or the cast throws. Menu entries are de-duplicated by the runtime type
        /// of item.Data, while filtering later matches on LocalizedTypeName.
        /// </summary>
        public void Initialize(ITableData table)
        {
            _tableData = table;

            var existingTypes = new HashSet<Type>();

            // A fresh collection is created, so calling Initialize again does not add to earlier
            // rows.
            Data = new ObservableCollection<TimeLineModelVM>();

            // Min and max start at the first row's timestamp and are widened by the loop. For
            // example, timestamps 5, 2 and 9 give min 2 and max 9.
            var first = table.Data.Cast<TimeLineModelVM>().First();
            var min = first.TimeStamp;
            var max = first.TimeStamp;

            foreach (TimeLineModelVM item in table.Data)
            {
                if (min > item.TimeStamp)
                {
                    min = item.TimeStamp;
                }

                if (max < item.TimeStamp)
                {
                    max = item.TimeStamp;
                }

                Data.Add(item);

                item.EventColor = GetColor(item.DataTypeName);

                var type = item.Data.GetType();
                if (!existingTypes.Contains(type))
                {
                    existingTypes.Add(type);

                    // Entries whose data type is named "Location" start inactive; FilterChanged
                    // below then puts them in the hidden set.
                    var add = type.Name != "Location";
                    ModelTypes.Add(new MenuModelTypeFilter() { Description = item.LocalizedTypeName, IsActive = add, MenuCommand = ContextMenuItemCommand });
                }
            }

            MaxDate = max;
            MinDate = min;

            FilterChanged();
            // Assigned after MinDate, so the timeline starts at the earliest event.
            CurrentDate = MinDate;
        }

        public ObservableCollection<TimeLineModelVM> Data { get; private set; }

        /// <summary>
        /// Rebuilds the hidden set from scratch with the description of every inactive entry. For
        /// example, A active and B inactive gives {B}. It does not reassign the handler itself.
        /// </summary>
        private void FilterChanged()
        {
            _filteredTypes.Clear();

            ModelTypes.ForEach(mt =>
            {
                if (mt.IsActive)
                {
                    return;
                }
                _filteredTypes.Add(mt.Description);
            });
        }

        public ICommand ContextMenuItemCommand { get; set; }

        public ICommand ShowAllCommand { get; set; }

        public ICommand HideAllCommand { get; set; }

        /// <summary>
        /// Marks every entry active and empties the hidden set, so FilterItem then accepts all
        /// items.
        /// </summary>
        private void ShowAllCommandExecute()
        {
            ModelTypes.ForEach(mt => { mt.IsActive = true; });
            _filteredTypes.Clear();
            RefreshFilterHandler();
        }

        /// <summary>
        /// Reassigns the same method. The setter has no equality check, so it always raises a
        /// FilterItemHandler change notification.
        /// </summary>
        private void RefreshFilterHandler()
        {
            FilterItemHandler = FilterItem;
        }

        /// <summary>
        /// Marks every entry inactive, so FilterChanged puts every description in the hidden set.
        /// </summary>
        private void HideAllCommandExecute()
        {
            ModelTypes.ForEach(mt => { mt.IsActive = false; });
            FilterChanged();
            RefreshFilterHandler();
        }

        /// <summary>
        /// Toggles the entry's description in the hidden set: added if absent, removed if present.
        /// The entry's IsActive flag is not changed here. A null parameter is ignored.
        /// </summary>
        private void ContextMenuItemCommandExecute(MenuModelTypeFilter menuModelFilter)
        {
            if (menuModelFilter == null)
            {
                return;
            }

            if (!_filteredTypes.Contains(menuModelFilter.Description)) 
            {
                _filteredTypes.Add(menuModelFilter.Description);
            }
            else
            {
                _filteredTypes.Remove(menuModelFilter.Description);
            }

            RefreshFilterHandler();
        }

        /// <summary>
        /// The setter has no equality check, so reassigning the same delegate still notifies
        /// listeners.
        /// </summary>
        public Predicate<object> FilterItemHandler
        {
            get { return _filterItemHandler; }
            set 
            {
                _filterItemHandler = value;
                OnPropertyChanged("FilterItemHandler");
            }
        }


        /// <summary>
        /// With hidden types present, any item that is not a ModelVM is rejected. Otherwise an item
        /// passes only when its LocalizedTypeName is not hidden. For example, with {"Email"}
        /// hidden, an Email item returns false.
        /// </summary>
        private bool FilterItem(object item)
        {
            if (_filteredTypes.Count == 0)
            {
                return true;
            }

            var modelVM = item as ModelVM;
            if (modelVM == null)
            {
                return false;
            }

            return !_filteredTypes.Contains(modelVM.LocalizedTypeName);
        }

        /// <summary>
        /// Maps a fixed set of DataTypeName values to ARGB hex color strings; any other name,
        /// including null, returns "Gray".
        /// </summary>
        private static string GetColor(string eventType)
        {
            if (eventType == "SMS Messages")
            {
                return "#FFC27E7E";
            }
            if (eventType == "Calendar")
            {
                return "#FFB8C27E";
            }
            if (eventType == "Email")
            {
                return "#FFC2B07E";
            }
            if (eventType == "MMS Messages")
            {
                return "#FF9CC27E";
            }
            if (eventType == "Call Log")
            {
                return "#FF7EC28F";
            }

            return "Gray";
        }

        public ObservableCollection<MenuModelTypeFilter> ModelTypes { get; set; }

        /// <summary>
        /// Acts only when Parameter is a non-empty IList&lt;object&gt; whose first element is a
        /// ModelVM. Later elements are cast too, so a non-ModelVM among them throws.
        /// </summary>
        private void EventInteractionCommandExecute(GenericTimelineEventArgs args)
        {
            if (args.Parameter != null)
            {
                var itemsList = args.Parameter as IList<object>;
                if (itemsList == null)
                {
                    return;
                }

                if (!itemsList.Any())
                {
                    return;
                }

                var modelPresenter = itemsList.First() as ModelVM;
                if (modelPresenter == null)
                {
                    return;
                }

                // One table is built from the underlying Data of all selected items, in the
                // project of the stored table.
                var table = ModelBinder.BindTimelineTable(itemsList.Cast<ModelVM>().Select(vm => vm.Data).ToList(), _tableData.ProjectGuid);

                // The document takes the first item's Id and a title from the selection count.
                // Both lazy contents return the same table instance.
                var doc = new WrappedDocument(modelPresenter.Id, ProjectTimeLine.FormatTitle(itemsList.Count),
                    new LazyLoadDataContent<ITableData>("WPFTable", () => table),
                    new LazyLoadDataContent<ITableData>("TimeLine", () => table)
                    );

                DocumentService.Open(doc, _tableData.ProjectGuid);
            }
        }

        public void Dispose()
        {
            // Runs before IsDisposed is set, so the guard in Disposing passes on the first call
            // and stops any later ones.
            Disposing(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Disposing(bool dispose)
        {
            if (IsDisposed)
            {
                return;
            }

            if (dispose)
            {
                // Only a managed dispose drops the Data reference; nothing else is released.
                Data = null;
            }
        }

    }

    public static class IEnumerableExtension
    {
        /// <summary>
        /// A null source is a no-op instead of throwing; the action runs once per element in
        /// enumeration order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> lst, Action<T> action)
        {
            if (lst == null)
            {
                return;
            }

            foreach (var item in lst)
            {
                action(item);
            }
        }
    }
}
