/*
 * Adds report exclusion to the selectable item list. Bulk methods mark every entry of the local
 * list as excluded or included, and chat items bring their messages along. A counter and a toggle
 * for the selected items query the exclusion manager one item at a time. Exclusion state lives in
 * the report service's exclusion manager, which each provider instance fetches when it is
 * constructed, not in the items themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Logger;
using Logic.Services.Reports;
using WPFComponents.ModelPresenter.Chat;

namespace WPFComponents.DataVirtualization
{
    /// <summary>
    /// Handle the exclusion of items.
    /// The item is excluded from report only.
    /// </summary>
    /// <typeparam name="T">Item type</typeparam>
    public class ExcludeItemsProvider<T> : SelectableItemsProvider<T>
        where T: class
    {
        private readonly ExclusionManager _exclusionManager = Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<ReportService>().ExclusionManager;
        
        public ExcludeItemsProvider(IList<object> items, CompareItemsHandler sortHandler, Predicate<object> filterFunc, GroupHandler groupHandler = null)
            : base(items, sortHandler, filterFunc, groupHandler)
        {
        }

        /// <summary>
        /// Exclude all items from report (exclude all items in the datavirtualization).
        /// </summary>
        public void ExcludeAllFromReport()
        {
            SetExcluded(_localList, true);
        }

        public void SelectAllForReport()
        {
            SetExcluded(_localList, false);
        }

        /// <summary>
        /// Group entries in the local list are skipped, so only real items are counted. An empty
        /// list gives 0.
        /// </summary>
        public int GetExcludedCount()
        {
            int count = 0;
            foreach (var item in _localList)
            {
                if (item is GroupItem)
                    continue;

                if (_exclusionManager.IsExcluded(item))
                    count++;
            }
            return count;
        }

        private void SetExcluded(IEnumerable<object> items, bool isExcluded)
        {
            var allItems = new List<object>();
            foreach (var item in items)
            {
                allItems.Add(item);

                // A chat also adds the items of its Messages field, so a chat and its messages
                // change state together. If that field is missing, an error is logged and only the
                // chat itself is passed on.
                var chat = item as ChatModelVM;
                if (chat != null)
                {
                    var messagesField = (ChatInstantMessagesModelsFieldVM)chat.Fields["Messages"];
                    if (messagesField != null)
                        allItems.AddRange(messagesField.Items);
                    else
                        LoggerService.WriteError("Exclude all items: Cannot find messages field for chat.");
                }
            }

            // All collected items, including chat messages, go to the manager in one call.
            _exclusionManager.SetExcluded(allItems, isExcluded);
        }

        /// <summary>
        /// Revert the excluded state of SELECTED items (ctrl select in datavirtualization)
        /// </summary>
        public void RevertSelectionForReport()
        {
            // Each selected item flips on its own, so a mixed selection stays mixed with every
            // state inverted. Chat messages are not expanded here.
            foreach (var selectedItem in SelectedItems)
                _exclusionManager.SetExcluded(selectedItem, !_exclusionManager.IsExcluded(selectedItem));
        }
    }
}
