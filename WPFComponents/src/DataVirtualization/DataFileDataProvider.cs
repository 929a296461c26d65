/*
 * Provides a data virtualization list of data file items that keeps the inherited exclusion and
 * selection handling and also numbers each DataFileItem by its position in the local list.
 */
using System;
using System.Collections.Generic;
using Logic.Services.Media;

namespace WPFComponents.DataVirtualization
{
    public class DataFileDataProvider : ExcludeItemsProvider<DataFileItem>
    {
        public DataFileDataProvider(IList<object> items,
            CompareItemsHandler sortHandler = null,
            Predicate<object> filterFunc = null,
            GroupHandler groupHandler = null)
            : base(items, sortHandler, filterFunc, groupHandler)
        {
        }

        /// <summary>
        /// Numbers are one-based: the entry at list position 0 gets Index 1. Entries that are not
        /// DataFileItem are skipped but still use up a number, so a DataFileItem at position 3 gets
        /// Index 4 either way.
        /// </summary>
        public override void SetIndexes()
        {
            for (int i = 0; i < _localList.Count; i++)
            {
                var df = _localList[i] as DataFileItem;
                if (df != null)
                    df.Index = i+1;
            }
        }
    }
}
