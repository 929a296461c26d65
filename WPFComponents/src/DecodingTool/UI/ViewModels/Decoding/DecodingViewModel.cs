/*
 * Acts as the root view model of the decoding screen: it owns the save and load helpers and builds
 * a fresh set of panes each time a database is loaded. The constructor skips all setup in design
 * mode, leaving the helpers null and the event unsubscribed. When the database-loaded event
 * arrives, it is handled on the UI thread and replaces the file name and all five pane properties.
 * Each setter raises change notification, so bound views switch to the new panes. The Load and
 * Save commands forward to the helpers.
 */
using System.IO;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.DecodingTool.Logic.Decoding.Models;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.Events;
using WPFComponents.DecodingTool.UI.ViewModels.Common;
using WPFComponents.DecodingTool.UI.ViewModels.Persistency;


namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
    public class DecodingViewModel : CommandsViewModel
    {
        private readonly IDecodingModel _model;
        /// <summary>
        /// Holds the last loaded database, which is shared by every pane created in
        /// LoadedEventHandler.
        /// </summary>
        private IDatabaseDataSource _db;        
        private string _decodingFileName;
        private DataTreeViewModel _dataTreeViewModel;
        private DataTableViewModel _dataTableViewModel;
        private FunctionCatalogViewModel _functionCatalogViewModel;
        private ModelingViewModel _nodelingViewModel;
        private FunctionEditorViewModel _functionEditorViewModel;
        
        public DecodingViewModel(IDecodingModel model)
        {
            if (IsInDesignMode) return;

            _model = model;
            // Both helpers receive the same model. The cast throws InvalidCastException if the
            // model does not also implement IDecodingPackageModel.
            SaveDecodingViewModel = new SaveDecodingViewModel((IDecodingPackageModel) model);
            LoadDecodingViewModel = new LoadDecodingViewModel((IDecodingPackageModel) model);
            // The handler runs on the UI thread because it replaces properties that the view binds
            // to.
            PubSub.GetEvent<LoadedEvent<IDatabaseDataSource>>().Subscribe(LoadedEventHandler,Microsoft.Practices.Prism.Events.ThreadOption.UIThread);

        }

        public string DecodingFileName
        {
            get { return _decodingFileName; }
            set
            {
                // No notification is raised when the name is unchanged; for example, reloading
                // run.db while run.db is shown raises nothing.
                if (value == _decodingFileName) return;
                _decodingFileName = value;
                RaisePropertyChanged(() => DecodingFileName);
            }
        }

        public DataTreeViewModel DataTreeViewModel
        {
            get { return _dataTreeViewModel; }
            private set
            {
                // Static Equals makes this guard null-safe. Since each load creates new panes, the
                // guard only skips reassigning the instance already held.
                if (Equals(value, _dataTreeViewModel)) return;
                _dataTreeViewModel = value;
                RaisePropertyChanged(() => DataTreeViewModel);
            }
        }

        public DataTableViewModel DataTableViewModel
        {
            get { return _dataTableViewModel; }
            private set
            {
                if (Equals(value, _dataTableViewModel)) return;
                _dataTableViewModel = value;
                RaisePropertyChanged(() => DataTableViewModel);
            }
        }

        public FunctionCatalogViewModel FunctionCatalogViewModel
        {
            get { return _functionCatalogViewModel; }
            private set
            {
                if (Equals(value, _functionCatalogViewModel)) return;
                _functionCatalogViewModel = value;
                RaisePropertyChanged(() => FunctionCatalogViewModel);
            }
        }

        public FunctionEditorViewModel FunctionEditorViewModel
        {
            get { return _functionEditorViewModel; }
            private set
            {
                if (Equals(value, _functionEditorViewModel)) return;
                _functionEditorViewModel = value;
                RaisePropertyChanged(() => FunctionEditorViewModel);
            }
        }

        public ModelingViewModel ModelingViewModel
        {
            get { return _nodelingViewModel; }
            private set
            {
                if (Equals(value, _nodelingViewModel)) return;
                _nodelingViewModel = value;
                RaisePropertyChanged(() => ModelingViewModel);
            }
        }

        public SaveDecodingViewModel SaveDecodingViewModel { get; private set; }

        public LoadDecodingViewModel LoadDecodingViewModel { get; private set; }

        public ICommand LoadCommand
        {
            // This command does not rebuild the panes itself; only LoadedEventHandler does, when a
            // database-loaded event arrives.
            get { return RegisterCommand(() => LoadCommand, () => LoadDecodingViewModel.Load()); }
        }

        public ICommand SaveCommand
        {
            get
            {
                return RegisterCommand(() => SaveCommand,
                                       Save,
                                       () => CanSave);
            }
        }

        public ICommand EditCommand
        {
            get
            {
                return RegisterCommand(() => EditCommand,
                                       Edit,
                                       () => CanEdit);
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return RegisterCommand(() => DeleteCommand,
                                       Delete,
                                       () => CanDelete);
            }
        }

        /// <summary>
        /// Each load discards the previous panes and gives all five new ones the same database.
        /// payload.Item must be non-null, because its FilePath is read without a check.
        /// </summary>
        private void LoadedEventHandler(LoadedEvent<IDatabaseDataSource>.Payload payload)
        {
            _db = payload.Item;
            DecodingFileName = Path.GetFileName(_db.FilePath);
            DataTreeViewModel = new DataTreeViewModel(_db);
            DataTableViewModel = new DataTableViewModel(_db);
            FunctionCatalogViewModel = new FunctionCatalogViewModel(_db);
            FunctionEditorViewModel = new FunctionEditorViewModel(_db);
            ModelingViewModel = new ModelingViewModel(_db);
        }

        // Save command
        private bool CanSave { get { return true; } }

        /// <summary>
        /// CanSave returns true unconditionally, so this command stays enabled even before any
        /// database is loaded.
        /// </summary>
        private void Save()
        {
            SaveDecodingViewModel.Save();
        }

        // Edit command
        private bool CanEdit { get { return true; } }

        private void Edit()
        {
        }

        // Delete command
        private bool CanDelete { get { return true; } }

        private void Delete()
        {
        }
    }
}
