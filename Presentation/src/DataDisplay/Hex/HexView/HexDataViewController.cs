/*
 * Shows a stream in a hex view and passes offset, selection and data changes on to listeners
 * through events. When the shown data is a MemoryRange, the memory chunks around the visible area
 * become colored highlight regions. UpdateChunksHighlight fetches the chunks for a cached window
 * of HIGHLIGHTS_CACHE_LENGTH bytes and rebuilds the highlight levels only when the visible area
 * leaves that window or a refresh is forced. UpdateActiveChunksHighlight then recolors the regions
 * on one level, depending on whether they contain the caret. _config is set only by
 * LoadConfiguration, and both updates read colors from it, so it must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Presentation.Core;
using Presentation.Workspace;
using Presentation.CommandStrip;
using Components.HexView;
using System.Windows.Forms;
using Components.LinksPopup;
using System.Runtime.InteropServices;
using Presentation.DataDisplay.Hex.Commands;
using System.IO;
using Data.Memory;
using Utils.Collections;
using Utils.Streams;
using Services.Configuration;

namespace Presentation.DataDisplay.Hex.HexView
{
    class HexDataViewController : AbstractController<HexDataViewContent>
    {
        // Levels
        private const int FILE_CHUNKS_HIGHLIGHT_LEVEL = 0x050000;

#pragma warning disable 169, 414

        /// <summary>
        /// Offsets added to FILE_CHUNKS_HIGHLIGHT_LEVEL, not levels on their own; Level1 adds
        /// nothing, so it equals the base level.
        /// </summary>
        public enum HighlightLevel
        {
            Level1 = 0, // Bottom most
            Level2 = 10,
            Level3 = 20,
        }

#pragma warning restore 169, 414

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern uint SendMessage(IntPtr hWnd,
                                      int msg, uint wParam, uint lParam);

        // Fields
        private const int HIGHLIGHTS_CACHE_LENGTH = 10240;

        /// <summary>
        /// Start offset of the cached chunk window; -1 means there is no window, so the next
        /// UpdateChunksHighlight rebuilds even when not forced.
        /// </summary>
        private long _highlightsCacheOffset = -1;
        /// <summary>
        /// Pairs of origin range (A) and chunk (B) fetched for the window starting at
        /// _highlightsCacheOffset.
        /// </summary>
        private readonly List<Pair<MemoryRange, Chunk>> _highlightsCache = new List<Pair<MemoryRange, Chunk>>();
        /// <summary>
        /// When false, OnActiveHighlightsChanged hides the info frame instead of filling it.
        /// </summary>
        private bool _enableInfoFrame = true;

        // Events
        public event HexDataChangedDelegate HexDataChanged;

        public event HexOffsetChangedDelegate HexOffsetChanged;

        public event HexSelectionLengthChangeDelegate HexSelectionLengthChange;

        private HexDataViewConfiguration _config;

        // Methods
        public static void AddIgnoredLevelToInfoFrame(int level)
        {
            // The set is static, so a level added here is left out of the info frame by every
            // controller.
            _ignoredLevelsForInfoFrame.Add(level);
        }

        /// <summary>
        /// Reapplies colors to the existing regions on all three chunk levels. Each region starts
        /// with the default marker colors, which GetChunkColors may replace when the region's Tag
        /// is a MemoryRange.
        /// </summary>
        public void LoadConfiguration()
        {
            _config = ConfigurationService.GetSection<HexDataViewConfiguration>();
            ViewContent.SetConfiguration(_config);
            foreach (HexControlHighlightRegion highlight in ViewContent.GetHighlightsCategory(GetHighlightLevels()))
            {
                Color textColor = _config.FileChunkMarkerTextColor;
                Color bgColor = _config.FileChunkMarkerBgColor;
                MemoryRange memory = highlight.Tag as MemoryRange;
                if (memory != null)
                {
                    HighlightsUtil.GetChunkColors(memory, _config, ref textColor, ref bgColor);
                }
                highlight.ColorText = textColor;
                highlight.ColorBg = bgColor;
            }
        }

        public void DisplayData(Stream data)
        {
            ViewContent.Data = data;
        }

        /// <summary>
        /// Builds one link for each sorted region whose level is not in the ignored set, and uses
        /// the first link's text as the frame text; null or empty regions, or a disabled info
        /// frame, hide the frame.
        /// </summary>
        public void OnActiveHighlightsChanged(object sender, ActiveHighlightsEventArgs e)
        {
            if (e.HighlightRegions != null && e.HighlightRegions.Length > 0 && _enableInfoFrame)
            {
                List<Link> links = new List<Link>();
                foreach (HexControlHighlightRegion highlightRegion in HighlightsUtil.Sort(e.HighlightRegions))
                {
                    if (highlightRegion != null && !_ignoredLevelsForInfoFrame.Contains(highlightRegion.Level))
                    {
                        links.Add(new HexDataViewInfoFrameLink(highlightRegion));
                    }
                }

                // If every region was filtered out, neither SetInfoFrame nor HideInfoFrame is
                // called, so the frame keeps its previous state.
                if (links.Count > 0)
                {
                    string text = links[0].Text;
                    ViewContent.SetInfoFrame(e.Location, text, links);
                }
            }
            else
            {
                ViewContent.HideInfoFrame(false);
            }
        }

        public void OnDataChanged(object sender, EventArgs e)
        {
            if (HexDataChanged != null)
            {
                HexDataChanged(ViewContent.Data, ViewContent.Offset, ViewContent.SelectionLength);
            }
            // Clearing the levels and resetting the cache offset to -1 makes the next call rebuild
            // the chunk highlights for the new data, even without force.
            ClearHightlightsLevel(GetHighlightLevels());
            _highlightsCacheOffset = -1;
            UpdateChunksHighlight(false);
        }

        /// <summary>
        /// Only recolors the existing chunk regions for the new caret position; chunks are not
        /// fetched again.
        /// </summary>
        public void OnOffsetChanged(object sender, EventArgs e)
        {
            long offset = ViewContent.Offset;

            if (HexOffsetChanged != null)
            {
                HexOffsetChanged(offset);
            }

            // Update our chunks highlight levels
            UpdateActiveChunksHighlight();
        }

        /// <summary>
        /// Scrolling rebuilds highlights only when the visible area leaves the cached window.
        /// </summary>
        public void OnVisibleDataChanged(object sender, EventArgs e)
        {
            UpdateChunksHighlight(false);
        }

        public void OnSelectionChanged(object sender, EventArgs e)
        {
            if (HexSelectionLengthChange != null)
            {
                HexSelectionLengthChange(ViewContent.SelectionOffset, ViewContent.SelectionLength);
            }
            ViewContent.SetContexMenuStrip(ViewContent.SelectionLength != 0);
        }

        public void RefreshChunksHighlight()
        {
            UpdateChunksHighlight(true);
        }

        /// <summary>
        /// Returns early on empty data or data that is not a MemoryRange. Otherwise it refills the
        /// cache and all three chunk levels when forced, when there is no cache yet, or when the
        /// visible range reaches outside the cached window.
        /// </summary>
        private void UpdateChunksHighlight(bool force)
        {
            if (ViewContent.DataLength == 0)
            {
                return;
            }

            MemoryRange memory = Data as MemoryRange;
            if (memory == null)
            {
                return;
            }

            // Example: visible offset 20000 gives a window of 14880 to 25120. Scrolling to offset
            // 24700 with length 512 reaches 25212, which is at least 25120, so the window is
            // rebuilt. Offset 14000 falls before 14880 and also triggers a rebuild.
            long offset = ViewContent.VisibleDataOffset;
            int length = ViewContent.VisibleDataLength;

            // Check if the current offset and length are within the cache bounds
            if (force || _highlightsCacheOffset < 0 || offset < _highlightsCacheOffset || offset + length >= _highlightsCacheOffset + HIGHLIGHTS_CACHE_LENGTH)
            {
                // The busy flag is set only during the rebuild, and the finally block clears it
                // even if fetching the chunks throws.
                WorkspaceManager.Working = true;
                try
                {
                    _highlightsCache.Clear();
                    // Old regions are cleared first so that regions from the previous window are
                    // not left behind or added twice.
                    ViewContent.ClearHighlightsCategory(GetHighlightLevels());

                    // The window is centered on the visible offset and clamped at zero; offset
                    // 1000 gives a window of 0 to 10240.
                    _highlightsCacheOffset = Math.Max(offset - HIGHLIGHTS_CACHE_LENGTH / 2, 0);
                    _highlightsCache.AddRange(memory.GetUsingChunks(_highlightsCacheOffset, _highlightsCacheOffset + HIGHLIGHTS_CACHE_LENGTH));

                    HexControlHighlightRegionCollection colors = new HexControlHighlightRegionCollection();
                    // The default colors come from _config, while GetChunkColors and
                    // GetCustomHighlightLevel receive this freshly read section.
                    HexDataViewConfiguration config = ConfigurationService.GetSection<HexDataViewConfiguration>();
                    foreach (Pair<MemoryRange, Chunk> highlight in _highlightsCache)
                    {
                        MemoryRange origin = highlight.A;
                        Chunk chunk = highlight.B;

                        //Check if the users wants this color scheme for this selection
                        Color textColor = _config.FileChunkMarkerTextColor;
                        Color bgColor = _config.FileChunkMarkerBgColor;
                        HighlightsUtil.GetChunkColors(origin, config, ref textColor, ref bgColor);

                        string text = HighlightsUtil.GetChunkText(origin);
                        HexControlHighlightRegion highlightRegion = new HexControlHighlightRegion((int)FILE_CHUNKS_HIGHLIGHT_LEVEL, chunk.Offset, chunk.Length,
                        bgColor, textColor) { Value = text, Tag = origin };
                        // The region starts at the base level and is raised by the custom level
                        // from HighlightsUtil. Only regions that end up at base plus Level3 are
                        // recolored by UpdateActiveChunksHighlight.
                        highlightRegion.Level += (int)HighlightsUtil.GetCustomHighlightLevel(origin, config, highlightRegion);
                        colors.Add(highlightRegion);
                    }

                    ViewContent.AddHighlightRegionRange(colors);
                    // Runs after the regions are added so that the chunk under the caret shows
                    // active colors right away.
                    UpdateActiveChunksHighlight();
                }
                finally
                {
                    WorkspaceManager.Working = false;
                }
            }
        }

        /// <summary>
        /// Regions on the base plus Level3 level get the active colors if the caret lies in the
        /// half-open range from Offset to Offset plus Length, and the normal marker colors
        /// otherwise. For example, a region at 100 with length 16 covers 100 to 115, so caret 116
        /// gets normal colors. This overwrites any colors that GetChunkColors set on those regions.
        /// The view is then redrawn.
        /// </summary>
        private void UpdateActiveChunksHighlight()
        {
            // Do the active stuff
            long offset = Offset;
            foreach (HexControlHighlightRegion highlight in ViewContent.GetHighlightsCategory((int)FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level3))
            {
                if (offset >= highlight.Offset && offset < highlight.Offset + highlight.Length)
                {
                    highlight.ColorText = _config.FileChunkMarkerActiveTextColor;
                    highlight.ColorBg = _config.FileChunkMarkerActiveBgColor;
                }
                else
                {
                    highlight.ColorText = _config.FileChunkMarkerTextColor;
                    highlight.ColorBg = _config.FileChunkMarkerBgColor;
                }
            }
            ViewContent.Redraw();
        }

        /// <summary>
        /// Returns 0x050000, 0x05000A and 0x050014: the three levels that hold chunk highlights and
        /// that are cleared and rebuilt together.
        /// </summary>
        private int[] GetHighlightLevels()
        {
            return new int[] { FILE_CHUNKS_HIGHLIGHT_LEVEL, FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level2, FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level3 };
        }

        // Methods
        public void ProcessShortcutKeys(Keys keys)
        {
            // The whole key combination must match exactly, so for example Ctrl+Shift+S matches no
            // case.
            switch (keys)
            {
                case Keys.S | Keys.Control:
                    new SaveAllCommand(this).Run();
                    break;

                case Keys.C | Keys.Control:
                    new CopySelectionCommand(this).Run();
                    break;

                case Keys.F | Keys.Control:
                    // Find, Find Next and the bookmark command need the view's WorkItem to be a
                    // HexDataDisplayerWorkItem; any other type makes the cast throw.
                    new FindCommand(((HexDataDisplayerWorkItem)ViewContent.WorkItem).Controller).Run();
                    break;

                case Keys.F3:
                    new FindNextCommand(((HexDataDisplayerWorkItem)ViewContent.WorkItem).Controller).Run();
                    break;

                case Keys.B | Keys.Control:
                    new AddNewBookmarkCommand(((HexDataDisplayerWorkItem)ViewContent.WorkItem).BookmarksViewController, this).Run();
                    break;

                case Keys.G | Keys.Control:
                    new GoToCommand(this).Run();
                    break;

                case Keys.F5:
                    new JumpCommand(this, JumpCommand.JumpDirection.Forward).Run();
                    break;

                case Keys.F5 | Keys.Shift:
                    new JumpCommand(this, JumpCommand.JumpDirection.Backward).Run();
                    break;

                // These keys are listed explicitly but do nothing, just like unknown keys.
                case Keys.F4:
                case Keys.D | Keys.Control:
                case Keys.E | Keys.Control:
                default:
                    break;
            }
        }

        /// <summary>
        /// Focusing shows the info frame again; Unfocus hides it with true.
        /// </summary>
        public void Focus()
        {
            ViewContent.FocusControl();
            ViewContent.ShowInfoFrame();
        }

        public void Unfocus()
        {
            ViewContent.UnfocusControl();
            ViewContent.HideInfoFrame(true);
        }

        public void RemoveHighlight(long[] offsets, params int[] levels)
        {
            ViewContent.RemoveHighlight(offsets, levels);
        }

        public void SetOffset(long offset)
        {
            ViewContent.Offset = offset;
        }

        public void SetSelectionOffset(long selectionOffset)
        {
            ViewContent.SelectionOffset = selectionOffset;
        }

        public void SetSelectionLength(long selectionLength)
        {
            ViewContent.SelectionLength = selectionLength;
        }

        /// <summary>
        /// Enumerates lazily, so ViewContent is queried only when the caller starts iterating.
        /// </summary>
        public IEnumerable<HexControlHighlightRegion> GetHighlightsCategory(params int[] levels)
        {
            foreach (HexControlHighlightRegion region in ViewContent.GetHighlightsCategory(levels))
            {
                yield return region;
            }
        }

        public void ClearHightlightsLevel(params int[] levels)
        {
            ViewContent.ClearHighlightsCategory(levels);
        }

        public void AddHightlight(HexControlHighlightRegion hightlight)
        {
            ViewContent.AddHighlightRegion(hightlight);
        }

        public void AddHightlightRange(IEnumerable<HexControlHighlightRegion> hightlights)
        {
            ViewContent.AddHighlightRegionRange(hightlights);
        }

        public void FocusOn(long offset)
        {
            ViewContent.FocusOn(offset);
        }

        public void Redraw()
        {
            ViewContent.Redraw();
        }

        /// <summary>
        /// These evaluators report ActiveSelected when their option is on and Active when it is
        /// off, so the command item can show whether the toggle is checked.
        /// </summary>
        internal CommandItemStatus AlterToolTipStatusEvaluator(ICommandItem item)
        {
            return (_enableInfoFrame) ? CommandItemStatus.ActiveSelected : CommandItemStatus.Active;
        }

        internal CommandItemStatus AlterLineNumbersStatusEvaluator(ICommandItem item)
        {
            return (ShowLineNumbers) ? CommandItemStatus.ActiveSelected : CommandItemStatus.Active;
        }

        internal CommandItemStatus AlterStringDataStatusEvaluator(ICommandItem item)
        {
            return (ShowStringData) ? CommandItemStatus.ActiveSelected : CommandItemStatus.Active;
        }

        private static readonly HashSet<int> _ignoredLevelsForInfoFrame = new HashSet<int>();

        // Properties
        public Stream Data
        {
            get { return ViewContent.Data; }
        }

        public long Length
        {
            get { return ViewContent.DataLength; }
        }

        public long Offset
        {
            get { return ViewContent.Offset; }
        }

        public long SelectionOffset
        {
            get { return ViewContent.SelectionOffset; }
        }

        public long SelectionLength
        {
            get { return ViewContent.SelectionLength; }
        }

        public bool FocusOnHex
        {
            get { return ViewContent.FocusOnHex; }
        }

        /// <summary>
        /// Disabling hides the frame immediately. Enabling does not show it; it reappears on the
        /// next OnActiveHighlightsChanged with regions.
        /// </summary>
        public bool EnableInfoFrame
        {
            get { return _enableInfoFrame; }
            set
            {
                _enableInfoFrame = value;
                if (!value)
                {
                    ViewContent.HideInfoFrame(true);
                }
            }
        }

        public bool ShowLineNumbers
        {
            get { return ViewContent.ShowLineNumbers; }
            set { ViewContent.ShowLineNumbers = value; }
        }

        public bool ShowStringData
        {
            get { return ViewContent.ShowStringData; }
            set { ViewContent.ShowStringData = value; }
        }
    }
}
