/*
 * Specializes an exclude-items provider for ModelVM items: a removed item is unloaded after the
 * base removal handling, and SetIndexes numbers the ModelVM entries of _localList.
 * SortDescrioptionItem turns a CompareItemsHandler into an IComparer for one named property and
 * sort direction.
 */
namespace WPFComponents.DataVirtualization
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using WPFComponents.ModelPresenter;

    public class ModelDataProvider : ExcludeItemsProvider<ModelVM>
    {
        public ModelDataProvider(IList<Object> items,
                                     CompareItemsHandler sortHandler = null,
                                     Predicate<Object> filterFunc = null,
                                     GroupHandler groupHandler = null) :
                base(items, sortHandler, filterFunc, groupHandler)
        { }

        protected override void ItemRemoved(ModelVM item)
        {
            base.ItemRemoved(item);
            item.Unload();
        }

        public override void SetIndexes()
        {
            // Numbering starts at 1 and skips entries that are not ModelVM, so for entries [A, x,
            // B] with x not a ModelVM, A gets 1 and B gets 2.
            int idx = 1;

            for (int i = 0; i < _localList.Count; i++)
            {
                ModelVM model = _localList[i] as ModelVM;
                if (model != null)
                {
                    model.Index = idx++;
                }
            }
        }
    }

    class SortDescrioptionItem : IComparer<Object>
    {
        private readonly CompareItemsHandler _comparer;
        private readonly String _name;
        private readonly ListSortDirection _direction;

        public SortDescrioptionItem(CompareItemsHandler comparer, String name, ListSortDirection direction)
        {
            this._name = name;
            this._comparer = comparer;
            this._direction = direction;
        }

        public int Compare(Object x, Object y)
        {
            Int32 result = -1;

            // The same reference, including two nulls, compares equal without calling the handler.
            if (Object.ReferenceEquals(x, y))
            {
                result = 0;
            }
            else
            {
                // Descending order comes from passing y before x rather than negating the result.
                result = _direction == ListSortDirection.Ascending ? _comparer(_name, x, y) : _comparer(_name, y, x);
            }

            return result;
        }
    }
}
