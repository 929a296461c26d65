/*
 * Fills a hex results list from a sequence of chunks and marks each chunk's byte range in the hex
 * view under a single highlight level. Colors come from the hex view configuration, adjusted per
 * chunk by HighlightsUtil. SetHightlights drives the base class staging cycle: ClearResults, then
 * BeginUpdate, then AddResult for each chunk, then EndUpdate to hand the rows to the view. Each
 * item keeps its chunk in Tag, and the base class copies Tag onto the hex region. That lets a
 * configuration change recolor the existing regions in place instead of rebuilding the list.
 */
using System.Collections.Generic;
using System.Drawing;
using Common.Resources;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation.Core;
using Presentation.DataDisplay.Hex.HexView;
using Presentation.DataDisplay.Hex.ResultsOutput;
using Services.Configuration;
using Utils.Streams;
using Presentation.Services.StatusBar;

namespace Presentation.DataDisplay.Hex.Highlights
{
    /// <summary>
    /// Wrapper of HexResultsOutputController that holds the method to set the highlights and such
    /// it has one function, to setup the results list with highlights on the hex view
    /// </summary>
    internal class HighlightsViewController : HexResultsOutputController<HighlightsViewController, HighlightsViewContent>
    {
        private const int HIGHLIGHT_LEVEL = 327681;

        /// <summary>
        /// Runs once per type before first use, so the level is registered with the hex view a
        /// single time however many controllers are created.
        /// </summary>
        static HighlightsViewController()
        { //static ctor makes sure it doesn't run often - the first time 
            HexDataViewController.AddIgnoredLevelToInfoFrame(HIGHLIGHT_LEVEL);
        }

        public HighlightsViewController()
        {
            // Base methods such as ClearHighlights and the removal handler act on exactly these
            // levels, here just one.
            HighlightLevels = new[] { HIGHLIGHT_LEVEL };
        }

        public void SetHightlights(IEnumerable<Chunk> chunks)
        {
            HexDataViewController hexView = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;

            IProgressMonitor monitor = StatusBarService.CreateProgressMonitor();

            // Controller-wide colors used by the base AddResult(item) and UpdateResultsItems; each
            // chunk may still get its own colors below.
            var hexConfig = ConfigurationService.GetSection<HexDataViewConfiguration>();
            HighlightTextColor = hexConfig.HighlightsMarkerTextColor;
            HighlightBgColor = hexConfig.HighlightsMarkerBgColor;

            long firstHighlightOffset = -1;

            // ClearResults removes the old rows and this level's highlights; BeginUpdate then
            // empties the staged results, so EndUpdate pushes only these chunks.
            ClearResults();
            BeginUpdate();
            try
            {
                bool first = true;

                foreach (var chunk in chunks)
                {
                    // The busy flag and progress task start only when a first chunk arrives, so an
                    // empty sequence shows no task, leaves the list empty and never scrolls.
                    if (first)
                    {
                        Workspace.WorkspaceManager.Working = true;
                        monitor.BeginTask(ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsShowingHighlights"), 0, false);
                    }

                    var chunkText = HighlightsUtil.GetChunkText(chunk);
                    var source = HighlightsUtil.GetChunkSource(chunk);

                    Color forecolor = hexConfig.HighlightsMarkerTextColor;
                    Color backcolor = hexConfig.HighlightsMarkerBgColor;

                    HighlightsUtil.GetChunkColors(chunk, hexConfig, ref forecolor, ref backcolor);

                    // Tag keeps the chunk so OnConfigurationUpdate can recover it from the hex
                    // region's Tag.
                    var resultsItem = new HighlightResultsItem
                                      {
                                          Offset = chunk.Offset,
                                          Length = chunk.Length,
                                          Value = chunkText,
                                          Source = source,
                                          Tag = chunk
                                      };

                    AddResult(resultsItem, HIGHLIGHT_LEVEL, backcolor, forecolor);

                    // The first chunk decides where the view lands: FocusOn runs at once and the
                    // offset is kept for the final SetOffset. For example, chunks at offsets 64
                    // and 256 leave the view at 64.
                    if (first)
                    {
                        firstHighlightOffset = chunk.Offset;
                        hexView.FocusOn(chunk.Offset);
                        first = false;
                    }
                }
            }
            finally
            {
                // Runs even if enumerating the chunks throws, so the workspace busy flag and the
                // progress monitor are always reset.
                Workspace.WorkspaceManager.Working = false;
                monitor.Done();
            }

            EndUpdate();

            SetResultsCount(ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsHighlights"));

            // -1 means no chunk was seen; the scroll happens after EndUpdate so the rows and
            // highlights already exist.
            if (firstHighlightOffset > -1)
            {
                hexView.SetOffset(firstHighlightOffset);
            }
        }

        protected override ResultsListItem ToResultsListItem(ResultsItem item)
        {
            return new HighlightResultListItem(item);
        }
        
        #region ConfigurationUpdateFunctions

        /// <summary>
        /// Replaces the base handler instead of extending it. The list is left as it is, and only
        /// regions already in the hex view under HIGHLIGHT_LEVEL get new colors, using the same
        /// per-chunk rule as SetHightlights. Regions whose Tag is not a Chunk keep their colors.
        /// </summary>
        protected override void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            var hexConfig = ConfigurationService.GetSection<HexDataViewConfiguration>();
            HighlightTextColor = hexConfig.HighlightsMarkerTextColor;
            HighlightBgColor = hexConfig.HighlightsMarkerBgColor;

            HexDataViewController hex = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            foreach (HexControlHighlightRegion region in hex.GetHighlightsCategory(HIGHLIGHT_LEVEL))
            {
                var chunk = region.Tag as Chunk;
                if (chunk != null)
                {
                    Color forecolor = hexConfig.HighlightsMarkerTextColor;
                    Color backcolor = hexConfig.HighlightsMarkerBgColor;

                    HighlightsUtil.GetChunkColors(chunk, hexConfig, ref forecolor, ref backcolor);

                    region.ColorText = forecolor;
                    region.ColorBg = backcolor;
                }
            }

            hex.Redraw();
        }
        #endregion
    }
}
