using Components.TableView.Model;
using Xunit;

namespace Components.Tests
{
    public class TableViewModelTests
    {
        private class CountingRow : Row
        {
            public int CheckChanges;
            public bool Disposed;

            protected override void OnCheckStateChange()
            {
                CheckChanges++;
            }

            public override void Dispose()
            {
                Disposed = true;
                base.Dispose();
            }
        }

        [Fact]
        public void Table_ListsItsColumnsAndRows_AndDisposingItDisposesAndDropsTheRows()
        {
            var row = new CountingRow();
            var table = new Table(new[] { new Column("Name"), new Column("Size") });
            table.Rows.Add(row);

            IReadOnlyTable readOnly = table;
            Assert.Equal(new[] { "Name", "Size" }, System.Linq.Enumerable.Select(readOnly.Columns, c => c.Title));
            Assert.Same(row, System.Linq.Enumerable.Single(readOnly.Rows));

            table.Dispose();

            Assert.True(row.Disposed);
            Assert.Empty(table.Rows);
        }

        [Fact]
        public void Row_ReportsACheckStateChangeOnlyWhenTheStateChanges()
        {
            var row = new CountingRow();

            row.Checked = true;
            row.Checked = true;
            row.Checked = false;

            Assert.Equal(2, row.CheckChanges);
        }
    }
}
