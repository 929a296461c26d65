/*
 * Drives a hex view's content object: it loads display configuration, hands the view a data
 * stream, turns shortcut keys into commands, re-raises the view's data, offset and selection
 * changes as its own events, and manages chunk highlight regions and the hover info frame. When
 * the stream is a MemoryRange, chunk highlights are built for a window of 10240 bytes around the
 * visible data and cached. Scrolling inside that window only recolors the chunk under the caret.
 * LoadConfiguration must run before any highlight update, because those paths read the _config
 * field and only LoadConfiguration sets it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Components;
using Components.HexView;
using Components.LinksPopup;
using Data.Memory;
using Services.Configuration;
using Utils.Collections;
using Utils.Streams;
using WPFComponents.CommandStrip;
using WPFComponents.Core;
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.Commands;
using WPFComponents.Workspace;

namespace WPFComponents.DataDisplay.Hex.HexView
{
    internal class HexDataViewController : AbstractController<HexDataViewContent>
    {
        /// <summary>
        /// Base level for chunk regions; each chunk region gets this plus a HighlightLevel value,
        /// so chunk regions sit on base+0, base+10 and base+20, the three levels GetHighlightLevels
        /// returns.
        /// </summary>
        private const int FILE_CHUNKS_HIGHLIGHT_LEVEL = 327680;
        /// <summary>
        /// Width in bytes of the window whose chunks are kept in _highlightsCache;
        /// UpdateChunksHighlight starts the window 0x1400 (5120, half of this) bytes before the
        /// visible offset.
        /// </summary>
        private const int HIGHLIGHTS_CACHE_LENGTH = 10240;

        private HexDataViewConfiguration _config;
        /// <summary>
        /// Gates the info frame: OnActiveHighlightsChanged shows nothing while this is false, and
        /// the tool-tip toggle's status evaluator reads it.
        /// </summary>
        private bool _enableInfoFrame = true;

        [DllImport("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern uint SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);

        /// <summary>
        /// Raised by OnDataChanged with the stream, current offset and selection length.
        /// </summary>
        public event HexDataChangedDelegate HexDataChanged;
        /// <summary>
        /// Raised by OnOffsetChanged with the new caret offset, before the active chunk is
        /// recolored.
        /// </summary>
        public event HexOffsetChangedDelegate HexOffsetChanged;
        /// <summary>
        /// Raised by OnSelectionChanged with the selection offset and length.
        /// </summary>
        public event HexSelectionLengthChangeDelegate HexSelectionLengthChange;

        #region Public and Internal methods

        /// <summary>
        /// -1 marks the cache as invalid so the next UpdateChunksHighlight call rebuilds it;
        /// otherwise it is the start of the cached window, never negative because of the Math.Max
        /// clamp.
        /// </summary>
        private long _highlightsCacheOffset = -1; // Offset where cache is calculated
        /// <summary>
        /// Each pair is a chunk's MemoryRange and its Chunk placement; the list is cleared and
        /// refilled as a whole on each rebuild, never patched.
        /// </summary>
        private readonly List<Pair<MemoryRange, Chunk>> _highlightsCache = new List<Pair<MemoryRange, Chunk>>(); // Cache used in UpdateChunksHighlight()

        /// <summary>
        /// Loads the last Configuration.
        /// </summary>
        public void LoadConfiguration()
        {
            // Fetched from the configuration service on each call, so calling this again after
            // settings change picks up new marker colors.
            _config = ConfigurationService.GetSection<HexDataViewConfiguration>();
            ViewContent.SetConfiguration(_config);

            // Recolors regions already on the three chunk levels so a configuration change shows
            // without a rebuild; each starts from the default marker colors, and HighlightsUtil
            // may override them when its Tag is a MemoryRange.
            foreach (var region in ViewContent.GetHighlightsCategory(GetHighlightLevels()))
            {
                var txtColor = _config.FileChunkMarkerTextColor;
                var bgColor = _config.FileChunkMarkerBgColor;

                var range = region.Tag as MemoryRange;
                if (range != null)
                {
                    HighlightsUtil.GetChunkColors(range, _config, ref txtColor, ref bgColor);                    
                }

                region.ColorText = txtColor;
                region.ColorBg = bgColor;
            }
        }

        /// <summary>
        /// Displays data stream.
        /// </summary>
        public void DisplayData(Stream data)
        {
            ViewContent.Data = data;
        }

        /// <summary>
        /// Processes specified shortcut key.
        /// </summary>
        public void ProcessShortcutKeys(System.Windows.Forms.Keys keys)
        {
            // Matches exact key combinations, so extra modifiers (Ctrl+Shift+C, for instance) fall
            // to default and do nothing; each match builds a fresh command and runs it at once.
            switch (keys)
            {
                case Keys.Control | Keys.Shift | Keys.S:
                    {
                        var cmd = new SaveAllCommand(this);
                        cmd.Run();
                    }
                    break;
                case Keys.Control | Keys.C:
                    {
                        var cmd = new CopySelectionCommand(this);
                        cmd.Run();
                    }
                    break;
                case Keys.Control | Keys.F:
                    {
                        // The work item is cast with as, so if ViewContent.WorkItem is not a
                        // HexDataDisplayerWorkItem this line throws NullReferenceException; the F3
                        // and Ctrl+B cases share that requirement.
                        var cmd = new FindCommand((ViewContent.WorkItem as HexDataDisplayerWorkItem).Controller);
                        cmd.Run();
                    }
                    break;
                case Keys.F3:
                    {
                        var cmd = new FindNextCommand((ViewContent.WorkItem as HexDataDisplayerWorkItem).Controller);
                        cmd.Run();
                    }
                    break;
                case Keys.Control | Keys.B:
                    {
                        var cmd = new AddNewBookmarkCommand((ViewContent.WorkItem as HexDataDisplayerWorkItem).BookmarksViewController, this);
                        cmd.Run();
                    }
                    break;
                case Keys.Control | Keys.G:
                    {
                        var cmd = new GoToCommand(this);
                        cmd.Run();
                    }
                    break;
                case Keys.F5:
                    {
                        // F5 and Shift+F5 use the same command type and differ only in direction.
                        var cmd = new JumpCommand(this, JumpCommand.JumpDirection.Forward);
                        cmd.Run();
                    }
                    break;
                case Keys.Shift | Keys.F5:
                    {
                        var cmd = new JumpCommand(this, JumpCommand.JumpDirection.Backward);
                        cmd.Run();
                    }
                    break;
                default:
                    {
                        break;                        
                    }
            }
        }

        

        /// <summary>
        /// Gives focus to control.
        /// </summary>
        public void Focus()
        {
            ViewContent.FocusControl();
            ViewContent.ShowInfoFrame();
        }

        /// <summary>
        /// Unfocus control.
        /// </summary>
        public void Unfocus()
        {
            ViewContent.UnfocusControl();
            // Hides the frame with the same argument the EnableInfoFrame setter uses when
            // disabling.
            ViewContent.HideInfoFrame(true);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets data stream.
        /// </summary>
        public Stream Data
        {
            get { return ViewContent.Data; }
        }

        /// <summary>
        /// Gets data stream length.
        /// </summary>
        public long Length
        {
            get { return ViewContent.DataLength; }
        }

        /// <summary>
        /// Gets current offset.
        /// </summary>
        public long Offset
        {
            get { return ViewContent.Offset; }
        }

        /// <summary>
        /// Gets selection offset.
        /// </summary>
        public long SelectionOffset
        {
            get { return ViewContent.SelectionOffset; }
        }

        /// <summary>
        /// Gets selection length.
        /// </summary>
        public long SelectionLength
        {
            get { return ViewContent.SelectionLength; }
        }

        /// <summary>
        /// Gets whether hex control has focus.
        /// </summary>
        public bool FocusOnHex
        {
            get { return ViewContent.FocusOnHex; }
        }

        /// <summary>
        /// Gets or sets whether to show info frame.
        /// </summary>
        public bool EnableInfoFrame
        {
            get { return _enableInfoFrame; }
            set
            {
                _enableInfoFrame = value;
                // Only disabling acts at once by hiding the frame; enabling just lets the next
                // OnActiveHighlightsChanged show it.
                if (!value)
                {
                    ViewContent.HideInfoFrame(true);                    
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to show line numbers.
        /// </summary>
        public bool ShowLineNumbers
        {
            get { return ViewContent.ShowLineNumbers; }
            set { ViewContent.ShowLineNumbers = value; }
        }

        /// <summary>
        /// Gets or sets whether to show string data.
        /// </summary>
        public bool ShowStringData
        {
            get { return ViewContent.ShowStringData; }
            set { ViewContent.ShowStringData = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when data changed.
        /// </summary>
        public void OnDataChanged(object sender, EventArgs e)
        {
            if (HexDataChanged != null)
            {
                // Arguments are read from ViewContent when the event is raised, so handlers see
                // the new stream with its current offset and selection length.
                HexDataChanged(ViewContent.Data, ViewContent.Offset, ViewContent.SelectionLength);
            }

            // Old chunk regions describe the previous data, so they are dropped;
            // _highlightsCacheOffset is reset so the highlights are rebuilt for the new data.
            ClearHightlightsLevel(GetHighlightLevels());
            _highlightsCacheOffset = -1;
            UpdateChunksHighlight(false);
        }

        /// <summary>
        /// Called when offset changed.
        /// </summary>
        public void OnOffsetChanged(object sender, EventArgs e)
        {
            long offset = ViewContent.Offset;

            if (HexOffsetChanged != null)
            {
                HexOffsetChanged(offset);
            }

            // Only recolors the existing Level3 chunk regions; moving the caret never rebuilds the
            // cache.
            UpdateActiveChunksHighlight();
        }

        /// <summary>
        /// Called when visible data changed.
        /// </summary>
        public void OnVisibleDataChanged(object sender, EventArgs e)
        {            
            // Not forced, so the cache is rebuilt only when the new visible range leaves the
            // cached window.
            UpdateChunksHighlight(false);
        }

        /// <summary>
        /// Called when selection changed
        /// </summary>
        public void OnSelectionChanged(object sender, EventArgs e)
        {
            if (HexSelectionLengthChange != null)
            {
                HexSelectionLengthChange(ViewContent.SelectionOffset, ViewContent.SelectionLength);
            }

            // Which menu is set depends only on whether anything is selected; a zero-length
            // selection passes false.
            ViewContent.SetContexMenuStrip(ViewContent.SelectionLength != 0);
        }

        #endregion        

        #region Highlights

        /// <summary>
        /// Updates chunks highlighting without clearing highlights.
        /// </summary>
        public void RefreshChunksHighlight()
        {
            // Forcing bypasses the window test, so regions are rebuilt even when the visible range
            // is still inside the cache.
            UpdateChunksHighlight(true);
        }

        /// <summary>
        /// Updates chunks highlighting.
        /// </summary>
        private void UpdateChunksHighlight(bool force)
        {
            // Empty data, or a stream that is not a MemoryRange, leaves the existing chunk regions
            // and the cache untouched.
            if (ViewContent.DataLength == 0)
            {
                return;
            }            

            var range = this.Data as MemoryRange;
            if (range == null)
            {
                return;
            }

            var offset = ViewContent.VisibleDataOffset;
            var length = ViewContent.VisibleDataLength;

            // Example: visible offset 20000 with length 512 gives a cache start of 14880 and a
            // window end of 25120; scrolling to 24700 makes 25212 >= 25120 and rebuilds, as does
            // any offset below 14880, while offsets in between reuse the cache.
            if (force || _highlightsCacheOffset < 0 || offset < _highlightsCacheOffset || (offset + length) >= _highlightsCacheOffset + HIGHLIGHTS_CACHE_LENGTH) // 10K
            {
                // The Working flag covers the rebuild and is reset in finally, so it clears even
                // if fetching chunks or adding regions throws.
                WorkspaceManager.Working = true;
                try
                {
                    // Update cache
                    _highlightsCache.Clear();

                    // Clears the three chunk levels before adding, so regions from the previous
                    // window do not pile up; other highlight levels are left alone.
                    ViewContent.ClearHighlightsCategory(GetHighlightLevels());
                    // The window starts half its width before the visible offset and is clamped to
                    // 0 near the start, e.g. offset 3000 gives start 0 and a window of 0 to 10240.
                    _highlightsCacheOffset = Math.Max(offset - 0x1400, 0);
                    _highlightsCache.AddRange(range.GetUsingChunks(_highlightsCacheOffset, _highlightsCacheOffset + HIGHLIGHTS_CACHE_LENGTH)); // 10K

                    var regions = new HexControlHighlightRegionCollection();
                    // Default colors come from the _config field while GetChunkColors gets this
                    // freshly fetched section, so _config must already be set by LoadConfiguration
                    // or this loop throws.
                    var config = ConfigurationService.GetSection<HexDataViewConfiguration>();
                    foreach (Pair<MemoryRange, Chunk> chunk in _highlightsCache)
                    {
                        MemoryRange chunkRange = chunk.A;
                        Chunk chunkInfo = chunk.B;

                        System.Drawing.Color chunkColor = _config.FileChunkMarkerTextColor;
                        System.Drawing.Color background = _config.FileChunkMarkerBgColor;
                        HighlightsUtil.GetChunkColors(chunkRange, config, ref chunkColor, ref background);

                        string chunkText = HighlightsUtil.GetChunkText(chunkRange);

                        var region = new HexControlHighlightRegion(FILE_CHUNKS_HIGHLIGHT_LEVEL, chunkInfo.Offset, chunkInfo.Length, background, chunkColor);
                        // Value becomes the info-frame link text, and Tag keeps the MemoryRange so
                        // LoadConfiguration can recolor the region and the link can take its icon
                        // and action from it.
                        region.Value = chunkText;
                        region.Tag = chunkRange;
                        // The final level is the base plus the custom level HighlightsUtil picks
                        // for this chunk, e.g. base+20 when it returns Level3; only regions on
                        // base+20 take part in active-chunk coloring.
                        region.Level = region.Level + (int) HighlightsUtil.GetCustomHighlightLevel(chunkRange, config, region);

                        regions.Add(region);
                    }
                    ViewContent.AddHighlightRegionRange(regions);
                    // Applies active colors to the new regions and redraws, so the rebuilt view
                    // matches the current caret at once.
                    UpdateActiveChunksHighlight();
                }
                finally
                {
                    WorkspaceManager.Working = false;
                }
            }
        }

        /// <summary>
        /// Updates active chunks highlight.
        /// </summary>
        private void UpdateActiveChunksHighlight()
        {
            var offset = Offset;
            // A Level3 region is active when the offset lies in its half-open span, e.g. a region
            // at 100 of length 16 is active for offsets 100 through 115.
            foreach (var region in ViewContent.GetHighlightsCategory(new int[] { FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level3 }))
            {
                if (offset >= region.Offset && offset < region.Offset + region.Length)
                {
                    region.ColorText = _config.FileChunkMarkerActiveTextColor;
                    region.ColorBg = _config.FileChunkMarkerActiveBgColor;
                }
                else
                {
                    region.ColorText = _config.FileChunkMarkerTextColor;
                    region.ColorBg = _config.FileChunkMarkerBgColor;
                }
            }

            // Redraws even when no region changed color.
            ViewContent.Redraw();
        }

        /// <summary>
        /// Gets highlight levels.
        /// </summary>
        private int[] GetHighlightLevels()
        {
            // Returns every chunk level, so callers can clear or recolor all chunk regions as a
            // group.
            return new int[] { FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level1, FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level2, FILE_CHUNKS_HIGHLIGHT_LEVEL + (int)HighlightLevel.Level3 };
        }

        #endregion

        /// <summary>
        /// Offsets added to FILE_CHUNKS_HIGHLIGHT_LEVEL that split chunk regions into three levels
        /// ten apart.
        /// </summary>
        public enum HighlightLevel
        {
            Level1 = 0,
            Level2 = 10,
            Level3 = 20
        }

        #region Info Frame

        /// <summary>
        /// Static, so a level added through AddIgnoredLevelToInfoFrame hides regions from the info
        /// frame in every controller instance; nothing removes a level, and adding one twice has no
        /// effect.
        /// </summary>
        private static readonly HashSet<int> _ignoredLevelsForInfoFrame = new HashSet<int>();
        
        /// <summary>
        /// Called when the list of active highlights changed.
        /// </summary>
        public void OnActiveHighlightsChanged(object sender, ActiveHighlightsEventArgs e)
        {
            // Don't disturb if disabled
            if (e.HighlightRegions != null && e.HighlightRegions.Length > 0 && _enableInfoFrame)
            {
                var links = new List<Link>();
                // Sorting comes first, so the first link that survives filtering follows
                // HighlightsUtil's order, and its text titles the frame.
                var sortedRegions = HighlightsUtil.Sort(e.HighlightRegions);
                foreach (var region in sortedRegions)
                {
                    if (region != null && !_ignoredLevelsForInfoFrame.Contains(region.Level)) 
                    {
                        links.Add(new HexDataViewInfoFrameLink(region));
                    }
                }

                // When every region is null or on an ignored level, the frame is neither updated
                // nor hidden and keeps what it showed before.
                if (links.Count > 0)
                {
                    string infoFrame = links[0].Text;
                    ViewContent.SetInfoFrame(e.Location, infoFrame, links);
                }
            }
            else
            {   
                // Reached when there are no active highlights or the frame is disabled.
                ViewContent.HideInfoFrame(false);
            }
        }

        /// <summary>
        /// Gets alter highlights tool tip (this method is called by alter manager to determine tool tip status).
        /// </summary>
        internal CommandItemStatus AlterToolTipStatusEvaluator(ICommandItem item)
        {
            // Maps the toggle state to the button state, Active when off and ActiveSelected when
            // on; the line-number and string-data evaluators below follow the same rule.
            if (!_enableInfoFrame)
            {
                return CommandItemStatus.Active;
            }

            return CommandItemStatus.ActiveSelected;
        }

        internal CommandItemStatus AlterLineNumbersStatusEvaluator(ICommandItem item)
        {            
            if (!ShowLineNumbers)
            {
                return CommandItemStatus.Active;
            }

            return CommandItemStatus.ActiveSelected;
        }

        internal CommandItemStatus AlterStringDataStatusEvaluator(ICommandItem item)
        {            
            if (!ShowStringData)
            {
                return CommandItemStatus.Active;
            }

            return CommandItemStatus.ActiveSelected;
        }

        public static void AddIgnoredLevelToInfoFrame(int level)
        {
            _ignoredLevelsForInfoFrame.Add(level);
        }

        #endregion

        #region Hex Data View Controller Manipulation

        /// <summary>
        /// Removes highlight.
        /// </summary>
        public void RemoveHighlight(long[] offsets, params int[] levels)
        {
            ViewContent.RemoveHighlight(offsets, levels);
        }

        /// <summary>
        /// Sets data offset.
        /// </summary>        
        public void SetOffset(long offset)
        {
            ViewContent.Offset = offset;
        }
        

        /// <summary>
        /// Gets highlight regions.
        /// </summary>
        public IEnumerable<HexControlHighlightRegion> GetHighlightsCategory(params int[] levels)
        {
            // An iterator, so the view is queried only when the caller enumerates, and again on
            // each new enumeration.
            foreach (var region in ViewContent.GetHighlightsCategory(levels))
            {
                yield return region;
            }
        }

        /// <summary>
        /// Sets selection offset.
        /// </summary>
        public void SetSelectionOffset(long selectionOffset)
        {
            ViewContent.SelectionOffset = selectionOffset;
        }

        /// <summary>
        /// Sets selection length.
        /// </summary>        
        public void SetSelectionLength(long selectionLength)
        {
            ViewContent.SelectionLength = selectionLength;
        }

        /// <summary>
        /// Clear highlights level
        /// </summary>
        public void ClearHightlightsLevel(params int[] levels)
        {
            ViewContent.ClearHighlightsCategory(levels);
        }

        /// <summary>
        /// Add highlight
        /// </summary>
        public void AddHightlight(HexControlHighlightRegion hightlight)
        {
            ViewContent.AddHighlightRegion(hightlight);
        }

        /// <summary>
        /// Add highlight range
        /// </summary>
        public void AddHightlightRange(IEnumerable<HexControlHighlightRegion> hightlights)
        {
            ViewContent.AddHighlightRegionRange(hightlights);
        }

        /// <summary>
        /// Makes hex content focused on offset
        /// </summary>
        /// <param name="offset">Offset</param>
        public void FocusOn(long offset)
        {
            ViewContent.FocusOn(offset);
        }

        #endregion

        #region Public methods

        public void Redraw()
        {
            ViewContent.Redraw();
        }

        #endregion

    }
}
