/*
 * Lists every decoding function the catalog service offers and lets the user append the chosen one
 * to the selected column. Two pieces of state gate the add command: the selected function, set by
 * the view, and the selected column, taken from column-selection events. Each change to either one
 * re-evaluates the command. The command is registered against the shared
 * DecodingCommands.AddFunctionCommand and unregistered when the next database loads. The small
 * editor item classes at the end are plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.UI.Commands;
using WPFComponents.DecodingTool.UI.Events;
using WPFComponents.DecodingTool.UI.ViewModels.Common;
using Microsoft.Practices.Prism.ViewModel;
using WPFComponents.DecodingTool.Logic.Decoding;
using WPFComponents.DecodingTool.Logic.Decoding.Expressions;

namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
    public class FunctionCatalogViewModel : CommandsViewModel
    {
        private readonly IDecodingFunctionCatalog _catalog;
        private readonly IDatabaseDataSource _database;
        private readonly ObservableCollection<FunctionCatalogItemViewModel> _functions;
        private IColumnDataSource _selectedColumn;
        private FunctionCatalogItemViewModel _selectedFunction;

        /// <summary>
        /// Parameterless constructor for the designer; it leaves the catalog, the function list and
        /// the command unset.
        /// </summary>
        public FunctionCatalogViewModel()
        {
            VerifyDesignTime();
        }

        public FunctionCatalogViewModel(IDatabaseDataSource database)
        {
            _database = database;

            // Create the catalog of all available functions
            _catalog = ServiceManager.Get<IDecodingFunctionCatalog>();
            // The lazy Select below is enumerated once by the ObservableCollection constructor, so
            // each descriptor gets exactly one item view model.
            var descriptors = _catalog.GetDecodingFunctionDescriptors();
            var items = descriptors.Select(x => new FunctionCatalogItemViewModel(x));

            _functions = new ObservableCollection<FunctionCatalogItemViewModel>(items);

            RegisterCommand("AddFunctionCommand",
                            DecodingCommands.AddFunctionCommand,
                            () =>
                                {
                                    // This runs only when can-execute held, so both selections are
                                    // non-null here. The descriptor builds a new expression on
                                    // each execution, and the cast requires that expression to be
                                    // a DecodingFunction.
                                    var descriptor = _selectedFunction.Descriptor;
                                    _selectedColumn.AppendDecodingFunction((DecodingFunction)descriptor.CreateExpression());
                                },
                            () => _selectedFunction != null && _selectedColumn != null);

            // No thread option is given, so the handler runs on the publisher's thread. It only
            // stores the column and re-evaluates the command.
            PubSub.GetEvent<SelectedEvent<IColumnDataSource>>().Subscribe(ColumnSelectedEvent);
            // The next loaded database gets new panes (DecodingViewModel), so this one's command
            // leaves the shared one.
            PubSub.GetEvent<LoadedEvent<IDatabaseDataSource>>().Subscribe(p => UnregisterCommands(), Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
        }

        private void ColumnSelectedEvent(SelectedEvent<IColumnDataSource>.Payload payload)
        {
            _selectedColumn = payload.Item;
            InvalidateCommand("AddFunctionCommand");
        }

        public IEnumerable<FunctionCatalogItemViewModel> Functions { get { return _functions; } }

        public FunctionCatalogItemViewModel SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                if (Equals(value, _selectedFunction)) return;
                _selectedFunction = value;
                RaisePropertyChanged(() => SelectedFunction);
                // Selecting or clearing a function re-evaluates can-execute; for example, clearing
                // the function disables the add command even when a column is selected.
                InvalidateCommand("AddFunctionCommand");
            }
        }
    }

    /// <summary>
    /// Common base for the rows of the function editor. The subclasses below use plain
    /// auto-properties that raise no change notification, so their values should be set before a
    /// view binds to them.
    /// </summary>
    public abstract class FunctionEditorItemViewModel
    {
        protected FunctionEditorItemViewModel()
        {
        }
    }

    public class DecodingFunctionEditorItemViewModel : FunctionEditorItemViewModel
    {
        public string FunctionName { get; set; }

        public string DecodedValue { get; set; }
    }

    public class ColumnFunctionEditorItemViewModel : FunctionEditorItemViewModel
    {
        public string ColumnName { get; set; }

        public string RawValue { get; set; }
    }

    public class PickerFunctionEditorItemViewModel : FunctionEditorItemViewModel
    {
    }
}
