/*
 * Base controller for hex results panels that keeps the list rows and the hex view highlights in
 * step. A subclass fills it with ClearResults, BeginUpdate, then AddResult calls and EndUpdate;
 * the items gather in a private pending collection, and EndUpdate turns them into rows through
 * ToResultsListItem. Row add and remove events from the list add or drop the matching highlight
 * regions, and selecting a row moves the hex view to it. The configuration subscription made in
 * the constructor is released in OnClose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Common.Resources;
using System.Windows.Forms;
using System.Linq;
using Components.VirtualListView;
using Components.Search;
using WPFComponents.DataDisplay.Hex.HexView;
using Components.HexView;
using WPFComponents.DataDisplay.ResultList;
using WPFComponents.Services.StatusBar;
using Logic.Services.ApplicationConfiguration;
using Services.Configuration;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal abstract class HexResultsOutputController<TController, TContent> : 
        AbstractResultListController<TController, TContent>,
        IAbstractSearchController
            where TController : HexResultsOutputController<TController, TContent>
            where TContent : HexResultsOutputViewContent<TContent, TController>
    {
        /// <summary>
        /// Lets a subclass choose the row type; EndUpdate calls it once for each pending item.
        /// </summary>
        protected abstract ResultsListItem ToResultsListItem(ResultsItem item);

        /// <summary>
        /// Pending results, filled by AddResult and emptied by BeginUpdate and ClearResults; it can
        /// also be enumerated as highlight regions, so it goes straight to AddHightlightRange.
        /// </summary>
        private readonly ResultsCollection _results = new ResultsCollection();

        protected HexResultsOutputController()
        {
            // Until OnClose removes this handler, every configuration update reaches this
            // controller.
            ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;
        }

        public void ShowWindow()
        {
            
        }

        /// <summary>
        /// Default refresh: clears highlights, recolours pending results and adds their highlights
        /// again; the rows stay as they are.
        /// </summary>
        protected virtual void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            ClearHighlights();
            UpdateResultsItems(_results);
            var dataDisplayControl = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            dataDisplayControl.AddHightlightRange(_results);
            dataDisplayControl.Redraw();
        }

        /// <summary>
        /// Only the colours change; levels, offsets and the rows themselves stay as they are.
        /// </summary>
        protected virtual void UpdateResultsItems(IEnumerable<ResultsItem> resultsItems)
        {
            foreach (var ri in resultsItems)
            {
                ri.HighlightTextColor = HighlightTextColor;
                ri.HighlightBgColor = HighlightBgColor;
            }
        }

        /// <summary>
        /// Lets each row re-read its result and then repaints the list; the view content calls this
        /// on every configuration update.
        /// </summary>
        public void UpdateResults()
        {
            var resultsListControl = (ResultsList)ViewContent.Control;
            resultsListControl.UpdateResults();
            resultsListControl.Refresh();            
        }

        public virtual void OnSelected()
        {            
        }

        public virtual void OnDeselected()
        {
        }

        /// <summary>
        /// Called from the view content's Dispose, and removes this controller's highlights along
        /// with its configuration handler.
        /// </summary>
        public void OnClose()
        {
            ClearHighlights();
            ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;
        }

        /// <summary>
        /// Mirrors list changes in the hex view: remove events drop regions and pending results,
        /// and add events build results from the new rows and add their regions. Changes with no
        /// items, and any other change type, do nothing.
        /// </summary>
        public override void OnResultListItemsChanged(ItemsChangedEventArgs e)
        {
            var dataDisplayControl = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            int changedItems = e.ChangedItems.Count;

            if (changedItems > 0)
            {
                if (e.Type == ItemsChangedEventArgs.ChangeType.Remove)
                {
                    // Example: with 5 pending results, removing all 5 rows clears the levels in
                    // one call, while removing 2 sends their two offsets instead.
                    if (changedItems == _results.Count)
                    {
                        dataDisplayControl.ClearHightlightsLevel(HighlightLevels);
                    }
                    else
                    {
                        long[] offsets = new long[changedItems];
                        int i = 0;
                        foreach (ResultsListItem rli in e.ChangedItems)
                            offsets[i++] = rli.Offset;

                        dataDisplayControl.RemoveHighlight(offsets, HighlightLevels);
                    }
                    // Removed rows leave the pending results too, so a configuration update does
                    // not bring them back.
                    foreach (ResultsListItem rli in e.ChangedItems)
                        _results.Remove(rli.ResultsItem);
                    dataDisplayControl.Redraw();
                }
                else if (e.Type == ItemsChangedEventArgs.ChangeType.Add)
                {
                    // A new collection, so that only the regions of the added rows are sent to the
                    // hex view.
                    ResultsCollection items = new ResultsCollection();
                    foreach (ResultsListItem rli in e.ChangedItems)
                    {
                        items.Add(rli.ResultsItem);
                    }
                    dataDisplayControl.AddHightlightRange(items);
                    dataDisplayControl.Redraw();
                }
            }
        }

        /// <summary>
        /// Only the first selected row is used: the hex view scrolls to its offset and selects its
        /// length from there.
        /// </summary>
        public override void OnSelectedItemIndexChanged()
        {
            var resultsList = (ResultsList)ViewContent.Control;
            if (resultsList.SelectedIndices.Count > 0)
            {
                var selectedIndex = resultsList.SelectedIndices[0];
                var resultsListItem = (ResultsListItem)resultsList[selectedIndex];
                var dataDisplayControl = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
                dataDisplayControl.SetOffset(resultsListItem.Offset);
                dataDisplayControl.SetSelectionOffset(resultsListItem.Offset);
                dataDisplayControl.SetSelectionLength(resultsListItem.Length);
            }
        }
       
        /// <summary>
        /// Clears only the pending results; the rows and highlights are cleared by ClearResults,
        /// which SetHightlights runs first.
        /// </summary>
        public void BeginUpdate()
        {
            _results.Clear();
        }

        protected void AddResult(ResultsItem item)
        {            
            // With no levels set the result goes to level 0, otherwise to the first configured
            // level; the default colours are passed in the order that the overload below expects.
            var heghlightLevel = HighlightLevels.Length == 0 ? 0 : HighlightLevels[0];
            AddResult(item, heghlightLevel, HighlightBgColor, HighlightTextColor);
        }
        
        /// <summary>
        /// Stamps the level and colours onto the item and queues it; nothing reaches the list until
        /// EndUpdate.
        /// </summary>
        public void AddResult( ResultsItem item, int heghlightLevel, Color heighlightBgColor, Color heighlightTextColor)
        {
            item.HighlightLevel = heghlightLevel;
            item.HighlightBgColor = heighlightBgColor;
            item.HighlightTextColor = heighlightTextColor;
            _results.Add(item);
        }

        /// <summary>
        /// Adds one row per pending item in a single batch and keeps the pending results, so a
        /// later configuration update can recolour them.
        /// </summary>
        public void EndUpdate()
        {
            var resultsListItems = new ResultsListItemCollection();
            foreach (var item in _results)
                resultsListItems.Add(ToResultsListItem(item));
            ViewContent.AddResultItemRange(resultsListItems);
        }

        protected virtual void ClearHighlights()
        {
            ClearHighlights(HighlightLevels);
        }

        /// <summary>
        /// Clears the regions at the given levels and redraws the hex view right away.
        /// </summary>
        protected void ClearHighlights(params int[] levels)
        {
            var dataDisplayControl = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            dataDisplayControl.ClearHightlightsLevel(levels);
            dataDisplayControl.Redraw();
        }

        /// <summary>
        /// Levels this controller owns in the hex view; AddResult without an explicit level reads
        /// its Length, so it must be set first.
        /// </summary>
        protected int[] HighlightLevels { get; set; }

        /// <summary>
        /// Resets the rows, the pending results and the owned highlights, then rebuilds the title
        /// from the now empty list.
        /// </summary>
        public void ClearResults()
        {
            ViewContent.ClearResults();
            _results.Clear();
            ClearHighlights();
            SetResultsCount(ViewContent.OutputName);
        }

        protected void SetResultsCount(string name)
        {
            ViewContent.SetResultsCount(name);
        }

        /// <summary>
        /// Each enumeration as regions builds new HexControlHighlightRegion objects from the
        /// current level, offset, length and colours, and carries Value and Tag across.
        /// </summary>
        private class ResultsCollection : List<ResultsItem>, IEnumerable<HexControlHighlightRegion>
        {
            IEnumerator<HexControlHighlightRegion> IEnumerable<HexControlHighlightRegion>.GetEnumerator()
            {
                foreach (var item in this)
                {
                    var region = new HexControlHighlightRegion(item.HighlightLevel, item.Offset, item.Length, item.HighlightBgColor, item.HighlightTextColor) { Value = item.Value, Tag = item.Tag };
                    yield return region;
                }
            }
        }

        /// <summary>
        /// Default colours, used by AddResult without explicit colours and by UpdateResultsItems.
        /// </summary>
        protected System.Drawing.Color HighlightBgColor { get; set; }

        protected System.Drawing.Color HighlightTextColor { get; set; }
    }
}
