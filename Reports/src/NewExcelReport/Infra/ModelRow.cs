/*
 * Represents one report row. It is built either from raw items, from which bookmark ids are
 * gathered, or from cell values, and more cells can be appended or inserted later. The single
 * BookmarkId and the BookmarkIds list are separate, and the constructors fill only the list.
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace Reports.NewExcelReport.Infra
{
    public class ModelRow : IModelRow
    {


        /// <summary>
        /// For each non-null item the bookmark service is asked for an id, and only positive ids
        /// are kept. Duplicates stay, and a row of unbookmarked items has no ids. A null array
        /// leaves Items null; otherwise Items is a new array holding the same items.
        /// </summary>
        public ModelRow(params object[] items)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                if (item != null)
                {
                    int bookmarkId = EntityBookmarkService.GetBookmarkId(item);
                    if (bookmarkId > 0)
                        AddBookmarkId(bookmarkId);
                }
            }
            Items = items.ToArray();
        }

        /// <summary>
        /// Cells are added from the sequence, and Items is left null.
        /// </summary>
        public ModelRow(IEnumerable<ICellValue> cellsToAdd)
        {
            AddCells(cellsToAdd.ToArray());
        }
        
        public object[] Items { get; private set; }

        public void AddCell(ICellValue cell)
        {
            _cells.Add(cell);
        }

        public void AddCells(params ICellValue[] cellsToAdd)
        {
            foreach (var cell in cellsToAdd)
            {
                _cells.Add(cell);
            }
        }

        public void AddCells(IEnumerable<ICellValue> cellsToAdd)
        {
            foreach (var cell in cellsToAdd)
            {
                _cells.Add(cell);
            }
        }

        public void InsertCell(ICellValue cell, int index)
        {
            _cells.Insert(index, cell);
        }

        /// <summary>
        /// Returns the live list, so changes made through it change the row.
        /// </summary>
        public IList<ICellValue> Cells
        {
            get { return _cells; }
        }

        /// <summary>
        /// Separate from BookmarkIds, and nothing in this class sets it.
        /// </summary>
        public int BookmarkId
        {
            get { return _bookmarkId; }
            set { _bookmarkId = value; }
        }

        public List<int> BookmarkIds
        {
            get { return _bookmarkIds; }
        }

        public bool HasBookmarks()
        {
            return _bookmarkIds.Any();
        }

        public void AddBookmarkId(int bookmarkId)
        {
            _bookmarkIds.Add(bookmarkId);
        }

        public bool HasBookmarkId(int bookmarkId)
        {
            return _bookmarkIds.Any(b => b == bookmarkId);
        }

        private int _bookmarkId;
        private readonly List<ICellValue> _cells = new List<ICellValue>();
        private readonly List<int> _bookmarkIds = new List<int>();
    }
}
