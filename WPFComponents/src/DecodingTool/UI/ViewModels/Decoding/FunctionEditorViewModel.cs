/*
 * Keeps a list that shows, step by step, how the selected column's cell value is decoded. The list
 * holds a column item with the raw value, then one item per decoding function with the value after
 * that function, then a picker item. Table, column and row selections arrive as PubSub events.
 * Selecting a table moves the DecodingFunctionsChanged subscription onto that table's columns, so
 * edits to the selected column's functions rebuild the list through Update. The remove command
 * takes a function out of the column and is enabled only for items between the first and the last.
 */
namespace WPFComponents.DecodingTool.UI.ViewModels.Decoding
{
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Linq;

  using Commands;

  using Extensions;

  using DecodingTool.Logic.DataSource;

  using Events;

  using Microsoft.Practices.Prism.Commands;

  using Common;

  [Description("DoNotDisplay")]
  public class FunctionEditorViewModel : CommandsViewModel
  {
    private readonly IDatabaseDataSource _model;
    /// <summary>
    /// Index 0 is the column item, the middle entries follow the column's DecodingFunctions in
    /// order, and the last is the picker; the remove command depends on this layout.
    /// </summary>
    private readonly ObservableCollection<FunctionEditorItemViewModel> _items = new ObservableCollection<FunctionEditorItemViewModel>();

    private ITableDataSource _selectedTable;
    private IColumnDataSource _selectedColumn;
    private IRowDataSource _selectedRow;
    private FunctionEditorItemViewModel _selectedFunction;

    public FunctionEditorViewModel(IDatabaseDataSource model)
    {
      _model = model;

      PubSub.GetEvent<SelectedEvent<ITableDataSource>>().Subscribe(TableItemSelectedEvent);
      PubSub.GetEvent<SelectedEvent<IColumnDataSource>>().Subscribe(ColumnSelectedEvent);
      PubSub.GetEvent<SelectedEvent<IRowDataSource>>().Subscribe(RowSelectedEvent);

      RegisterCommand(
        "RemoveFunctionCommand", 
        DecodingCommands.RemoveFunctionCommand, 
        () =>
        {
          // The column drops the function too (item i shows function i - 1); its changed event
          // rebuilds the items with the later values decoded anew.
          var functions = _selectedColumn.DecodingFunctions.ToList();
          // For example, with functions f0 and f1 the items are [column, f0, f1, picker];
          // selecting f1 at index 2 removes functions[1].
          functions.RemoveAt(_items.IndexOf(SelectedFunction) - 1);
          _items.Remove(SelectedFunction);
          // Clearing and appending the remaining functions in order keeps the later functions in
          // their original sequence on the column.
          _selectedColumn.ClearDecodingFunctions();
          functions.ForEach(_selectedColumn.AppendDecodingFunction);
          // Going through the setter also re-evaluates the command, which is now disabled.
          SelectedFunction = null;
        }, 
        () => SelectedFunction != null && !_items.First().Equals(SelectedFunction) && !_items.Last().Equals(SelectedFunction));

      // The next loaded database gets new panes (DecodingViewModel), so this one's command leaves
      // the shared one.
      PubSub.GetEvent<LoadedEvent<IDatabaseDataSource>>().Subscribe(p => UnregisterCommands(), Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
    }

    public ObservableCollection<FunctionEditorItemViewModel> Items
    {
      get { return _items; }
    }

    public FunctionEditorItemViewModel SelectedFunction
    {
      get { return _selectedFunction; }
      set
      {
        // Setting the same item raises no notification and leaves the command untouched.
        if (Equals(value, _selectedFunction))
        {
          return;
        }

        _selectedFunction = value;

        RaisePropertyChanged(() => SelectedFunction);

        // The command's can-execute depends on the selection, so it is queried again here.
        InvalidateCommand("RemoveFunctionCommand");
      }
    }

    private void TableItemSelectedEvent(SelectedEvent<ITableDataSource>.Payload payload)
    {
      var table = payload.Item;

      if (Equals(table, _selectedTable))
      {
        return;
      }

      if (_selectedTable != null)
      {
        // Detaching from the old table's columns stops their changes from rebuilding the list;
        // without it, handlers would pile up with each table switch.
        _selectedTable.Columns.ForEach(x => x.DecodingFunctionsChanged -= ColumnOnDecodingFunctionsChanged);
      }

      _selectedTable = payload.Item;

      if (_selectedTable != null)
      {
        table.Columns.ForEach(x => x.DecodingFunctionsChanged += ColumnOnDecodingFunctionsChanged);
      }
    }

    private void ColumnOnDecodingFunctionsChanged(object sender, System.EventArgs eventArgs)
    {
      var column = (IColumnDataSource)sender;

      // Only the selected column's functions are shown, so changes to any other column are
      // ignored.
      if (!Equals(column, _selectedColumn))
      {
        return;
      }

      Update();
    }

    private void ColumnSelectedEvent(SelectedEvent<IColumnDataSource>.Payload payload)
    {
      var column = payload.Item;

      if (Equals(column, _selectedColumn))
      {
        return;
      }

      _selectedColumn = column;

      // A null column does not reach Update, so the items already listed stay in place.
      if (_selectedColumn == null)
      {
        return;
      }

      Update();
    }

    private void RowSelectedEvent(SelectedEvent<IRowDataSource>.Payload payload)
    {
      var row = payload.Item;

      if (Equals(row, _selectedRow))
      {
        return;
      }

      _selectedRow = row;

      // Every row change rebuilds the list, including a change to null, which falls back to the
      // table's first row.
      Update();
    }

    private void Update()
    {
      // Clearing first means each early return below leaves an empty list.
      _items.Clear();

      if (_selectedColumn == null)
      {
        return;
      }

      // With no row selected, the first row returned by the table is used for the preview.
      var row = _selectedRow ?? _selectedTable.GetRows(0, 1, string.Empty).FirstOrDefault();

      if (row == null)
      {
        return;
      }

      // The cell is looked up by the selected column's name.
      var value = row.Cells[_selectedColumn.Name].Value;

      var columnItem = new ColumnFunctionEditorItemViewModel
      {
        ColumnName = _selectedColumn.Name,
        RawValue = value
      };

      _items.Add(columnItem);

      var decoding = value;

      foreach (var function in _selectedColumn.DecodingFunctions)
      {
        // Each function receives the previous function's output, so each item shows the value
        // after all functions up to and including it.
        decoding = function.Evaluate(decoding);

        var functionItem = new DecodingFunctionEditorItemViewModel
        {
          FunctionName = function.Descriptor.DisplayName,
          DecodedValue = decoding
        };

        _items.Add(functionItem);
      }

      // The picker is always added last, and the remove command's can-execute uses that to exclude
      // it.
      var item = new PickerFunctionEditorItemViewModel();
      
      _items.Add(item);
    }
  }
}
