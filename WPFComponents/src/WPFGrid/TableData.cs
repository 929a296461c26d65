using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data.Tags;
using WPFComponents.ModelPresenter;

namespace WPFComponents.WPFGrid
{
    /// <summary>
    /// The rows of one grid with their columns, tags, category and double-click action. Disposing
    /// the table disposes the rows it holds.
    /// </summary>
    public class TableData<T> : ITableData
    {
        private readonly List<T> _data;
        private readonly IList<ColumnDescriptor> _columns;

        public TableData(TableLayout layout, IEnumerable<T> data)
            : this(layout, data, null, (TagCollection)null)
        {
        }

        public TableData(TableLayout layout, IEnumerable<T> data, Action<T> dblClickAction, TagCollection tags)
            : this(layout, layout != null ? layout.Columns : new List<ColumnDescriptor>(), data, dblClickAction)
        {
            Tags = tags;
        }

        public TableData(TableLayout layout, IEnumerable<T> data, Action<T> dblClickAction, TableCategory category)
            : this(layout, data, dblClickAction, (TagCollection)null)
        {
            Category = category;
        }

        public TableData(IList<ColumnDescriptor> columns, IEnumerable<T> data, Action<T> dblClickAction, TagCollection tags)
            : this(null, columns, data, dblClickAction)
        {
            Tags = tags;
        }

        private TableData(TableLayout layout, IList<ColumnDescriptor> columns, IEnumerable<T> data, Action<T> dblClickAction)
        {
            Layout = layout;
            _columns = columns;
            _data = data == null ? new List<T>() : data.ToList();
            if (dblClickAction != null)
            {
                DblClickAction = item => dblClickAction((T)item);
            }
        }

        public IList<ColumnDescriptor> Columns
        {
            get { return _columns; }
        }

        public IList Data
        {
            get { return _data; }
        }

        public Action<object> DblClickAction { get; private set; }

        public TagCollection Tags { get; private set; }

        public TableCategory Category { get; private set; }

        public Type DataType
        {
            get { return typeof(T); }
        }

        public Guid ProjectGuid { get; set; }

        public TableLayout Layout { get; private set; }

        public void Dispose()
        {
            foreach (var item in _data.OfType<IDisposable>())
            {
                item.Dispose();
            }
            _data.Clear();
        }
    }
}
