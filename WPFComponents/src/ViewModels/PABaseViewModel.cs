/*
 * Base view models for list screens. PABaseViewModel holds filter text, a selected item and report
 * commands, and offers virtual hooks plus a Dispose that runs only once. ItemsProviderViewModel
 * keeps the selection in an items provider that a derived class supplies, and shows the items
 * through a paged VirtualView. Initialize must run before most members are used, because it
 * creates the commands, ItemsProvider and VirtualDataView.
 */
#region

using System;
using System.Windows.Input;
using WPFComponents.DataVirtualization;
using WPFComponents.Utils.MVVM;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

#endregion

namespace WPFComponents.ViewModels
{
    public class PABaseViewModel : BaseViewModel, IDisposable
    {
        private string _filter;
        private object _selectedItem;

        public PABaseViewModel()
        {
        }

        /// <summary>
        /// Assigning the same text does nothing. A new value raises PropertyChanged and then
        /// RefreshFilter.
        /// </summary>
        public string Filter
        {
            get => _filter;
            set
            {
                if (_filter != value)
                {
                    _filter = value;
                    OnPropertyChanged(nameof(Filter));
                    RefreshFilter();
                }
            }
        }

        /// <summary>
        /// The comparison is by reference for objects. OnSelectedItemChanged runs before
        /// PropertyChanged and receives both the old and the new item.
        /// </summary>
        public virtual object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    var oldItem = _selectedItem;
                    _selectedItem = value;
                    OnSelectedItemChanged(oldItem, value);
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public ICommand SelectAllForReportCommand { get; set; }

        public ICommand ExcludeAllFromReportCommand { get; set; }

        /// <summary>
        /// Overrides must call base, or the commands stay null.
        /// </summary>
        public virtual void Initialize(object param)
        {
            InitializeCommands();
        }

        protected virtual void InitializeCommands()
        {
            SelectAllForReportCommand = new ActionCommand(SelectAllForReport);
            ExcludeAllFromReportCommand = new ActionCommand(ExcludeAllFromReport);
        }

        protected virtual void ExcludeAllFromReport()
        {
        }

        protected virtual void SelectAllForReport()
        {
        }

        protected virtual int GetExcludedCount()
        {
            return 0;
        }

        protected virtual void OnSelcetionChanged()
        {
        }

        protected virtual void OnSelectedItemChanged(object oldValue, object newValue)
        {
        }

        public virtual void RefreshFilter()
        {
        }

        #region IDisposable Members

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// IsDisposed is set only after Dispose(true) returns. If a derived Dispose throws, the
        /// flag stays false, and a later call runs it again.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            Dispose(true);
            IsDisposed = true;
            GC.SuppressFinalize(this);
        }

        protected bool IsInitialized { get; set; }

        protected virtual void Dispose(bool disposing)
        {
        }
        #endregion
    }

    /// <summary>
    /// Each construction first calls VerifyLicense on the license service.
    /// </summary>
    public abstract class ItemsProviderViewModel : PABaseViewModel
    {
        protected abstract ISelectableItemsProvider GetItemsProvider();
        protected ItemsProviderViewModel()
        {
            ServiceManager.Get<ILicenseService>().VerifyLicense();
        }


        public VirtualView VirtualDataView { get; protected set; }

        /// <summary>
        /// Valid only after Initialize has set ItemsProvider.
        /// </summary>
        public System.Collections.Generic.IList<object> SelectedItems => ItemsProvider.SelectedItems;

        /// <summary>
        /// Backed by the view's current item instead of the base field. Before Initialize, the
        /// getter returns null and the setter is ignored. PropertyChanged comes from
        /// VirtualDataView_CurrentItemChanged, not from this setter.
        /// </summary>
        public override object SelectedItem
        {
            get => VirtualDataView?.CurrentItem;
            set
            {
                if (VirtualDataView != null && VirtualDataView.CurrentItem != value)
                {
                    var oldItem = VirtualDataView.CurrentItem;
                    VirtualDataView.CurrentItem = value;
                    OnSelectedItemChanged(oldItem, value);
                }
            }
        }

        protected ISelectableItemsProvider ItemsProvider { get; private set; }

        public ICommand ControlSelectionChangedCommand { get; protected set; }

        protected override void InitializeCommands()
        {
            base.InitializeCommands();
            ControlSelectionChangedCommand = new ActionCommand<Controls.SelectionChangedArgs>(ControlSelectionChangedCommand_Executed);
        }

        /// <summary>
        /// Gets page size for this model. may be changed in derived classes.
        /// </summary>
        /// <returns>page size</returns>
        protected virtual int GetPageSize()
        {
            // With the default of 500, the VirtualView pages items in blocks of 500.
            return 500;
        }

        /// <summary>
        /// The order matters: the base call creates the commands, then the derived provider is
        /// fetched, and its callbacks are set before the VirtualView is built over it.
        /// </summary>
        public override void Initialize(object param)
        {
            base.Initialize(param);
            ItemsProvider = GetItemsProvider();
            ItemsProvider.SelectItemFunc = OnSelectItem;
            ItemsProvider.AddItemCallback = GetAddCallBackFunc();
            VirtualDataView = new VirtualView(ItemsProvider, GetPageSize());
            VirtualDataView.CurrentItemChanged += VirtualDataView_CurrentItemChanged;
        }

        private void VirtualDataView_CurrentItemChanged(object obj)
        {
            OnPropertyChanged(nameof(SelectedItem));
        }

        /// <summary>
        /// Needs Initialize to have run, so setting Filter earlier fails on a null VirtualDataView.
        /// </summary>
        public override void RefreshFilter()
        {
            base.RefreshFilter();
            VirtualDataView.RefreshFilter();
        }

        /// <summary>
        /// Checked in order: select-all, then a Shift range, then Ctrl with the left mouse button
        /// held, and otherwise a plain selection. A plain click adding one item clears the
        /// selection and selects that item. A Ctrl-click adding none while two items are selected
        /// toggles SelectedItems[1], the last one. Ctrl without the mouse button held takes the
        /// plain path.
        /// </summary>
        protected virtual void ControlSelectionChangedCommand_Executed(Controls.SelectionChangedArgs args)
        {
            var selectionChangedEventargs = args.Args;
            if (args.SellectAll)
            {
                ItemsProvider.SelectAll();
                return;
            }

            if (args.ShiftIsPressed)
            {
                ItemsProvider.SelectRange(args.StartIndex, args.EndIndex, true);
                return;
            }

            if (args.CtrlIsPressed && System.Windows.Input.Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                if (selectionChangedEventargs.AddedItems.Count == 1)
                {
                    ItemsProvider.ToggleSelection(selectionChangedEventargs.AddedItems[0]);
                    return;
                }

                if (SelectedItems.Count > 0)
                {
                    ItemsProvider.ToggleSelection(SelectedItems[SelectedItems.Count - 1]);
                    return;
                }
            }
            else
            {
                ItemsProvider.ClearSelection();
                if (selectionChangedEventargs.AddedItems.Count == 1)
                {
                    ItemsProvider.SelectItem(selectionChangedEventargs.AddedItems[0], true);
                }
            }
        }

        protected virtual void OnSelectItem(object item, bool select)
        {
        }

        /// <summary>
        /// The default null leaves the provider without an add callback.
        /// </summary>
        protected virtual System.Func<object, object> GetAddCallBackFunc()
        {
            return null;
        }
    }
}
