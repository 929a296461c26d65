/*
 * Builds the state behind a timeline view from a table of timeline items. Initialize copies the
 * items into Data, works out the date range, gives each item a color and adds one filter menu
 * entry per distinct item data type. The filter entries, the Show All and Hide All commands and
 * the per-entry toggle command all change a shared set of hidden type names. FilterItemHandler
 * reads that set, and each change reassigns the handler to raise a change notification. Choosing
 * events opens them in a new document for the same project, so Initialize must run before any
 * command does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils.MVVM;
using WPFComponents.Views;
using System.Collections.ObjectModel;
using WPFComponents.WPFGrid;
using Common.TimelineLibrary.Controls;
using Data.Models;
using Presentation.DataBinding.Models;
using Presentation.ProjectTree;
using Presentation.Services.Document;
using Presentation.Core;
using WPFComponents.ViewModels;
using Logic.DataContent;
using Infrastructure.Interfaces.Data;

namespace Presentation.ModelViewers
{
    public class TimeLineViewViewModel : BaseViewModel, IDisposable
    {
        private DateTimeOffset _minDate;
        private DateTimeOffset _maxDate;
        private DateTimeOffset _currentDate;
        /// <summary>
        /// Localized type names whose events are hidden; FilterItem matches these against
        /// ModelVM.LocalizedTypeName.
        /// </summary>
        private readonly HashSet<string> _filteredTypes = new HashSet<string>();
        /// <summary>
        /// Kept from Initialize so the event command can reuse its ProjectGuid.
        /// </summary>
        private ITableData _tableData;

        public TimeLineViewViewModel()
        {
            EventInteractionCommand = new ActionCommand<GenericTimelineEventArgs>(EventInteractionCommandExecute);
            ContextMenuItemCommand = new ActionCommand<MenuModelTypeFilter>(ContextMenuItemCommandExecute);
            ShowAllCommand = new ActionCommand(ShowAllCommandExecute);
            HideAllCommand = new ActionCommand(HideAllCommandExecute);

            ModelTypes = new ObservableCollection<MenuModelTypeFilter>();

            // Set here so the view has a filter predicate before any filter change notification is
            // raised.
            FilterItemHandler = FilterItem;
        }

        public DateTimeOffset MinDate
        {
            get
            {
                return _minDate;
            }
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
            get
            {
                return _maxDate;
            }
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
            get
            {
                return _currentDate;
            }
            set
            {
                if (_currentDate != value)
                {
                    _currentDate = value;
                    OnPropertyChanged("CurrentDate");
                }
            }
        }

        /// <summary>
        /// Receives the timeline's event interaction arguments; see EventInteractionCommandExecute.
        /// </summary>
        public ICommand EventInteractionCommand { get; set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// First throws if table.Data is empty, and the casts throw if any item is not a
        /// TimeLineModelVM.
        /// </summary>
        public void Initialize(ITableData table)
        {
            _tableData = table;
            // Keyed by the runtime type of item.Data, so each data type adds only one menu entry,
            // however many events it has.
            HashSet<Type> typesCounter = new HashSet<Type>();
            Data = new ObservableCollection<TimeLineModelVM>();
            TimeLineModelVM firstItem = table.Data.Cast<TimeLineModelVM>().First();
            DateTimeOffset tmpMinDate = firstItem.TimeStamp;
            DateTimeOffset tmpMaxDate = firstItem.TimeStamp;
            // Scans once for the earliest and latest timestamps, seeded from the first item so the
            // range is right with a single item.
            foreach (TimeLineModelVM item in table.Data)
            {
                if (tmpMinDate > item.TimeStamp)
                    tmpMinDate = item.TimeStamp;
                if (tmpMaxDate < item.TimeStamp)
                    tmpMaxDate = item.TimeStamp;
                Data.Add(item);
                item.EventColor = GetColor(item.DataTypeName);
                Type type = item.Data.GetType();
                if (!typesCounter.Contains(type))
                {
                    typesCounter.Add(type);
                    // Entries for "Location" data start inactive, so FilterChanged hides those
                    // events at first.
                    bool isActive = type.Name != "Location";
                    ModelTypes.Add(new MenuModelTypeFilter { Description = item.LocalizedTypeName, IsActive = isActive, MenuCommand = ContextMenuItemCommand });
                }
            }
            MaxDate = tmpMaxDate;
            MinDate = tmpMinDate;
            // Builds the hidden set from the entries' starting IsActive flags, and then the view
            // starts at the earliest event.
            FilterChanged();
            CurrentDate = MinDate;
        }

        public ObservableCollection<TimeLineModelVM> Data { get; private set; }

        /// <summary>
        /// Rebuilds the hidden set from scratch, adding the Description of every inactive menu
        /// entry.
        /// </summary>
        private void FilterChanged()
        {
            _filteredTypes.Clear();

            ModelTypes.ForEach(mt =>
            {
                if (!mt.IsActive)
                {
                    _filteredTypes.Add(mt.Description);
                }
            });
        }


        public ICommand ContextMenuItemCommand { get; set; }
        public ICommand ShowAllCommand { get; set; }
        public ICommand HideAllCommand { get; set; }

        private void ShowAllCommandExecute()
        {
            ModelTypes.ForEach(mt => mt.IsActive = true);
            _filteredTypes.Clear();
            RefreshFilterHandler();
        }

        /// <summary>
        /// The setter has no equality check, so assigning the same method still raises
        /// PropertyChanged and the bound view filters its items again.
        /// </summary>
        private void RefreshFilterHandler()
        {
            FilterItemHandler = FilterItem;
        }

        private void HideAllCommandExecute()
        {
            ModelTypes.ForEach(mt => mt.IsActive = false);
            FilterChanged();
            RefreshFilterHandler();
        }

        /// <summary>
        /// Toggles this entry's Description in the hidden set: hidden types become visible and
        /// visible ones become hidden. The entry's IsActive flag is not changed here.
        /// </summary>
        private void ContextMenuItemCommandExecute(MenuModelTypeFilter menuModelFilter)
        {
            if (menuModelFilter == null)
                return;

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

        private Predicate<object> _filterItemHandler;

        public Predicate<object> FilterItemHandler
        {
            get
            {
                return _filterItemHandler;
            }
            set
            {
                _filterItemHandler = value;
                OnPropertyChanged("FilterItemHandler");
            }
        }

        /// <summary>
        /// An empty hidden set lets every item through, including items that are not ModelVM.
        /// Otherwise a non-ModelVM item is rejected, and a model passes only if its localized type
        /// name is not hidden.
        /// </summary>
        private bool FilterItem(object item)
        {
            if (_filteredTypes.Count == 0)
            {
                return true;
            }
            ModelVM model = item as ModelVM;
            if (model == null)
            {
                return false;
            }

            return !_filteredTypes.Contains(model.LocalizedTypeName);
        }

        /// <summary>
        /// Known types get fixed ARGB hex strings; any other type gets the named color "Gray".
        /// </summary>
        private static string GetColor(string eventType)
        {
            switch (eventType)
            {
                case "SMS Messages":
                    return "#FFC27E7E";
                case "Calendar":
                    return "#FFB8C27E";
                case "Email":
                    return "#FFC2B07E";
                case "MMS Messages":
                    return "#FF9CC27E";
                case "Call Log":
                    return "#FF7EC28F";
                default:
                    return System.Drawing.Color.Gray.Name;
            }
        }

        public ObservableCollection<MenuModelTypeFilter> ModelTypes { get; set; }

        /// <summary>
        /// Expects the parameter to be a list of the chosen models. It does nothing if the list is
        /// null, empty, or its first element is not a ModelVM. Cast throws if a later element is
        /// not a ModelVM.
        /// </summary>
        private void EventInteractionCommandExecute(GenericTimelineEventArgs args)
        {
            if (args.Parameter != null)
            {
                IList<object> listOfItems = args.Parameter as IList<object>;
                if (listOfItems == null)
                    return;
                if (!listOfItems.Any())
                    return;
                ModelVM model = listOfItems.First() as ModelVM;
                if (model == null)
                    return;
                // The selected models' underlying data is bound into a new table under the
                // original project's GUID.
                ITableData tableData =
                    ModelBinder.BindTimelineTable(listOfItems.Cast<ModelVM>().Select(vm => vm.Data).ToList(),
                                                  _tableData.ProjectGuid);
                // The table and timeline contents both lazily return the same tableData instance.
                // The title is formatted from the number of selected items.
                IDocument document = new TimeLineDocument(model.Id,
                                                               ProjectTimeLine.FormatTitle(listOfItems.Count),
                                                               new LazyLoadDataContent<ITableData>("WPFTable", () => tableData),
                                                               new LazyLoadDataContent<ITableData>("TimeLine", () => tableData));
                DocumentService.Open(document, _tableData.ProjectGuid);
            }
        }

        public void Dispose()
        {
            // Runs before IsDisposed is set, so its guard lets the first call through and turns
            // repeated Dispose calls into no-ops.
            Disposing(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected virtual void Disposing(bool dispose)
        {
            if (!IsDisposed)
            {
                if (dispose)
                {
                    // Dispose managed resources.
                    Data = null;
                }
            }
        }
    }
}
