/*
 * Builds the grid state for one table and lets the user preview a column with decoding functions
 * and then apply one. Table and column selections arrive through PubSub subscriptions. Choosing a
 * row or previewing a column publishes its own selection event in turn. The preview command's
 * can-execute predicate fills _previewFunctions, and its execute action reads that field, so
 * execution relies on the predicate having run first. Applying a function replaces the preview
 * column's decoding functions with the chosen one and invalidates that column's cell in each row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using WPFComponents.DecodingTool.UI.Events;
using WPFComponents.DecodingTool.UI.ViewModels.Common;
using CuttingEdge.Conditions;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.DecodingTool.Logic.DataSource;
using WPFComponents.DecodingTool.Logic.Decoding;
using WPFComponents.DecodingTool.UI.Extensions;

namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
    public class DataTableViewModel : CommandsViewModel
    {
        /// <summary>
        /// Binding path for a column's cell value; for a column named Id it gives
        /// "Cells[Id].Value".
        /// </summary>
        private const string HeaderDataPath = "Cells[{0}].Value";
        private readonly IDecodingFunctionCatalog _decodingFunctionCatalog;
        private readonly IDatabaseDataSource _model;
        private readonly ObservableCollection<RowItemViewModel> _rows;
        private ObservableCollection<ColumnItemViewModel> _columns;
        private ITableDataSource _tableData;
        private FunctionsPreviewViewModel _functionsPreviewViewModel;
        private ColumnItemViewModel _previewColumn;
        /// <summary>
        /// Written by the preview command's can-execute predicate and read by its execute action.
        /// </summary>
        private IEnumerable<Logic.Decoding.Expressions.DecodingFunction> _previewFunctions;
        private RowItemViewModel _selectedRowVm;

        public DataTableViewModel(IDatabaseDataSource model)
        {
            Condition.Requires(model, "model").IsNotNull();
            _decodingFunctionCatalog = ServiceManager.Get<IDecodingFunctionCatalog>();
            _model = model;
            _columns = new ObservableCollection<ColumnItemViewModel>();
            _rows = new ObservableCollection<RowItemViewModel>();
            // The handlers also run for selections this instance publishes itself.
            PubSub.GetEvent<SelectedEvent<ITableDataSource>>().Subscribe(TableItemSelectedEvent);
            PubSub.GetEvent<SelectedEvent<IColumnDataSource>>().Subscribe(ColumnSelectedEvent);
        }

        /// <summary>
        /// Gets the columns that belong to this tableDataSource table.
        /// </summary>
        public ObservableCollection<ColumnItemViewModel> Columns
        {
            get { return _columns; }
            private set
            {
                if (Equals(value, _columns))
                    return;
                _columns = value;
                RaisePropertyChanged(() => Columns);
            }
        }

        /// <summary>
        /// Gets the rows that belong to this table
        /// </summary>
        public ObservableCollection<RowItemViewModel> Rows { get { return _rows; } }

        /// <summary>
        /// Gets or sets the selected row.
        /// </summary>
        public RowItemViewModel SelectedRow
        {
            get { return _selectedRowVm; }
            set
            {
                if (Equals(_selectedRowVm, value))
                    return;
                _selectedRowVm = value;
                RaisePropertyChanged(() => SelectedRow);
                // Clearing the selection publishes a null item, so listeners receive the reset
                // too.
                var rowDataSource = _selectedRowVm == null ? null : _selectedRowVm.Model;
                PubSub.GetEvent<SelectedEvent<IRowDataSource>>().Publish(new SelectedEvent<IRowDataSource>.Payload(rowDataSource));
            }
        }

        /// <summary>
        /// Gets or sets the functions for selected preview column.
        /// </summary>
        public FunctionsPreviewViewModel FunctionsPreviewViewModel
        {
            get { return _functionsPreviewViewModel; }
            private set
            {
                if (Equals(value, _functionsPreviewViewModel))
                    return;
                _functionsPreviewViewModel = value;
                RaisePropertyChanged(() => FunctionsPreviewViewModel);
            }
        }

        /// <summary>
        /// Gets the delegate command to preview column with decoding function.
        /// </summary>
        public DelegateCommand<ColumnItemViewModel> PreviewDecodingFunctionCommand
        {
            get
            {
                return RegisterCommand<ColumnItemViewModel>(() => PreviewDecodingFunctionCommand, x =>
                {
                    try
                    {
                        var column = x.Model;
                        // The first row's cell value serves as the sample input for the preview;
                        // on an empty table First throws, and the catch below only traces the
                        // error.
                        var firstRow = Rows.First();
                        var cell = firstRow.Model.Cells[x.Model.Name];
                        FunctionsPreviewViewModel = new FunctionsPreviewViewModel(_previewFunctions, cell.Value);
                        UpdatePreviewColumn(column);
                        // This instance also receives the event, so ColumnSelectedEvent calls
                        // UpdatePreviewColumn again with the same column, which leaves the same
                        // column selected.
                        PubSub.GetEvent<SelectedEvent<IColumnDataSource>>().Publish(new SelectedEvent<IColumnDataSource>.Payload(column));
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(string.Format("Failed to preview column {0} with error {1}.", x != null ? x.DisplayName : null, e.Message));
                    }
                }, x =>
                {
                    // The command is disabled when the catalog has no decoding type for the
                    // column's data type or returns no preview functions for it.
                    if (!_decodingFunctionCatalog.HasDecodingTypeForDataType(x.Model.DataType))
                        return false;
                    var decodingType = _decodingFunctionCatalog.GetDecodingTypeForDataType(x.Model.DataType);
                    _previewFunctions = _decodingFunctionCatalog.GetDecodingFunctionsForPreview(decodingType);
                    Condition.Requires(_previewFunctions).IsNotNull();
                    return _previewFunctions.Any();
                });
            }
        }

        private void UpdatePreviewColumn(IColumnDataSource previewColumn)
        {
            // First throws when no column view model wraps the given column.
            var columnViewModel = Columns.First(c => c.Model == previewColumn);
            // Clearing the previous column's flag keeps at most one column marked as selected.
            if (_previewColumn != null) _previewColumn.IsSelected = false;
            _previewColumn = columnViewModel;
            _previewColumn.IsSelected = true;
        }

        /// <summary>
        /// Gets the delegate command to perform decoding function on preview column
        /// </summary>
        public DelegateCommand<bool?> ApplyDecodingFunctionCommand
        {
            get
            {
                // Runs only when the parameter is true and both a preview column and a selected
                // preview function exist.
                return RegisterCommand(() => ApplyDecodingFunctionCommand, (bool? result) =>
                {
                    var selectedFunction = FunctionsPreviewViewModel.SelectedPreviewFunction;
                    // Clearing before appending leaves the chosen function as the only one on the
                    // column.
                    _previewColumn.Model.ClearDecodingFunctions();
                    _previewColumn.Model.AppendDecodingFunction(selectedFunction.DecodingFunction);
                    _previewColumn.DecodingFunction = selectedFunction.DecodingFunction;
                    // For each row, finds the cell belonging to the preview column and invalidates
                    // it so it reflects the new function; First throws if a row has no such cell.
                    Rows.Select(x => x.Children.First(y => y.Model.Column == _previewColumn.Model)).ForEach(x => x.Invalidate());
                }, (bool? result) => result == true && _previewColumn != null && FunctionsPreviewViewModel != null && FunctionsPreviewViewModel.SelectedPreviewFunction != null);
            }
        }

        private void TableItemSelectedEvent(SelectedEvent<ITableDataSource>.Payload payload)
        {
            InitializeTable(payload.Item);
        }

        private void ColumnSelectedEvent(SelectedEvent<IColumnDataSource>.Payload payload)
        {
            UpdatePreviewColumn(payload.Item);
        }

        private void InitializeTable(ITableDataSource tableData)
        {
            // Selecting the same table again keeps its rows, columns and preview state.
            if (Equals(_tableData, tableData))
                return;
            _tableData = tableData;
            // Everything is reset before the null check, so a null selection leaves an empty grid.
            _previewColumn = null;
            _rows.Clear();
            _columns.Clear();
            if (tableData == null)
                return;
            try
            {
                // Columns are keyed by their model so each cell below can find its column view
                // model. Underscores are doubled because WPF treats a single underscore as an
                // access-key marker, so A_B shows literally. A duplicate column model makes
                // ToDictionary throw.
                var columns = tableData.Columns.Select(x => new ColumnItemViewModel(x) { Model = x, DisplayName = x.Name.Replace("_", "__"), DataPath = string.Format(HeaderDataPath, x.Name) }).ToDictionary(x => x.Model);
                // Columns gets a new collection instance and raises a change notification, whereas
                // rows go into the existing collection.
                Columns = columns.Values.ToObservableCollection();
                // Reads every row, from index 0 through RowCount, and wraps each cell with the
                // view model of the column it belongs to.
                tableData.GetRows(0, tableData.RowCount, null).Select(x => new RowItemViewModel { Model = x, Children = x.Cells.Select(y => new CellItemViewModel(columns[y.Value.Column]) { Model = y.Value }).ToObservableCollection() }).ForEach(_rows.Add);
            }
            catch (Exception)
            {
            }
            // The empty catch swallows every exception, so a failure while loading can leave the
            // columns and rows only partly filled before these checks run.
            Condition.Ensures(_columns).IsNotNull("Columns must be initialized with valid columns");
            Condition.Ensures(_rows).IsNotNull("Rows must be initialized with valid rows");
        }
    }
}
