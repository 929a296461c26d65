/*
 * Fills the highlights list from a sequence of chunks and marks each chunk in the hex view at one
 * fixed highlight level. SetHightlights clears the old results, queues one item per chunk with
 * colours from the hex configuration and HighlightsUtil, and EndUpdate then hands them to the view
 * as rows. On a configuration change it recolours the regions already in the hex view instead of
 * rebuilding the list.
 */
using System.Collections.Generic;
using System.Drawing;
using Utils.Streams;
using WPFComponents.DataDisplay.Hex.ResultsOutput;
using Components.HexView;
using Common.Resources;
using WPFComponents.DataDisplay.Hex.HexView;
using WPFComponents.Services.StatusBar;
using Services.Configuration;

namespace WPFComponents.DataDisplay.Hex.Highlights
{
    internal class HighlightsViewController : HexResultsOutputController<HighlightsViewController, HighlightsViewContent>
    {
        /// <summary>
        /// The only level this controller uses; the static constructor registers it once per type
        /// through AddIgnoredLevelToInfoFrame.
        /// </summary>
        const int HIGHLIGHT_LEVEL = 0x50001;

        static HighlightsViewController()
        {
            HexDataViewController.AddIgnoredLevelToInfoFrame(HIGHLIGHT_LEVEL);
        }

        public HighlightsViewController()
        {
            // The base controller clears, removes and adds highlights by these levels, so only
            // regions at this level are touched by this panel.
            HighlightLevels = new [] {HIGHLIGHT_LEVEL};
        }

        /// <summary>
        /// Replaces the current highlights with one result per chunk and enumerates the sequence
        /// once. With no chunks, the list ends up empty, no progress task starts and the hex view
        /// keeps its position.
        /// </summary>
        public void SetHightlights(IEnumerable<Chunk> chunks)
        {
            var hexDataViewControl = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            // Created before the loop so the finally block can call Done even when no chunk
            // arrives.
            var clientStatusBar = StatusBarService.CreateProgressMonitor();

            var hexConfig = ConfigurationService.GetSection<HexDataViewConfiguration>();
            HighlightTextColor = hexConfig.HighlightsMarkerTextColor;
            HighlightBgColor = hexConfig.HighlightsMarkerBgColor;
            // -1 marks that no chunk was seen, so the SetOffset at the end is skipped for an empty
            // sequence.
            long firstOffset = -1;

            // ClearResults empties the rows, the pending results and the highlights at this level,
            // so earlier chunks do not linger; BeginUpdate then only clears the pending results.
            ClearResults();
            BeginUpdate();
            try
            {
                bool first = true;
                foreach (var chunk in chunks)
                {
                    // The busy flag and progress task start only once the first chunk is produced,
                    // which for a lazy sequence happens after its first item is computed.
                    if (first)
                    {
                        Workspace.WorkspaceManager.Working = true;
                        clientStatusBar.BeginTask(ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsShowingHighlights"), 0, false);
                    }

                    var chunkText = HighlightsUtil.GetChunkText(chunk);
                    var chunkSource = HighlightsUtil.GetChunkSource(chunk);

                    Color bgColor = hexConfig.HighlightsMarkerTextColor;
                    Color textColor = hexConfig.HighlightsMarkerBgColor;
                    // Both colours start from the configured marker colours, and GetChunkColors
                    // may replace them for this chunk through the ref parameters.
                    HighlightsUtil.GetChunkColors(chunk, hexConfig, ref bgColor, ref textColor);

                    // Tag keeps the chunk; it is copied onto the hex region, where
                    // OnConfigurationUpdate later reads it back to recompute colours.
                    var item = new HighlightResultsItem
                                   {
                                       Offset = chunk.Offset,
                                       Length = chunk.Length,
                                       Value = chunkText,
                                       Source = chunkSource,
                                       Tag = chunk
                                   };

                    AddResult(item, HIGHLIGHT_LEVEL, textColor, bgColor);

                    // The view jumps to the first chunk while the rest are still being gathered;
                    // firstOffset lets the offset be set again once the rows exist.
                    if (first)
                    {
                        firstOffset = chunk.Offset;
                        hexDataViewControl.FocusOn(chunk.Offset);
                        first = false;
                    }
                }
            }
            finally
            {
                // Runs even when the enumeration throws, so the busy flag and progress task never
                // stay on; the exception then propagates and EndUpdate below is not reached.
                Workspace.WorkspaceManager.Working = false;
                clientStatusBar.Done();
            }
            EndUpdate();
            SetResultsCount(ResourceService.GetString("ClientDataDisplayHexDataDisplayHighlightsHighlights"));
            // Example: if chunks start at offsets 0x200 and 0x900, the view ends up at 0x200.
            if (firstOffset > -1) hexDataViewControl.SetOffset(firstOffset);
        }

        protected override ResultsListItem ToResultsListItem(ResultsItem item)
        {
            return new HighlightResultListItem(item);
        }

        /// <summary>
        /// Overrides the base refresh and does not call it: the regions already at HIGHLIGHT_LEVEL
        /// keep their offsets and are only recoloured, and the new default colours are stored for
        /// later AddResult calls.
        /// </summary>
        protected override void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            var hexConfig = ConfigurationService.GetSection<HexDataViewConfiguration>();
            HighlightTextColor = hexConfig.HighlightsMarkerTextColor;
            HighlightBgColor = hexConfig.HighlightsMarkerBgColor;

            var hexDataViewControl = ((HexDataDisplayerWorkItem)ViewContent.WorkItem).HexDataViewController;
            var hexDisplay = hexDataViewControl;

            Color bgColor, textColor;

            foreach (var region in hexDisplay.GetHighlightsCategory(HIGHLIGHT_LEVEL))
            {
                // Regions whose Tag is not a Chunk keep their current colours.
                if (region.Tag is Chunk chunk)
                    {
                        bgColor = hexConfig.HighlightsMarkerTextColor;
                        textColor = hexConfig.HighlightsMarkerBgColor;
                        HighlightsUtil.GetChunkColors(chunk, hexConfig, ref bgColor, ref textColor);

                        region.ColorText = bgColor;
                        region.ColorBg = textColor;
                    }
                }
            hexDataViewControl.Redraw();
        }


    }
}
