/*
 * Base controller that keeps a results list and the hex view's highlights in step. Subclasses
 * stage ResultsItems between BeginUpdate and EndUpdate through AddResult. EndUpdate turns each
 * staged item into a row with the abstract ToResultsListItem and adds the rows to the view. When
 * the list reports rows added or removed, OnResultListItemsChanged adds or removes the matching
 * hex highlights, and removed rows also leave _results. The constructor subscribes to
 * configuration updates and OnClose unsubscribes, so OnClose has to run for the controller to stop
 * receiving them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Components.HexView;
using Components.VirtualListView;
using Logic.Services.ApplicationConfiguration;
using Services.Configuration;
using Presentation.Core;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.DataDisplay.ResultList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Presentation.Services.StatusBar;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    internal abstract class HexResultsOutputController<TController, TContent> : AbstractResultListController<TController, TContent>, IAbstractSearchController
        where TController : HexResultsOutputController<TController, TContent>
        where TContent : HexResultsOutputViewContent<TContent, TController>
    {
        protected abstract ResultsListItem ToResultsListItem(ResultsItem item);

        /// <summary>
        /// For intermidate keeping of results, in case of configuration change
        /// </summary>
        readonly ResultsCollection _results = new ResultsCollection();

        /// <summary>
        /// Semi private c::tor - does not allow services to create this class, but still allows inheritance
        /// </summary>
        protected HexResultsOutputController()
        {
            // The configuration service holds this handler, and so this controller, until OnClose
            // removes it.
            ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;
        }

        public void ShowWindow()
        {
        }

        protected virtual void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            ClearHighlights();

            // The copy is taken before the view is cleared because a Removed notification from the
            // list takes rows out of _results. The copy is then restored and recolored, and
            // EndUpdate rebuilds every row.
            var stored = new List<ResultsItem>(_results);
            ViewContent.ClearResults();
            _results.Clear();
            _results.AddRange(stored);

            // Applies the controller-wide colors to every item, replacing any per-item colors
            // passed to AddResult earlier.
            UpdateResultsItems(_results); //any color change needed?

            EndUpdate();
        }

        protected virtual void UpdateResultsItems(IEnumerable<ResultsItem> resultsItems)
        {
            foreach (ResultsItem item in resultsItems)
            {   //re-colors items with new configuration's colors
                item.HighlightTextColor = HighlightTextColor;
                item.HighlightBgColor = HighlightBgColor;
            }
        }

        public void UpdateResults()
        {
            ResultsList listView = (ResultsList)ViewContent.Control;
            listView.UpdateResults();
            listView.Refresh();
        }

        public virtual void OnSelected()
        {
        }

        public virtual void OnDeselected()
        {
        }

        public void OnClose()
        {
            ClearHighlights();
            ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;
        }

        public override void OnResultListItemsChanged(ItemsChangedEventArgs e)
        {
            var hexView = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;

            int changedItemsCount = e.ChangedItems.Count;

            if (changedItemsCount > 0)
            {
                if (e.Type == ItemsChangedEventArgs.ChangeType.Removed)
                {
                    // Removing every tracked result clears whole levels instead of matching
                    // offsets. For example, removing 3 of 3 rows clears the levels, while removing
                    // 2 of 3 removes the highlights at those 2 offsets.
                    if (changedItemsCount == _results.Count)
                    {//if this is a full clear operation, don't find the affined, faster that way. 
                        hexView.ClearHightlightsLevel(HighlightLevels);
                    }
                    else
                    {//otherwise, we need to take each marker and remove (it could possibly find other hightlights, but prob not)
                        long[] offsets = new long[changedItemsCount];
                        int index = 0;

                        foreach (ResultsListItem obj in e.ChangedItems)
                        {
                            offsets[index++] = obj.Offset;
                        }

                        hexView.RemoveHighlight(offsets, HighlightLevels);
                    }

                    // Runs in both branches so that _results keeps mirroring the rows still shown.
                    foreach (ResultsListItem obj in e.ChangedItems)
                    {
                        _results.Remove(obj.ResultsItem);
                    }

                    hexView.Redraw();
                }

                else if (e.Type == ItemsChangedEventArgs.ChangeType.Added)
                {
                    // ResultsCollection also enumerates as HexControlHighlightRegion, so the added
                    // rows' items can go straight to AddHightlightRange.
                    var regions = new ResultsCollection();

                    foreach (ResultsListItem obj in e.ChangedItems)
                    {
                        regions.Add(obj.ResultsItem);
                    }

                    hexView.AddHightlightRange(regions);
                    hexView.Redraw();
                }
            }
        }

        public override void OnSelectedItemIndexChanged()
        {
            ResultsList listView = (ResultsList)ViewContent.Control;
            if (listView.SelectedIndices.Count > 0)
            {
                // Only the first selected row is used: the view scrolls to its offset and selects
                // its Length bytes.
                int selectedIndex = listView.SelectedIndices[0];
                ResultsListItem item = (ResultsListItem)listView[selectedIndex];

                var hexView = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;

                hexView.SetOffset(item.Offset);
                hexView.SetSelectionOffset(item.Offset);
                hexView.SetSelectionLength(item.Length);
            }
        }

        public void BeginUpdate()
        {
            // Drops anything staged or retained, so EndUpdate pushes only items added after this
            // call.
            _results.Clear();
        }

        protected void AddResult(ResultsItem item)
        {
            // Uses the first level, or 0 when HighlightLevels is empty, together with the
            // controller-wide colors.
            int level = HighlightLevels.Length > 0 ? HighlightLevels[0] : 0;
            AddResult(item, level, HighlightBgColor, HighlightTextColor);
        }

        public void AddResult(ResultsItem item, int heghlightLevel, Color heighlightBgColor, Color heighlightTextColor)
        {
            // Level and colors are stored on the item, which is where ResultsCollection reads them
            // when building hex regions.
            item.HighlightLevel = heghlightLevel;
            item.HighlightBgColor = heighlightBgColor;
            item.HighlightTextColor = heighlightTextColor;

            _results.Add(item);
        }

        /// <summary>
        /// Leaves _results filled, so the items stay tracked for later removal and configuration
        /// updates.
        /// </summary>
        public void EndUpdate()
        {
            var items = new ResultsListItemCollection();

            foreach (ResultsItem result in _results)
            {
                items.Add(ToResultsListItem(result));
            }

            ViewContent.AddResultItemRange(items);
        }

        protected virtual void ClearHighlights()
        {
            ClearHighlights(HighlightLevels);
        }

        protected void ClearHighlights(params int[] levels)
        {
            HexDataViewController hexView = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            hexView.ClearHightlightsLevel(levels);
            hexView.Redraw();
        }

        public void ClearResults()
        {
            ViewContent.ClearResults();
            ClearHighlights();

            // Resets the count label to the view's own output name.
            SetResultsCount(ViewContent.OutputName);
        }

        protected void SetResultsCount(string name)
        {
            ViewContent.SetResultsCount(name);
        }

        /// <summary>
        /// Levels that this controller's highlights belong to; clearing and full removal act on all
        /// of them, and AddResult(item) uses the first.
        /// </summary>
        protected int[] HighlightLevels { get; set; }

        protected Color HighlightBgColor { get; set; }

        protected Color HighlightTextColor { get; set; }

        #region ResultsCollection

        /// <summary>
        /// A results list that can also be read as hex highlight regions. Each enumeration builds
        /// fresh regions from the items' level, offset, length, colors, value and tag, so item
        /// changes show up the next time it is enumerated.
        /// </summary>
        private class ResultsCollection : List<ResultsItem>, IEnumerable<HexControlHighlightRegion>
        {
            IEnumerator<HexControlHighlightRegion> IEnumerable<HexControlHighlightRegion>.GetEnumerator()
            {
                foreach (ResultsItem item in this)
                {
                    var region = new HexControlHighlightRegion(item.HighlightLevel, item.Offset, item.Length, item.HighlightBgColor, item.HighlightTextColor);
                    region.Value = item.Value;
                    region.Tag = item.Tag;
                    yield return region;
                }
            }
        }

        #endregion
    }
}
