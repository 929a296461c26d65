/*
 * Shows a Stream as a scrollable hex view with an address column, a column of hex byte pairs and a
 * column of printable characters, plus a caret, a selection, colored highlight regions and two
 * splitters the user can drag. UpdateRectFrames derives every frame and the bytes-per-row and row
 * counts from the measured size of one font cell. The scroll value times bytes per row gives the
 * visible window, and OnPaint reads that window from the stream into a buffer and paints it.
 * Keyboard and mouse input move the current offset and the selection through SetPosition and
 * UpdateSelection, which repaint only the rows they touch and scroll when the target leaves the
 * window. Highlights sit in one list ordered by offset; painting maps the ones in view, plus the
 * selection, to a per-byte color table, and hovering raises a delayed event listing the regions
 * under the cursor.
 */
namespace Components.HexView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Common.Resources;
    using Services.Logger;


    /// <summary>
    /// Layout state (the frame rectangles, _hexBytesPerRow and _hexByteRows) is only valid after
    /// UpdateRectFrames, so anything that changes sizes, the font, the border or which columns show
    /// must run it before the next paint.
    /// </summary>
    public class HexViewControl : UserControl
    {
        #region Misc.

        /// <summary>
        /// Top-left of the cell in the inactive pane where the data mark was last placed.
        /// PointF.Empty means no mark, and the invalidation code then uses Rectangle.Empty.
        /// </summary>
        private PointF _markerPosition = PointF.Empty;
        /// <summary>
        /// Pixel width of that mark, kept so the old mark is erased at its own width after focus
        /// switches between the hex and string panes.
        /// </summary>
        private int _markerSize;

        /// <summary>
        /// Window bounds in bytes: the start is inclusive and the end exclusive, recomputed from
        /// the scroll value by UpdateVisibleData.
        /// </summary>
        private long _startByteOffset;
        private long _endByteOffset;
        /// <summary>
        /// Caret byte. SetPosition clamps it to 0 through _dataLength, so it may sit one past the
        /// last byte.
        /// </summary>
        private long _currentByteOffset;
        /// <summary>
        /// True while the native caret exists; ShowCaret and HideCaret test it so the caret is
        /// never created or destroyed twice.
        /// </summary>
        private bool _caretVisible;

        private Stream _data;
        /// <summary>
        /// Stream length read once when Data is set; later growth of the stream is not picked up.
        /// </summary>
        private long _dataLength;

        private bool _drawAddress = true;
        private bool _drawStringData = true;
        private bool _drawSplitters = true;
        private bool _drawVerticalScroll;
        private bool _hexFixedWidth;
        /// <summary>
        /// Recomputed from the hex frame width by UpdateRectFrames unless _hexFixedWidth is set, so
        /// 16 only holds until the first layout.
        /// </summary>
        private int _hexBytesPerRow = 16;
        /// <summary>
        /// Number of whole text rows that fit in the hex frame's height.
        /// </summary>
        private int _hexByteRows = 16;
        private bool _hexUpperCase = true;
        /// <summary>
        /// Number of hex digits shown per address; splitter dragging keeps it between
        /// LINE_NUMBER_SIZE_MINIMUM and LINE_NUMBER_SIZE_MAXIMUM.
        /// </summary>
        private int _addressSize = ADDRESS_SIZE_DEFAULT;

        /// <summary>
        /// Copy of the visible window's bytes, reloaded only when its length or start offset
        /// differs from the window being painted.
        /// </summary>
        private byte[] _windowBuffer;
        private long _windowBufferOffset;
        private bool _displaySpecialBytesAsSpace;

        /// <summary>
        /// Typographic format with trailing spaces measured, so measuring and drawing add no
        /// padding and a space has a real width.
        /// </summary>
        private readonly StringFormat _stringFormat;
        private Font _font = new Font("Courier New", 11f, FontStyle.Regular, GraphicsUnit.Point, 0);
        /// <summary>
        /// Width and height of one character cell, both rounded up; every pixel-to-byte conversion
        /// multiplies or divides by it.
        /// </summary>
        private SizeF _charSize;
        private BorderStyle _borderStyle;

        private Color _addressColor = Color.Gray;
        private Color _hexDataColor = Color.DarkBlue;
        private Color _stringDataColor = Color.Black;
        private Color _seperatingLinesColor = Color.Black;
        private Color _selectionColor = Color.Black;
        private Color _selectionTextColor = Color.Yellow;

        private readonly VScrollBar _verticalScrollBar;
        /// <summary>
        /// Scroll values count rows, not bytes. They are long here and cast to int when pushed into
        /// the VScrollBar.
        /// </summary>
        private long _verticalScrollMaxValue;
        private long _verticalScrollCurrentValue;

        /// <summary>
        /// Selection anchor; the selection runs from here to anchor plus _selectionLength.
        /// </summary>
        private long _selectionStartOffset;
        /// <summary>
        /// Signed: negative when the selection was extended backwards from the anchor.
        /// GetActiveHighlights normalizes it with Min and Abs.
        /// </summary>
        private long _selectionLength;

        /// <summary>
        /// True from a left press in the data area until the button is released; it suppresses the
        /// caret and drives the autoscroll timer.
        /// </summary>
        private bool _mouseDown;
        private bool _mouseDraggingLineNumbersHexSplitter;
        private bool _mouseDraggingHexStringSplitter;
        /// <summary>
        /// Tracks the Shift key between key down and key up so KeyboardScroll and clicks extend the
        /// selection instead of collapsing it.
        /// </summary>
        private bool _shiftDown;
        /// <summary>
        /// Set by the Offset setter; the next key or click first turns the current offset into a
        /// fresh empty selection anchor.
        /// </summary>
        private bool _staticSelection;

        /// <summary>
        /// Client area minus the border and, when shown, the scroll bar; painting is clipped to it.
        /// </summary>
        private Rectangle _rectContentFrame;
        private Rectangle _rectAddressFrame;
        private Rectangle _rectHexDataFrame;
        private Rectangle _rectStringDataFrame;
        private Rectangle _rectAddressHexSplitterFrame;
        private Rectangle _rectHexStringSplitterFrame;
        /// <summary>
        /// Narrow strips centered inside the splitter frames; only these start a splitter drag.
        /// </summary>
        private Rectangle _rectAddressHexSplitterDragFrame;
        private Rectangle _rectHexStringSplitterDragFrame;

        /// <summary>
        /// Hex frame width chosen by dragging the hex/string splitter. Zero means the width is
        /// computed automatically.
        /// </summary>
        private int _userHexDataFrameWidth;

        #endregion

        #region Consts

        /// <summary>
        /// Caret width in pixels.
        /// </summary>
        private const int CARET_SIZE = 2;
        /// <summary>
        /// Pen width of the underline drawn under the matching byte in the inactive pane;
        /// invalidation uses twice this as its height.
        /// </summary>
        private const int DATA_MARK_SIZE = 2;
        private const int MARGIN_LEFT = 5;
        private const int MARGIN_TOP = 2;
        /// <summary>
        /// Drawn in the string column for bytes outside printable ASCII.
        /// </summary>
        private const string UNKNOWN_BYTE_STRING = ".";

        /// <summary>
        /// Most regions collected under the cursor for one ActiveHighlightsChanged event.
        /// </summary>
        private const int ACTIVE_HIGHLIGHTS_LIMIT = 10;

        private const int ADDRESS_SIZE_DEFAULT = 8;

        private const int LINE_NUMBER_SIZE_MINIMUM = 4; // I.e. four digits for the line number should be displayed
        private const int LINE_NUMBER_SIZE_MAXIMUM = 10; // I.e. 10 digits for the line number should be displayed

        /// <summary>
        /// Also used as the gap between the address and hex frames and in the available-width
        /// calculation of UpdateRectFrames and UpdateHexStringSplitter.
        /// </summary>
        private const int SPLITTER_WIDTH = 20; // Changes this size might require changes in several calculations
        /// <summary>
        /// The drag strip starts (SPLITTER_WIDTH - SPLITTER_DRAG_WIDTH) / 2 = 7 pixels into a
        /// splitter frame.
        /// </summary>
        private const int SPLITTER_DRAG_WIDTH = 6; // I.e. three pixels before and three after the seperator line.

        #endregion

        #region Constructor and Overrides

        public HexViewControl()
        {
            // These actions have to be done in constructor because of "readonly"
            _verticalScrollBar = new VScrollBar { LargeChange = 1 };
            // Scroll bar events are translated into row scrolls by OnVerticalScroll, which writes
            // back the value actually reached.
            _verticalScrollBar.Scroll += OnVerticalScroll;

            _stringFormat = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces };

            // Refresh the _charSize from graphics
            _charSize = CalculateCharSize();

            // With UserPaint and AllPaintingInWmPaint the control paints everything itself in
            // OnPaint and OnPaintBackground; double buffering avoids flicker, and ResizeRedraw
            // repaints the whole control on resize.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // _timer is a field initializer, so it exists before this body runs. Its ticks
            // re-check the selection against the current mouse position while the button is held,
            // which keeps the selection growing and scrolling even if the mouse stops moving.
            _timer.Interval = 10; // 10 milliseconds between timer pulses
            _timer.Tick += OnTimerTick;

            // Each tick of this timer raises ActiveHighlightsChanged once and stops it, making the
            // event a delayed notification.
            _highlightsDelayTimer.Tick += OnHighlightsTimer;
        }

        /// <summary>
        /// Stops the autoscroll timer if it is running and disposes it before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_timer.Enabled)
                    _timer.Stop();

                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Caret

        #region Imports
        /// <summary>
        /// Win32 keeps one system caret per thread, so these calls create, show, move and destroy a
        /// caret that belongs to whichever window last created it.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, EntryPoint = "CreateCaret")]
        private static extern bool NativeCreateCaret(IntPtr hWnd, IntPtr hBitmap, int width, int height);

        [DllImport("user32.dll", SetLastError = true, EntryPoint = "ShowCaret")]
        private static extern bool NativeShowCaret(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true, EntryPoint = "DestroyCaret")]
        private static extern bool NativeDestroyCaret();

        [DllImport("user32.dll", SetLastError = true, EntryPoint = "SetCaretPos")]
        private static extern bool NativeSetCaretPos(int x, int y);

        /// <summary>
        /// The system caret is Win32's. Elsewhere (Mono on Linux has no user32) the caret calls
        /// below do nothing, and the view works without a blinking caret; the data mark is still
        /// drawn.
        /// </summary>
        private static readonly bool HasWin32Caret = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Each wrapper returns false without touching user32 when HasWin32Caret is false, so
        /// callers need no platform checks.
        /// </summary>
        protected static bool CreateCaret(IntPtr hWnd, IntPtr hBitmap, int width, int height)
        {
            return HasWin32Caret && NativeCreateCaret(hWnd, hBitmap, width, height);
        }

        protected static bool ShowCaret(IntPtr hWnd)
        {
            return HasWin32Caret && NativeShowCaret(hWnd);
        }

        protected static bool DestroyCaret()
        {
            return HasWin32Caret && NativeDestroyCaret();
        }

        protected static bool SetCaretPos(int x, int y)
        {
            return HasWin32Caret && NativeSetCaretPos(x, y);
        }
        #endregion

        /// <summary>
        /// Returns early with no data, when the caret already exists, or during a mouse drag, where
        /// the selection replaces the caret. _caretVisible is set before UpdateCaret runs because
        /// UpdateCaret returns early, or calls back into ShowCaret, while it is false. The caret is
        /// one cell high and CARET_SIZE wide and is positioned before it is shown.
        /// </summary>
        private void ShowCaret()
        {
            if (_data == null || _dataLength == 0 || _caretVisible || _mouseDown)
                return;

            _caretVisible = true;
            CreateCaret(Handle, IntPtr.Zero, CARET_SIZE, (int)_charSize.Height);
            UpdateCaret();
            ShowCaret(Handle);
        }

        /// <summary>
        /// Destroys the native caret and invalidates the strip where the data mark was drawn: it
        /// starts 2 pixels above the cell bottom and is DATA_MARK_SIZE * 2 high. DrawDataMark skips
        /// drawing while _caretVisible is false, so the next paint erases the mark.
        /// </summary>
        private void HideCaret()
        {
            if (!_caretVisible)
                return;

            _ = DestroyCaret();
            _caretVisible = false;

            // Remove last data mark
            var dataMark = _markerPosition == PointF.Empty ? Rectangle.Empty : new Rectangle((int)Math.Floor(_markerPosition.X), (int)Math.Floor(_markerPosition.Y + _charSize.Height - 2), _markerSize, DATA_MARK_SIZE * 2);
            this.Invalidate(dataMark);

            _markerPosition = PointF.Empty;
        }

        /// <summary>
        /// Creates the caret when the current byte lies in the window and nothing is selected, then
        /// places the caret in the focused pane and the data mark under the same byte in the other
        /// pane. Example with 16 bytes per row: start 16 and current 37 give relative byte 21,
        /// position (5, 1), so the hex caret goes at hex frame X + 15 cells and one row down.
        /// </summary>
        private void UpdateCaret()
        {
            if (!_caretVisible && _currentByteOffset >= _startByteOffset && _currentByteOffset <= _endByteOffset && _selectionLength == 0)
                // we have data to show so create and show the caret
                ShowCaret();

            // With no caret or no data there is nothing to position.
            if (!_caretVisible || _data == null || _dataLength == 0)
                return;

            var activeDataLocation = FocusOnHex ?
                GetHexDataBytePointF(GetBytePosition((int)(_currentByteOffset - _startByteOffset))) :
                GetStringDataBytePointF(GetBytePosition((int)(_currentByteOffset - _startByteOffset)));
            var inActiveDataLocation = FocusOnHex ?
                GetStringDataBytePointF(GetBytePosition((int)(_currentByteOffset - _startByteOffset))) :
                GetHexDataBytePointF(GetBytePosition((int)(_currentByteOffset - _startByteOffset)));

            // The caret is only kept while the byte's row starts between the top margin and the
            // content height; otherwise it is hidden.
            if (activeDataLocation.Y >= MARGIN_TOP && activeDataLocation.Y < _rectContentFrame.Height)
            {
                if (!_caretVisible)
                {
                    // We need to recreate a new caret since this is right after the control got focus
                    _ = CreateCaret(Handle, IntPtr.Zero, CARET_SIZE, (int)_charSize.Height);
                    ShowCaret(Handle);
                    _caretVisible = true;
                }

                // The mark under a string cell is one cell wide minus a pixel, the mark under a
                // hex pair two cells minus two pixels; with 9-pixel cells that is 8 or 16 pixels.
                var markerSize = (int)(FocusOnHex ? (_charSize.Width - 1f) : ((_charSize.Width - 1f) * 2));

                // Both the old and the new mark areas are invalidated so the old underline is
                // erased and DrawDataMark draws the new one.
                var oldDataMark = _markerPosition == PointF.Empty ? Rectangle.Empty : new Rectangle((int)Math.Floor(_markerPosition.X), (int)Math.Floor(_markerPosition.Y + _charSize.Height - 2), _markerSize, DATA_MARK_SIZE * 2);
                var newDataMark = new Rectangle((int)Math.Floor(inActiveDataLocation.X), (int)Math.Floor(inActiveDataLocation.Y + _charSize.Height - 2), markerSize, DATA_MARK_SIZE * 2);

                // SetCaretPos takes client coordinates of the window that owns the caret.
                SetCaretPos((int)activeDataLocation.X, (int)activeDataLocation.Y);
                _markerPosition = inActiveDataLocation;
                _markerSize = markerSize;

                Invalidate(oldDataMark);
                Invalidate(newDataMark);
            }
            else
            {
                HideCaret();
                _caretVisible = false;
                _markerPosition = PointF.Empty;
            }
        }


        /// <summary>
        /// Moves the caret to the byte under a click and gives focus to the pane that was clicked.
        /// Clicks on the address column or splitters change nothing, and nothing happens without
        /// data.
        /// </summary>
        private void SetCaretPosition(Point p)
        {
            if (_data == null || _dataLength == 0)
                return;

            if (_rectHexDataFrame.Contains(p))
            {
                FocusOnHex = true;
                SetPosition(GetHexDataByteOffset(p));
                if (!_caretVisible)
                    ShowCaret();
                UpdateCaret();
            }
            else if (_rectStringDataFrame.Contains(p))
            {
                FocusOnHex = false;
                if (!_caretVisible)
                    ShowCaret();
                SetPosition(GetStringDataByteOffset(p));
                UpdateCaret();
            }
        }
        #endregion

        #endregion

        #region Drawing

        #region Handlers
        /// <summary>
        /// Everything outside the content frame is removed from the clip so the border and scroll
        /// bar area stay untouched. UpdateVisibleData runs first so the window offsets match the
        /// current scroll value, and the data mark is drawn last so it lies on top of the cell
        /// backgrounds.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_data != null)
            {
                var region = new Region(ClientRectangle);
                region.Exclude(_rectContentFrame);
                e.Graphics.ExcludeClip(region);

                UpdateVisibleData();
                // We draw only if we actually have data to show
                DrawAddressArea(e.Graphics, e.ClipRectangle, _startByteOffset, _endByteOffset);
                DrawHexStringArea(e.Graphics, e.ClipRectangle, _startByteOffset, _endByteOffset);
                DrawSplittersArea(e.Graphics, e.ClipRectangle);
                DrawDataMark(e.Graphics, e.ClipRectangle);
            }

            // Calling the base class OnPaint
            base.OnPaint(e);
        }

        /// <summary>
        /// Fills the invalid area with BackColor, then draws a sunken 3D or a single black border;
        /// BorderStyle.None draws no border.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (Brush brush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(brush, e.ClipRectangle);

            switch (_borderStyle)
            {
                case BorderStyle.Fixed3D:
                    ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
                    break;
                case BorderStyle.FixedSingle:
                    ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
                    break;
            }
        }
        #endregion

        #region Draw Methods

        /// <summary>
        /// Draws one address per row of the window. lines = ceil((end - start) / bytes per row); a
        /// window of 40 bytes from 0 with 16 per row gives 3 lines, addresses 0, 0x10 and 0x20.
        /// </summary>
        private void DrawAddressArea(Graphics g, Rectangle drawArea, long startByte, long endByte)
        {
            if (!_drawAddress || !drawArea.IntersectsWith(_rectAddressFrame))
                return;

            var lines = (int)Math.Ceiling((endByte - startByte) / (double)_hexBytesPerRow);

            for (var line = 0; line < lines; line++)
            {
                var address = startByte + _hexBytesPerRow * line;

                var top = line * _charSize.Height + _rectAddressFrame.Y;

                var p = new PointF(_rectAddressFrame.X, top);
                var lineRectangle = new Rectangle((int)Math.Floor(p.X), (int)Math.Floor(p.Y), _rectAddressFrame.Width, (int)Math.Ceiling(_charSize.Height));

                // Rows outside the clip rectangle are skipped.
                if (!drawArea.IntersectsWith(lineRectangle))
                    continue;
                // The address is uppercase hex, left-padded with zeros to _addressSize digits; a
                // longer address keeps only its last _addressSize digits. With size 8, 0x1A0
                // becomes 000001A0 and 0x123456789 becomes 23456789.
                var addressStringValue = address.ToString("X");
                var fillAdrressLen = Math.Min(addressStringValue.Length, _addressSize);

                addressStringValue = new string('0', Math.Max(_addressSize - addressStringValue.Length, 0)) +
                                     addressStringValue.Substring(addressStringValue.Length - fillAdrressLen, fillAdrressLen);
                using (Brush brush = new SolidBrush(_addressColor))
                    g.DrawString(addressStringValue, _font, brush, p, _stringFormat);
            }
        }

        /// <summary>
        /// Paints the hex and string cells of the window from startByte (inclusive) to endByte
        /// (exclusive), coloring each byte from the highlight table built by GetActiveHighlights,
        /// where the selection counts as one more highlight.
        /// </summary>
        private void DrawHexStringArea(Graphics g, Rectangle drawArea, long startByte, long endByte)
        {
            HighlightInfoCollection highlightsInfo;
            int[] colorsLut;

            // colorsLut has one entry per window byte: an index into highlightsInfo, or -1 for no
            // highlight.
            GetActiveHighlights(startByte, endByte, out highlightsInfo, out colorsLut);

            var bytesCount = (int)(endByte - startByte);

            // The stream is read only when the window moved or changed size since the last paint.
            if (_windowBuffer == null || _windowBuffer.Length != bytesCount || _windowBufferOffset != startByte)
            {
                try
                {
                    // The buffer is newly allocated, so bytes that Read does not fill stay zero.
                    _windowBuffer = new byte[bytesCount];
                    _windowBufferOffset = startByte;
                    _ = _data.Seek(startByte, SeekOrigin.Begin);
                    _ = _data.Read(_windowBuffer, 0, bytesCount);
                }
                catch (System.IO.IOException ex)
                {
                    ServiceLog.Error(ex);
                    MessageBox.Show(ResourceService.GetString("FailedToLoadDataFromSource"));
                }
            }

            for (var i = 0; i < bytesCount; i++)
            {
                // Column and row of the byte inside the window.
                var p = GetBytePosition(i);

                // hex
                var rHexLocation = GetHexDataBytePointF(p);
                // The hit-test area of a hex byte is three cells wide: two digits plus the gap
                // after them.
                var lineHexLocation = new Rectangle((int)Math.Floor(rHexLocation.X), (int)Math.Floor(rHexLocation.Y), (int)Math.Ceiling(_charSize.Width * 3), (int)Math.Ceiling(_charSize.Height));

                var b = _windowBuffer[i];
                var activeHighColorIndex = colorsLut[i];

                if (drawArea.IntersectsWith(lineHexLocation))
                {
                    string bytesString;

                    bytesString = _hexUpperCase ? b.ToString("X2") : b.ToString("x2");

                    Color fontColor, backColor;

                    if (activeHighColorIndex >= 0)
                    {
                        var highlight = highlightsInfo[activeHighColorIndex];
                        fontColor = highlight.TextColor;
                        backColor = highlight.BgColor;
                    }
                    else
                    {
                        fontColor = _hexDataColor;
                        backColor = BackColor;
                    }

                    int bgWidth;
                    // The background covers only the two digits at the end of a row, on the last
                    // byte, before an unhighlighted byte, or before a byte whose highlight has a
                    // higher Level; otherwise it covers three cells so adjacent bytes of one
                    // highlight join into one band. colorsLut[i + 1] is only read after the
                    // last-byte test, so the index stays inside the array.
                    if (i % _hexBytesPerRow == _hexBytesPerRow - 1 || i == bytesCount - 1 || colorsLut[i + 1] == -1 || (i - startByte < colorsLut.Length - 1 && activeHighColorIndex != -1 && colorsLut[i + 1] != -1 && highlightsInfo[colorsLut[i + 1]].Level > highlightsInfo[activeHighColorIndex].Level))
                        bgWidth = (int)(_charSize.Width * 2);
                    else
                        bgWidth = (int)(_charSize.Width * 3);

                    using (Brush backBrush = new SolidBrush(backColor))
                    {
                        g.FillRectangle(backBrush, rHexLocation.X, rHexLocation.Y, bgWidth, _charSize.Height);

                        // When the next byte carries a different highlight, one cell after this
                        // byte's background is filled in the next highlight's color.
                        if (activeHighColorIndex != -1 && i % _hexBytesPerRow != _hexBytesPerRow - 1 && i != bytesCount - 1 &&
                             i - startByte < colorsLut.Length - 1 && colorsLut[i + 1] != activeHighColorIndex && colorsLut[i + 1] != -1)
                        {
                            var nextHighlight = highlightsInfo[colorsLut[i + 1]];
                            var nextColor = nextHighlight.BgColor;
                            using (Brush cb2 = new SolidBrush(nextColor))
                                g.FillRectangle(cb2, rHexLocation.X + bgWidth, rHexLocation.Y, _charSize.Width, _charSize.Height);

                        }
                    }

                    using (Brush fontBrush = new SolidBrush(fontColor))
                        g.DrawString(bytesString, _font, fontBrush, rHexLocation, _stringFormat);

                }

                // The string column is drawn only when it is enabled; the hex column is always
                // drawn.
                if (_drawStringData)
                {
                    // string
                    var rStringLocation = GetStringDataBytePointF(p);

                    var lineStringLocation = new Rectangle((int)Math.Floor(rStringLocation.X), (int)Math.Floor(rStringLocation.Y), (int)Math.Ceiling(_charSize.Width), (int)Math.Ceiling(_charSize.Height));

                    if (drawArea.IntersectsWith(lineStringLocation))
                    {
                        Color fontColor, backColor;

                        if (activeHighColorIndex >= 0)
                        {
                            var highlight = highlightsInfo[activeHighColorIndex];
                            fontColor = highlight.TextColor;
                            backColor = highlight.BgColor;
                        }
                        else
                        {
                            fontColor = _stringDataColor;
                            backColor = BackColor;
                        }

                        var bytesString = UNKNOWN_BYTE_STRING;

                        // Printable ASCII (32 to 126) is drawn as its character and everything
                        // else as UNKNOWN_BYTE_STRING; with _displaySpecialBytesAsSpace, 0x00 and
                        // 0xFF are drawn as a blank instead. So 0x41 shows as A and 0x0A as a dot.
                        if (_displaySpecialBytesAsSpace)
                        {
                            if (b == 0x00 || b == 0xFF)
                                bytesString = " ";
                            else if (b >= 32 && b <= 126)
                                bytesString = ((char)_windowBuffer[i]).ToString();
                        }
                        else
                        {
                            if (b >= 32 && b <= 126)
                                bytesString = ((char)_windowBuffer[i]).ToString();
                        }

                        using (var backBrush = new SolidBrush(backColor))
                            g.FillRectangle(backBrush, rStringLocation.X, rStringLocation.Y, _charSize.Width, _charSize.Height);

                        using (var fontBrush = new SolidBrush(fontColor))
                            g.DrawString(bytesString, _font, fontBrush, rStringLocation, _stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a one-pixel vertical line through the middle of each splitter frame: the
        /// address/hex line only when the address column is shown, the hex/string line only when
        /// the string column is shown.
        /// </summary>
        private void DrawSplittersArea(Graphics g, Rectangle drawArea)
        {
            if (_drawSplitters)
            {
                using (var seperatorPen = new Pen(_seperatingLinesColor))
                {
                    if (_drawAddress)
                    {
                        var x = _rectAddressHexSplitterFrame.X + (_rectAddressHexSplitterFrame.Width / 2);
                        // This rectangle only serves the clip test.
                        var lineRect = new Rectangle(x, _rectHexDataFrame.Y, 1, _rectHexDataFrame.Height); // Only for checking if it's not visible.

                        if (drawArea.IntersectsWith(lineRect))
                            g.DrawLine(seperatorPen, x, _rectHexDataFrame.Y, x, _rectHexDataFrame.Height);

                    }
                    if (_drawStringData)
                    {
                        var x = _rectHexStringSplitterFrame.X + (_rectHexStringSplitterFrame.Width / 2);

                        var lineRect = new Rectangle(x, _rectHexDataFrame.Y, 1, _rectHexDataFrame.Height); // Only for checking if it's not visible.

                        if (drawArea.IntersectsWith(lineRect))
                            g.DrawLine(seperatorPen, x, _rectHexDataFrame.Y, x, _rectHexDataFrame.Height);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the underline under the current byte in the pane without focus: under the
        /// character when the hex pane has focus, under the hex pair otherwise. Nothing is drawn
        /// without a caret or when the string column is hidden.
        /// </summary>
        private void DrawDataMark(Graphics g, Rectangle drawArea)
        {
            if (!_caretVisible || !_drawStringData)
                return;

            var activeDataLocation = FocusOnHex ?
                GetStringDataBytePointF(GetBytePosition((int)(_currentByteOffset - _startByteOffset))) :
                GetHexDataBytePointF(GetBytePosition((int)(_currentByteOffset - _startByteOffset)));

            var markerSize = (int)(FocusOnHex ? (_charSize.Width - 1f) : ((_charSize.Width - 1f) * 2));
            var dataMark = new Rectangle((int)Math.Floor(activeDataLocation.X), (int)Math.Floor(activeDataLocation.Y + _charSize.Height - 2), markerSize, DATA_MARK_SIZE * 2);

            if (!drawArea.IntersectsWith(dataMark))
                return;

            // The line lies on the bottom edge of the cell, inside the strip that UpdateCaret and
            // HideCaret invalidate.
            using (var pen = new Pen(SystemColors.WindowText, DATA_MARK_SIZE))
                g.DrawLine(pen, activeDataLocation.X, activeDataLocation.Y + _charSize.Height, activeDataLocation.X + markerSize, activeDataLocation.Y + _charSize.Height);
        }

        #region Helpers
        /// <summary>
        /// Measures a single character with the typographic format and rounds both sides up.
        /// Reading Handle creates the window handle if it does not exist yet, which is why the
        /// constructor can call this. The layout multiplies this one width by column counts, so it
        /// expects a monospaced font.
        /// </summary>
        private SizeF CalculateCharSize()
        {
            using (var emgGraphics = Graphics.FromHwnd(Handle))
            {
                var measuredSize = emgGraphics.MeasureString("x", _font, 50, _stringFormat);
                return new SizeF((float)Math.Ceiling(measuredSize.Width), (float)Math.Ceiling(measuredSize.Height));
            }
        }

        /// <summary>
        /// Lays out the frames from left to right: content inside the border and scroll bar, then
        /// address, hex, string and splitters, then the row count. Example with the string column
        /// shown and 9-pixel cells: 700 pixels available give floor(700 / 36) = 19 byte groups, a
        /// hex frame 19 * 27 - 9 = 504 wide, and floor(floor(513 / 9) / 3) = 19 bytes per row.
        /// </summary>
        private void UpdateRectFrames()
        {
            int border3DWidth;

            // Border insets come from the system 3D border size for any style other than None,
            // including FixedSingle.
            var border3DHeight = _borderStyle == BorderStyle.None ? 0 : SystemInformation.Border3DSize.Height;

            if (_borderStyle != BorderStyle.None)
            {
                var sysBorder = SystemInformation.Border3DSize;
                border3DWidth = sysBorder.Width;
            }
            else
                border3DWidth = 0;

            _rectContentFrame = ClientRectangle;
            _rectContentFrame.X += border3DWidth;
            _rectContentFrame.Y += border3DHeight;
            _rectContentFrame.Width -= 2 * border3DHeight;
            _rectContentFrame.Height -= 2 * border3DWidth;

            #region Check vertical scroll bar visibility
            // The scroll bar takes its width from the right of the content frame and spans its
            // full height.
            if (_drawVerticalScroll)
            {
                #region Vertical Scroll Area
                _rectContentFrame.Width -= _verticalScrollBar.Width;
                _verticalScrollBar.Left = _rectContentFrame.X + _rectContentFrame.Width;
                _verticalScrollBar.Top = _rectContentFrame.Y;
                _verticalScrollBar.Height = _rectContentFrame.Height;
            }
            #endregion
            #endregion

            #region Address Frame
            // The address frame is _addressSize cells wide. Without addresses it is empty but
            // placed at the margins, so the hex frame still starts at MARGIN_LEFT.
            if (_drawAddress)
                _rectAddressFrame = new Rectangle(_rectContentFrame.X + MARGIN_LEFT, _rectContentFrame.Y + MARGIN_TOP,
                                                  (int)(_charSize.Width * _addressSize), _rectContentFrame.Height);
            else
            {
                _rectAddressFrame = Rectangle.Empty;
                _rectAddressFrame.X = MARGIN_LEFT;
                _rectAddressFrame.Y = MARGIN_TOP;
            }
            #endregion

            #region Hex Frame
            // The hex frame starts right after the address frame, plus a splitter gap when
            // addresses are shown.
            _rectHexDataFrame = new Rectangle(_rectAddressFrame.X + _rectAddressFrame.Width + (_drawAddress ? SPLITTER_WIDTH : 0),
                                              _rectAddressFrame.Y, 0, _rectContentFrame.Height);

            // Fixed width keeps _hexBytesPerRow and sizes the frame to it: three cells per byte
            // minus the last gap, so 16 bytes with 9-pixel cells take 423 pixels.
            if (_hexFixedWidth)
                _rectHexDataFrame.Width = (int)((_hexBytesPerRow * _charSize.Width * 3) - _charSize.Width);
            else
            {
                #region Hex data frame width depends on string data if shown
                if (_drawStringData)
                {
                    // We need to calculate how many bytes will fit in the hex data frame based on the width of the content frame.

                    var availableWidth = _rectContentFrame.Width - _rectHexDataFrame.X - (SPLITTER_WIDTH); // content width - address width - splitter width = available for string and hex
                    // Each byte needs four cells in total: three in the hex column and one in the
                    // string column.
                    var byteGroups = (int)(Math.Floor(availableWidth / (_charSize.Width * 4))); // each byte consists of 3 graphical data + 1 string character (3x + 1x = 4x)
                    var calculatedHexDataWidth = (int)((byteGroups * _charSize.Width * 3) - _charSize.Width);

                    // A width chosen by dragging is used only while it is positive and smaller
                    // than what fits; otherwise the computed width wins.
                    if (_userHexDataFrameWidth > 0 && _userHexDataFrameWidth < calculatedHexDataWidth)
                        _rectHexDataFrame.Width = _userHexDataFrameWidth;
                    else
                        _rectHexDataFrame.Width = calculatedHexDataWidth;
                }
                #endregion
                else
                    // If we don't show string data then we don't need to save space for it so we can extend the hex data frame
                    _rectHexDataFrame.Width = _rectContentFrame.Width - (2 * MARGIN_LEFT + _rectAddressFrame.Width + ((_drawSplitters && _drawAddress) ? SPLITTER_WIDTH : 0));
                #region Update number of hex data bytes per row accordingly
                // Adding one cell restores the missing trailing gap, so the cell count divides
                // evenly into three-cell bytes: a 504-pixel frame with 9-pixel cells gives 57
                // cells and 19 bytes.
                _hexBytesPerRow = (int)Math.Floor(Math.Floor((_rectHexDataFrame.Width + _charSize.Width) / _charSize.Width) / 3);

                // Keeps the count from going negative when the content frame is narrower than the
                // address column.
                _hexBytesPerRow = Math.Max(_hexBytesPerRow, 0);
            }
            #endregion
            #endregion

            #region String Frame
            // The string frame follows the hex frame after one splitter gap and is one cell per
            // byte wide.
            _rectStringDataFrame = _drawStringData ? new Rectangle(_rectHexDataFrame.X + _rectHexDataFrame.Width + SPLITTER_WIDTH,
                                                                  _rectAddressFrame.Y,
                                                                  (int)(_charSize.Width * _hexBytesPerRow), _rectHexDataFrame.Height) : Rectangle.Empty;
            #endregion

            #region Splitter Frames
            // The drag strips are centered in the splitter frames; when splitters are off all four
            // rectangles are empty, so no drag can start.
            if (_drawSplitters)
            {
                _rectAddressHexSplitterFrame = new Rectangle(_rectAddressFrame.X + _rectAddressFrame.Width,
                                                             _rectAddressFrame.Y, SPLITTER_WIDTH, _rectAddressFrame.Height);
                _rectHexStringSplitterFrame = new Rectangle(_rectHexDataFrame.X + _rectHexDataFrame.Width,
                                                             _rectHexDataFrame.Y, SPLITTER_WIDTH, _rectHexDataFrame.Height);
                _rectAddressHexSplitterDragFrame = new Rectangle(_rectAddressFrame.X + _rectAddressFrame.Width + ((_rectAddressHexSplitterFrame.Width - SPLITTER_DRAG_WIDTH) / 2),
                                                             _rectAddressFrame.Y, SPLITTER_DRAG_WIDTH, _rectAddressFrame.Height);
                _rectHexStringSplitterDragFrame = new Rectangle(_rectHexDataFrame.X + _rectHexDataFrame.Width + ((_rectHexStringSplitterFrame.Width - SPLITTER_DRAG_WIDTH) / 2),
                                                             _rectHexDataFrame.Y, SPLITTER_DRAG_WIDTH, _rectHexDataFrame.Height);
            }
            else
            {
                _rectAddressHexSplitterFrame = Rectangle.Empty;
                _rectHexStringSplitterFrame = Rectangle.Empty;
                _rectAddressHexSplitterDragFrame = Rectangle.Empty;
                _rectHexStringSplitterDragFrame = Rectangle.Empty;
            }
            #endregion

            // Partial rows are dropped: 300 pixels with 17-pixel cells give 17 rows.
            _hexByteRows = (int)(_rectHexDataFrame.Height / _charSize.Height);
            _hexByteRows = Math.Max(0, _hexByteRows);
        }

        /// <summary>
        /// Recomputes the scroll range in rows and copies it into the scroll bar; it does nothing
        /// when the scroll bar is off. Example: 1000 bytes, 16 per row and 20 rows give ceil(62.5 -
        /// 20 + 1) = 44 as the highest top row.
        /// </summary>
        private void UpdateScrollSize()
        {
            if (!_drawVerticalScroll)
                return;

            if (_data != null && _dataLength > 0 && _hexByteRows != 0)
            {
                _verticalScrollMaxValue = Math.Max((int)Math.Ceiling((double)_dataLength / _hexBytesPerRow - _hexByteRows + 1), 0);
                // The current scroll value is derived from the window start, so it follows the
                // window rather than the scroll bar.
                _verticalScrollCurrentValue = _hexBytesPerRow != 0 ? _startByteOffset / _hexBytesPerRow : 0;
            }
            else
            {
                _verticalScrollMaxValue = 0;
                _verticalScrollCurrentValue = 0;
            }

            if (_verticalScrollMaxValue > 0)
            {
                if (_verticalScrollCurrentValue > _verticalScrollMaxValue)
                    _verticalScrollCurrentValue = _verticalScrollMaxValue;

                _verticalScrollBar.Minimum = 0;
                // LargeChange is 1, so Maximum itself is reachable by dragging the thumb and
                // equals the last allowed top row.
                _verticalScrollBar.Maximum = (int)_verticalScrollMaxValue;
                _verticalScrollBar.Value = (int)_verticalScrollCurrentValue;
                _verticalScrollBar.Enabled = true;
            }
            else
                _verticalScrollBar.Enabled = false;
        }

        /// <summary>
        /// Resizes the address column while its splitter is dragged. Moves within one cell of the
        /// splitter's current center are ignored. The new size is the number of cells between the
        /// address start and the mouse, clamped to 4 through 10: the mouse at x = 100 with the
        /// frame at 5 and 9-pixel cells gives 10 digits.
        /// </summary>
        private void UpdateLineNumbersHexSplitter(Point position)
        {
            if (Math.Abs(position.X - (_rectAddressHexSplitterDragFrame.X + (_rectAddressHexSplitterDragFrame.Width / 2))) <= _charSize.Width)
                return;

            var addressSize = (int)((position.X - _rectAddressFrame.X) / _charSize.Width);

            if (addressSize == _addressSize)
                return;

            addressSize = Math.Max(addressSize, LINE_NUMBER_SIZE_MINIMUM);
            addressSize = Math.Min(addressSize, LINE_NUMBER_SIZE_MAXIMUM);
            _addressSize = addressSize;
            UpdateSize();
        }

        /// <summary>
        /// Resizes the hex column while the hex/string splitter is dragged, snapping to whole
        /// bytes. With 9-pixel cells and the mouse 200 pixels into the hex frame, floor(209 / 27) =
        /// 7 bytes and a stored width of 7 * 27 - 9 = 180. Widths of zero or less, widths beyond
        /// what fits, zero bytes or an unchanged byte count are ignored.
        /// </summary>
        private void UpdateHexStringSplitter(Point position)
        {
            if (Math.Abs(position.X - (_rectHexStringSplitterDragFrame.X + (_rectHexStringSplitterDragFrame.Width / 2))) <= _charSize.Width)
                return;

            var availableWidth = _rectContentFrame.Width - _rectHexDataFrame.X - (SPLITTER_WIDTH); // content width - address width - splitter width = available for string and hex
            var byteGroups = (int)(Math.Floor(availableWidth / (_charSize.Width * 4))); // each byte consists of 3 graphical data + 1 string character (3x + 1x = 4x)
            var maxHexDataFrameWidth = (int)((byteGroups * _charSize.Width * 3) - _charSize.Width);
            var hexDataFrameWidth = Math.Min(position.X - _rectHexDataFrame.X, maxHexDataFrameWidth);
            var byteNumber = (int)Math.Floor((hexDataFrameWidth + _charSize.Width) / (_charSize.Width * 3));

            if (hexDataFrameWidth <= 0 || hexDataFrameWidth > maxHexDataFrameWidth || byteNumber <= 0 || byteNumber == _hexBytesPerRow)
                return;

            _userHexDataFrameWidth = (int)((byteNumber * _charSize.Width * 3) - _charSize.Width);
            UpdateSize();
        }

        /// <summary>
        /// On a double click of the address splitter, gives the address column the width left over
        /// after the margins, the hex and string frames and the splitter gaps, clamped to 4 through
        /// 10 digits. It runs only after the hex width was set by dragging.
        /// </summary>
        private void ResetLineNumbersHexSplitter()
        {
            if (!_drawAddress || !_drawSplitters || _userHexDataFrameWidth == 0)
                return;

            var widthAvailableForAddress = 2 * MARGIN_LEFT + _rectHexDataFrame.Width + _rectStringDataFrame.Width;
            widthAvailableForAddress += SPLITTER_WIDTH;
            if (_drawStringData)
                widthAvailableForAddress += SPLITTER_WIDTH;

            var addressSize = (int)Math.Floor((_rectContentFrame.Width - widthAvailableForAddress) / _charSize.Width);
            addressSize = Math.Max(addressSize, LINE_NUMBER_SIZE_MINIMUM);
            addressSize = Math.Min(addressSize, LINE_NUMBER_SIZE_MAXIMUM);
            if (addressSize != _addressSize)
            {
                _addressSize = addressSize;
                UpdateSize();
            }
        }

        /// <summary>
        /// On a double click of the hex/string splitter, drops the dragged width so
        /// UpdateRectFrames computes the hex width again.
        /// </summary>
        private void ResetHexStringSplitter()
        {
            if (!_drawStringData || !_drawSplitters)
                return;

            _userHexDataFrameWidth = 0;
            UpdateSize();
        }

        /// <summary>
        /// The window starts at the scroll row times bytes per row and ends a screen of bytes
        /// later, capped at the data length. Scroll row 3 with 16 bytes and 20 rows gives 48 to
        /// min(length, 368). VisibleDataChanged is raised only when either bound changed.
        /// </summary>
        private void UpdateVisibleData()
        {
            if (_data == null || _dataLength == 0)
                return;

            var startByteOffset = _verticalScrollCurrentValue * _hexBytesPerRow;
            var endByteOffset = Math.Min(_dataLength, startByteOffset + (_hexBytesPerRow * _hexByteRows));
            var raiseEvent = (startByteOffset != _startByteOffset || endByteOffset != _endByteOffset);
            _startByteOffset = startByteOffset;
            _endByteOffset = endByteOffset;
            if (raiseEvent)
                VisibleDataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Layout is recomputed before the base raises Resize, so handlers see the new frames;
        /// ResizeRedraw takes care of repainting.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            UpdateRectFrames();
            UpdateScrollSize();
            UpdateCaret();

            base.OnResize(e);
        }

        /// <summary>
        /// Same steps as OnResize plus a full repaint; used by setters and splitter code that
        /// change the layout.
        /// </summary>
        private void UpdateSize()
        {
            UpdateRectFrames();
            UpdateScrollSize();
            UpdateCaret();
            Invalidate();
        }
        #endregion

        #region UI Properties

        [Category("HexView")]
        [DefaultValue(true)]
        public bool DrawHexUpperCase
        {
            set
            {
                if (_hexUpperCase == value)
                    return;

                _hexUpperCase = value;
                Invalidate();
            }
            get => _hexUpperCase;
        }

        [Category("HexView")]
        [DefaultValue(false)]
        public bool HexFixedWidth
        {
            set
            {
                if (_hexFixedWidth == value)
                    return;

                _hexFixedWidth = value;
                UpdateRectFrames();
                Invalidate();
            }
            get => _hexFixedWidth;
        }

        /// <summary>
        /// The value survives only while HexFixedWidth is true; otherwise the next UpdateRectFrames
        /// recomputes bytes per row from the frame width.
        /// </summary>
        [Category("HexView")]
        [DefaultValue(16)]
        public int HexFixedBytesPerLine
        {
            set
            {
                if (_hexBytesPerRow == value)
                    return;

                _hexBytesPerRow = value;
                Invalidate();
            }
            get => _hexBytesPerRow;
        }

        [Category("HexView")]
        [DefaultValue(true)]
        public bool DrawAddress
        {
            set
            {
                if (_drawAddress == value)
                    return;

                _drawAddress = value;
                UpdateSize();
            }
            get => _drawAddress;
        }

        [Category("HexView")]
        [DefaultValue(true)]
        public bool DrawStringData
        {
            set
            {
                if (_drawStringData == value)
                    return;

                _drawStringData = value;
                UpdateSize();
            }
            get => _drawStringData;
        }

        /// <summary>
        /// Adds or removes the scroll bar as a child control, so the content frame shrinks or grows
        /// by its width.
        /// </summary>
        [Category("HexView")]
        [DefaultValue(false)]
        public bool DrawVerticalScroll
        {
            set
            {
                if (_drawVerticalScroll == value)
                    return;

                _verticalScrollBar.Visible = value;
                _drawVerticalScroll = value;
                if (value)
                    Controls.Add(_verticalScrollBar);
                else
                    Controls.Remove(_verticalScrollBar);

                // Don't raise an event on size change!
                UpdateRectFrames();
                UpdateScrollSize();
                Invalidate();
            }
            get => _drawVerticalScroll;
        }

        /// <summary>
        /// Turning splitters off empties their rectangles, which also disables splitter dragging.
        /// </summary>
        [Category("HexView")]
        [DefaultValue(true)]
        public bool DrawSeperationgLines
        {
            set
            {
                if (_drawSplitters == value)
                    return;

                _drawSplitters = value;
                UpdateRectFrames();
                Invalidate();
            }
            get => _drawSplitters;
        }

        /// <summary>
        /// The content frame is inset by the system 3D border size whenever the style is not None.
        /// </summary>
        [Category("HexView")]
        [DefaultValue(BorderStyle.None)]
        public BorderStyle BorderStyle
        {
            set
            {
                if (_borderStyle == value)
                    return;

                _borderStyle = value;
                UpdateRectFrames();
                Invalidate();
            }
            get => _borderStyle;
        }

        /// <summary>
        /// The comparison is by reference; a new font is measured again and the layout rebuilt from
        /// the new cell size.
        /// </summary>
        [Category("HexView")]
        [Editor(typeof(FontEditor), typeof(UITypeEditor))]
        public Font HexFont
        {
            set
            {
                if (_font == value)
                    return;

                _font = value;
                _charSize = CalculateCharSize();
                UpdateRectFrames();
                Invalidate();
            }
            get => _font;
        }

        [DefaultValue(typeof(Color), "Gray")]
        public Color AddressColor
        {
            set
            {
                if (_addressColor == value)
                    return;

                _addressColor = value;
                Invalidate();
            }
            get => _addressColor;
        }

        [Category("HexView")]
        [DefaultValue(typeof(Color), "DarkBlue")]
        public Color HexDataColor
        {
            set
            {
                if (_hexDataColor == value)
                    return;

                _hexDataColor = value;
                Invalidate();
            }
            get => _hexDataColor;
        }

        [Category("HexView")]
        [DefaultValue(typeof(Color), "Black")]
        public Color StringDataColor
        {
            set
            {
                if (_stringDataColor == value)
                    return;

                _stringDataColor = value;
                Invalidate();
            }
            get => _stringDataColor;
        }

        [Category("HexView")]
        [DefaultValue(typeof(Color), "Black")]
        public Color SeperatingLinesColor
        {
            set
            {
                if (_seperatingLinesColor == value)
                    return;

                _seperatingLinesColor = value;
                Invalidate();
            }
            get => _seperatingLinesColor;
        }

        [Category("HexView")]
        [DefaultValue(typeof(Color), "Black")]
        public Color SelectinColor
        {
            set
            {
                if (_selectionColor == value)
                    return;

                _selectionColor = value;
                Invalidate();
            }
            get => _selectionColor;
        }

        [Category("HexView")]
        [DefaultValue(typeof(Color), "Yellow")]
        public Color SelectinTextColor
        {
            set
            {
                if (_selectionTextColor == value)
                    return;

                _selectionTextColor = value;
                Invalidate();
            }
            get => _selectionTextColor;
        }

        /// <summary>
        /// Unlike the other setters this one repaints even when the value is unchanged.
        /// </summary>
        [Category("HexView")]
        [DefaultValue(false)]
        public bool DisplaySpecialBytesAsSpace
        {
            set
            {
                _displaySpecialBytesAsSpace = value;
                Invalidate();
            }
            get => _displaySpecialBytesAsSpace;
        }
        #endregion

        #endregion

        #endregion

        #region Media
        /// <summary>
        /// The caret is shown only with an empty selection, because a selection and the caret are
        /// kept mutually exclusive.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_selectionLength == 0)
                ShowCaret();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// The native caret is destroyed on focus loss, since the thread has only one; OnGotFocus
        /// creates it again.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            HideCaret();
            base.OnLostFocus(e);
        }
        #endregion

        #region Highlights
        #region Misc.

        /// <summary>
        /// Byte offset whose highlights were last collected under the cursor; -1 when none are.
        /// </summary>
        private long _toolHighlightOffset = -1;
        /// <summary>
        /// Regions found under the cursor, at most ACTIVE_HIGHLIGHTS_LIMIT, reported by
        /// SetActiveHighlights.
        /// </summary>
        private HexControlHighlightRegionCollection _currentHighlights = new HexControlHighlightRegionCollection();

        private readonly Timer _highlightsDelayTimer = new Timer();

        /// <summary>
        /// All highlight regions, kept ordered by Offset and then Level. The binary search in
        /// GetFirstHighlightIndexInRegion depends on this order.
        /// </summary>
        private readonly HexControlHighlightRegionCollection _highlightsList = new HexControlHighlightRegionCollection();
        #endregion

        #region Editing
        /// <summary>
        /// Returns the index of the first region that overlaps start..end, or -1. A binary search
        /// finds any region with Offset at most end and end at least start. Because the list is
        /// ordered by start, an earlier, longer region may still overlap, so it then walks
        /// backwards. Example: regions at 0 (length 100), 10 (length 2) and 50 (length 2), query
        /// 60..70: the search ends without a hit, the walk skips the region at 10 and finds the one
        /// at 0, so it returns 0.
        /// </summary>
        private int GetFirstHighlightIndexInRegion(long start, long end)
        {
            var minIndex = 0;
            var maxIndex = _highlightsList.Count;
            var candidateIndx = -1;

            HexControlHighlightRegion region;
            while (minIndex != maxIndex)
            {
                candidateIndx = (minIndex + maxIndex) / 2;
                region = _highlightsList[candidateIndx];
                if (region.Offset > end)
                    maxIndex = candidateIndx;
                else if ((region.Offset + region.Length) < start)
                    minIndex = candidateIndx + 1;
                else break;
            }

            // The backward walk gives up after this many non-overlapping regions, so a very long
            // region further back may be missed.
            int searchLimit = 20 * 1024; // 20k
            // True only if the binary search stopped on a hit; the backward walk can also set it.
            var collectionStart = maxIndex != minIndex;

            var k = candidateIndx;
            while (candidateIndx > 0 && k > 0)
            {
                var tmpR = _highlightsList[k - 1];
                if ((tmpR.Offset + tmpR.Length) >= start)
                {
                    k = --k;
                    candidateIndx = k;
                    collectionStart = true;
                }
                else
                {
                    if (searchLimit-- <= 0)
                        break;
                    k = --k;
                }
            }
            return collectionStart ? candidateIndx : -1;
        }

        private HexControlHighlightRegionCollection GetHighlightsInRegion(long start, long end)
        {
            return GetHighlightsInRegion(start, end, int.MaxValue);
        }

        /// <summary>
        /// Walks forward from the first overlapping region until one starts after end, keeping
        /// regions that end after start. Only kept regions count against the limit, so limit caps
        /// the result size.
        /// </summary>
        private HexControlHighlightRegionCollection GetHighlightsInRegion(long start, long end, int limit)
        {
            var ret = new HexControlHighlightRegionCollection();

            var idx = GetFirstHighlightIndexInRegion(start, end);
            if (idx >= 0)
            {
                while (idx < _highlightsList.Count && limit > 0)
                {
                    var h = _highlightsList[idx++];

                    if (h.Offset > end) break;

                    if (h.Offset + h.Length > start)
                    {
                        ret.Add(h);
                        limit--;
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Builds the per-byte color table for the window. Each region in view, plus the selection
        /// as one more region, adds one entry to highlightsInfo, and every byte it covers points to
        /// that entry unless an earlier region with an equal or lower Level already claimed it. The
        /// lower Level wins, and ties keep the earlier region.
        /// </summary>
        private void GetActiveHighlights(long startByte, long endByte, out HighlightInfoCollection highlightsInfo, out int[] colorsLut)
        {
            // Prepare colors
            highlightsInfo = new HighlightInfoCollection();

            // Prepare a color look-up-table
            colorsLut = new int[endByte - startByte];
            for (var i = 0; i < colorsLut.Length; i++)
                colorsLut[i] = -1;

            // Add selection
            var selectionStart = Math.Min(_selectionStartOffset, _selectionStartOffset + _selectionLength);
            // A backwards selection is normalized: anchor 50 with length -5 becomes start 45,
            // length 5.
            var selectionLength = Math.Abs(_selectionLength);

            // Select all the highlights that are inside the visible area of the bytes
            var visibleHighlights = GetHighlightsInRegion(startByte, endByte);
            // The selection is added when it touches the window, including touching at either end.
            if (selectionLength > 0 && (selectionStart <= endByte && selectionStart + selectionLength >= startByte))
            {
                var j = 0;
                for (; j < visibleHighlights.Count; j++)
                    if (visibleHighlights[j].Offset > selectionStart)
                        break;

                // The selection is inserted before the first region that starts after it, so the
                // list stays in start order.
                visibleHighlights.Insert(j, new HexControlHighlightRegion(0, selectionStart, selectionLength, _selectionColor, _selectionTextColor));
            }

            // Prepare highlights
            foreach (var r in visibleHighlights)
            {
                highlightsInfo.Add(new HighlightInfo(r.Level, r.ColorText, r.ColorBg));

                long _start;
                long _length;
                // Regions are clipped to the window. A region at 90 of length 20 in a window
                // 100..132 starts at index 0 with length min(20 - 10, 32) = 10, covering bytes 100
                // to 109.
                if (r.Offset >= startByte)
                {
                    _start = r.Offset - startByte;
                    _length = Math.Min(r.Length, endByte - r.Offset);
                }
                else
                {
                    _start = 0;
                    _length = Math.Min(r.Length - (startByte - r.Offset), endByte - startByte);
                }

                for (var j = 0; j < _length; j++)
                {
                    var prevIndex = colorsLut[_start + j];
                    if (prevIndex >= 0)
                    {
                        var prev = highlightsInfo[prevIndex];
                        // A byte that is already colored changes owner only to a region of
                        // strictly lower Level.
                        if (r.Level < prev.Level)
                            colorsLut[_start + j] = highlightsInfo.Count - 1;
                    }
                    else
                        colorsLut[_start + j] = highlightsInfo.Count - 1;
                }
            }
        }

        /// <summary>
        /// Array.BinarySearch needs levels sorted ascending, and this method does not sort them.
        /// The regions are yielded lazily from the live list.
        /// </summary>
        public IEnumerable<HexControlHighlightRegion> GetHighlightsCategory(params int[] levels)
        {
            foreach (var region in _highlightsList)
                if (Array.BinarySearch(levels, region.Level) >= 0)
                    yield return region;
        }

        /// <summary>
        /// Same level filter, limited to regions overlapping the visible window; levels must again
        /// be sorted ascending.
        /// </summary>
        public IEnumerable<HexControlHighlightRegion> GetVisibleHighlightsCategory(params int[] levels)
        {
            foreach (var region in GetHighlightsInRegion(_startByteOffset, _endByteOffset))
                if (Array.BinarySearch(levels, region.Level) >= 0)
                    yield return region;
        }

        /// <summary>
        /// Inserts a region while keeping the list ordered by Offset and then Level. From the first
        /// region overlapping the new offset it steps past lower offsets and past lower levels at
        /// the same offset. Example: regions at 10/L1, 20/L1 and 20/L3; adding 20/L2 lands between
        /// 20/L1 and 20/L3. With no overlapping region the new one is appended.
        /// </summary>
        public void AddHighlightRegion(HexControlHighlightRegion region)
        {
            var hcollStartLIndx = GetFirstHighlightIndexInRegion(region.Offset, _dataLength - 1);
            if (hcollStartLIndx >= 0)
            {
                var existing = _highlightsList[hcollStartLIndx];
                if (existing.Offset <= region.Offset)
                {
                    // Look for right place in sorted collection
                    while (existing != null && existing.Offset < region.Offset)
                    {
                        hcollStartLIndx++;
                        existing = hcollStartLIndx < _highlightsList.Count ? _highlightsList[hcollStartLIndx] : null;
                    }

                    // Follow levels at the same offset
                    while (existing != null && existing.Level < region.Level && existing.Offset == region.Offset)
                    {
                        hcollStartLIndx++;
                        existing = hcollStartLIndx < _highlightsList.Count ? _highlightsList[hcollStartLIndx] : null;
                    }
                }

                _highlightsList.Insert(hcollStartLIndx, region);
            }
            else
                _highlightsList.Add(region);
        }

        public void AddHighlightRegionRange(IEnumerable<HexControlHighlightRegion> regions)
        {
            // Count() enumerates the sequence and the loop or AddRange enumerates it again, so it
            // must yield the same regions both times.
            if (regions.Count() <= 5)
                foreach (var region in regions)
                    AddHighlightRegion(region);
            else
            {
                // Larger batches are appended and the whole list re-sorted with the collection's
                // own Sort, which has to produce the same Offset-then-Level order.
                _highlightsList.AddRange(regions);
                _highlightsList.Sort();
            }
        }

        public void ClearHighlightsCategory(params int[] levels)
        {
            // Sorts the caller's array in place so BinarySearch can be used on it.
            Array.Sort(levels);
            _ = _highlightsList.RemoveAll(region => Array.BinarySearch(levels, region.Level) >= 0);
        }

        /// <summary>
        /// Walks the sorted offsets and the offset-ordered list together. A region is removed when
        /// its Offset equals the current offset and its Level is in levels; each removal moves on
        /// to the next offset, and the method returns once the offsets run out. levels must be
        /// sorted ascending; offsets are sorted in place.
        /// </summary>
        public void RemoveHighlightsCategoryOffsets(long[] offsets, params int[] levels)
        {
            if (offsets.Length == 0)
                return;
            Array.Sort(offsets);

            var o = 0;
            var curOffset = offsets[o];

            for (var i = 0; i < _highlightsList.Count && o < offsets.Length; i++)
            {
                var curItem = _highlightsList[i];

                // Look for the last entity with offset < region.Offset
                while (curOffset < curItem.Offset)
                {
                    if (++o == offsets.Length) return;
                    curOffset = offsets[o];
                }

                while (curOffset == curItem.Offset && Array.BinarySearch(levels, curItem.Level) >= 0 && i > -1)
                {
                    _highlightsList.RemoveAt(i);

                    // Stepping back compensates for RemoveAt, so the outer loop's increment lands
                    // on the element that moved into this index.
                    i--;

                    if (++o == offsets.Length) return;
                    curOffset = offsets[o];
                }
            }
        }
        #endregion

        #region Active Highlights

        public event ActiveHighlightsChangedDelegate ActiveHighlightsChanged;

        /// <summary>
        /// Collects the regions under the byte at location and schedules or raises
        /// ActiveHighlightsChanged when that set changed. A point outside both data panes maps to
        /// -1 and clears the highlights. The lookup reruns only when the byte under the cursor
        /// differs from the last one reported.
        /// </summary>
        private void CheckActiveHighlights(Point location, bool instant)
        {
            var cursorOffset = GetDataByteOffset(location);
            if (cursorOffset < 0)
            {
                RemoveActiveHighlights();
                return;
            }

            if (cursorOffset != _toolHighlightOffset)
            {
                var newHighlights = GetHighlightsInRegion(cursorOffset, cursorOffset, ACTIVE_HIGHLIGHTS_LIMIT);

                var shouldUpdate = false;
                // Sets are compared by count and then by membership, so the same regions in
                // another order do not count as a change.
                if (newHighlights.Count != _currentHighlights.Count)
                    shouldUpdate = true;

                if (!shouldUpdate)
                    foreach (var h in newHighlights)
                    {
                        if (!_currentHighlights.Contains(h))
                        {
                            shouldUpdate = true;
                            break;
                        }
                    }

                if (shouldUpdate && newHighlights.Count > 0)
                {
                    _currentHighlights = new HexControlHighlightRegionCollection();
                    _currentHighlights.AddRange(newHighlights);
                    _toolHighlightOffset = cursorOffset;

                    // instant raises the event now, as after a mouse release; otherwise it waits
                    // for the delay timer.
                    if (instant)
                        SetActiveHighlights();
                    else
                        OnActiveHighlightsChanged();
                }
                else if (newHighlights.Count == 0)
                    RemoveActiveHighlights();
            }
        }

        /// <summary>
        /// Clears the current set and schedules an event whose arguments carry no regions.
        /// </summary>
        private void RemoveActiveHighlights()
        {
            _currentHighlights.Clear();
            _toolHighlightOffset = -1;
            OnActiveHighlightsChanged();
        }

        /// <summary>
        /// Restarting the timer debounces the event: it fires only after the cursor has rested for
        /// the full interval. Without subscribers nothing is scheduled.
        /// </summary>
        private void OnActiveHighlightsChanged()
        {
            if (ActiveHighlightsChanged == null)
                return;

            // Restart timer
            _highlightsDelayTimer.Stop();
            _highlightsDelayTimer.Start();
        }

        private void OnHighlightsTimer(object sender, EventArgs e)
        {
            if (ActiveHighlightsChanged != null)
            {
                SetActiveHighlights();
                _highlightsDelayTimer.Stop();
            }
        }

        /// <summary>
        /// The event carries the screen position 8 pixels right of and below the cursor together
        /// with a copy of the current regions, or Point.Empty and null when none are under the
        /// cursor.
        /// </summary>
        private void SetActiveHighlights()
        {
            ActiveHighlightsEventArgs args;
            if (_currentHighlights.Count > 0)
            {
                var screenPoint = Cursor.Position;
                screenPoint.Offset(8, 8);

                args = new ActiveHighlightsEventArgs(screenPoint, _currentHighlights.ToArray());
            }
            else
                args = new ActiveHighlightsEventArgs(Point.Empty, null);

            ActiveHighlightsChanged?.Invoke(this, args);
        }

        /// <summary>
        /// Delay in milliseconds of the timer used by OnActiveHighlightsChanged.
        /// </summary>
        [Category("HexView")]
        [DefaultValue(1000)]
        public int HighlightEventDelay
        {
            set => _highlightsDelayTimer.Interval = value;
            get => _highlightsDelayTimer.Interval;
        }
        #endregion
        #endregion

        #region User Input

        #region Keyboard
        /// <summary>
        /// Key messages are handled here, before normal dispatch, so arrow and paging keys reach
        /// the control instead of being used for dialog navigation. The virtual-key code in WParam
        /// is combined with the current modifier state; returning true marks the key as handled.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == 0x100)// WM_KEYDOWN
            {
                if (OnKeyDown((Keys)(int)msg.WParam | ModifierKeys))
                    return true;
                else
                    return base.PreProcessMessage(ref msg);
            }
            else if (msg.Msg == 0x101)// WM_KEYUP
            {
                if (OnKeyUp((Keys)(int)msg.WParam | ModifierKeys))
                    return true;
                else
                    return base.PreProcessMessage(ref msg);
            }
            else
                return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// Returns true for keys it handles. Shift is recorded and stripped so Shift+arrow matches
        /// the plain arrow cases; a key without Shift or Control collapses the selection to the
        /// caret first. Control is kept, so only the listed Control combinations match and others
        /// fall to default. Keys.Next and Keys.Prior are Page Down and Page Up.
        /// </summary>
        private bool OnKeyDown(Keys key)
        {
            // if selection is static, let's create a selection then delete it later if arrow keys were pressed
            if (_staticSelection)
            {
                // Turns the offset set through the Offset property into an empty selection anchor
                // before any movement.
                _selectionStartOffset = _currentByteOffset;
                _selectionLength = 0;
                _staticSelection = false;
            }

            if ((key & Keys.Shift) != 0)
            {
                _shiftDown = true;
                key ^= Keys.Shift;
            }
            else if ((key & Keys.Control) == 0)
            {
                _shiftDown = false;
                SelectionOffset = _currentByteOffset;
            }

            switch (key)
            {
                // Paging moves one screen of bytes, rows times bytes per row.
                case Keys.Next:
                    KeyboardScroll(_hexBytesPerRow * _hexByteRows);
                    break;

                case Keys.Prior:
                    KeyboardScroll(-(_hexBytesPerRow * _hexByteRows));
                    break;

                case Keys.Down:
                    KeyboardScroll(_hexBytesPerRow);
                    break;

                case Keys.Up:
                    KeyboardScroll(-_hexBytesPerRow);
                    break;

                case Keys.Right:
                    KeyboardScroll(1);
                    break;

                case Keys.Left:
                    KeyboardScroll(-1);
                    break;

                // End moves to _dataLength, one past the last byte.
                case Keys.End:
                case Keys.Next | Keys.Control:
                case Keys.End | Keys.Control:
                    KeyboardScroll(_dataLength - _currentByteOffset);
                    break;

                case Keys.Home:
                case Keys.Prior | Keys.Control:
                case Keys.Home | Keys.Control:
                    KeyboardScroll(-_currentByteOffset);
                    break;

                // Escape drops the selection and collapses it at the caret; UpdateSelection
                // repaints the old rows and shows the caret again.
                case Keys.Escape:
                    if (_selectionLength != 0)
                    {
                        _selectionLength = 0;
                        _selectionStartOffset = _currentByteOffset;
                        UpdateSelection(_selectionStartOffset);
                    }
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Clears _shiftDown when the released key code includes the ShiftKey bit and reports the
        /// key as handled.
        /// </summary>
        private bool OnKeyUp(Keys key)
        {
            if ((key & Keys.ShiftKey) != 0)
            {
                _shiftDown = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the caret by count bytes, clamped to 0 through _dataLength. With Shift held the
        /// selection end follows the caret; otherwise the selection collapses at the new caret. It
        /// then scrolls just enough rows to bring the caret back into view.
        /// </summary>
        private void KeyboardScroll(long count)
        {
            long offset;
            if (count > 0)
                offset = Math.Min(_dataLength, _currentByteOffset + count);
            else
                offset = Math.Max(0, _currentByteOffset + count);

            if (_shiftDown && offset != _selectionStartOffset)
            {
                offset = Math.Max(0, Math.Min(_currentByteOffset + count, _dataLength));
                UpdateSelection(offset);
                SetPosition(offset);
            }
            else
            {
                SelectionOffset = offset;
                SetPosition(offset);
                ShowCaret();
            }

            // Below the window it scrolls ceil((current - end + 1) / bytes per row) rows: end 320,
            // current 336 and 16 per row give 2.
            if (_currentByteOffset >= _endByteOffset)
            {
                ScrollLines((int)Math.Ceiling(((double)(_currentByteOffset - _endByteOffset + 1) / _hexBytesPerRow)));
                UpdateScrollSize();
            }
            else if (_currentByteOffset < _startByteOffset)
            {
                // Above the window it scrolls up ceil((start - current) / bytes per row) rows.
                ScrollLines((int)-Math.Ceiling((_startByteOffset - _currentByteOffset) / (double)_hexBytesPerRow));
                UpdateScrollSize();
            }
            else if (!_shiftDown)
            {
                UpdateCaret();
            }
        }
        #endregion

        #region Mouse
        /// <summary>
        /// Delta is 120 per wheel notch, so with a setting of 3 lines one notch up scrolls -(360 /
        /// 100) = -3 rows; integer division drops any remainder.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            ScrollLines(-(e.Delta * SystemInformation.MouseWheelScrollLines / 100));
            UpdateScrollSize();
            base.OnMouseWheel(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _ = Focus(); // when mouse is over a certain control (say a DataGridView which consumes mouse clicks when the control doesn't have focus) this controls never gets the focus, so let's force focus here

                // The press point is kept for the half-cell drag threshold in OnMouseMove(Point).
                _mouseDownPoint = new Point(e.X, e.Y);
                var location = GetMouseLocation(_mouseDownPoint);

                // Presses on a splitter's drag strip start a splitter drag instead of a selection.
                if (location == MouseLocation.LineNumbersHexSplitterDrag)
                    _mouseDraggingLineNumbersHexSplitter = true;
                else if (location == MouseLocation.HexStringsSplitterDrag)
                    _mouseDraggingHexStringSplitter = true;
                else
                {
                    // Start selection
                    if (_data != null && _dataLength != 0)
                    {
                        // if selection is static, let's create a selection
                        if (_staticSelection)
                        {
                            _selectionStartOffset = _currentByteOffset;
                            _selectionLength = 0;
                            _staticSelection = false;
                        }

                        // User clicked on the frame area so activate the data
                        try
                        {
                            // An IOException while moving the caret is logged, reported and ends
                            // handling of the press.
                            SetCaretPosition(_mouseDownPoint);
                        }
                        catch (System.IO.IOException ex)
                        {
                            ServiceLog.Error(ex);
                            _ = MessageBox.Show(ResourceService.GetString("FailedToLoadDataFromSource"));
                            return;
                        }

                        // Shift-click extends the existing selection from its anchor to the
                        // clicked byte.
                        if (_shiftDown)
                        {
                            CheckSelection(_mouseDownPoint);
                            _mouseDown = true;
                            _timer.Enabled = true;
                        }
                        else
                        {
                            // A plain click collapses the selection at the clicked byte and starts
                            // a drag selection, with the timer extending and scrolling it while
                            // the button is held.
                            SelectionOffset = _currentByteOffset;
                            _mouseDown = true;
                            _timer.Enabled = true;
                            UpdateSelection(_selectionStartOffset);
                        }
                    }
                    // Any shown highlight info is withdrawn as soon as a press lands in the data
                    // area.
                    RemoveActiveHighlights();
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _mouseDraggingLineNumbersHexSplitter = false;
            _mouseDraggingHexStringSplitter = false;
            _mouseDown = false;
            _timer.Enabled = false;

            // After release the regions under the cursor are reported at once rather than after
            // the delay.
            CheckActiveHighlights(PointToClient(Control.MousePosition), true);
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Hovering reports highlights after the delay; during a drag selection they are withdrawn
        /// instead.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            if (!_mouseDown)
                CheckActiveHighlights(PointToClient(Control.MousePosition), false);
            else
                RemoveActiveHighlights();
            base.OnMouseHover(e);
        }

        /// <summary>
        /// Shows the resize cursor over a splitter drag strip or during a splitter drag and applies
        /// the drag live. Selection dragging is handled by the timer, not here, and highlights are
        /// checked only while no button is held.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            var mousePosition = PointToClient(Control.MousePosition);
            var location = GetMouseLocation(mousePosition);

            if (_mouseDraggingLineNumbersHexSplitter || _mouseDraggingHexStringSplitter ||
                (location == MouseLocation.LineNumbersHexSplitterDrag || location == MouseLocation.HexStringsSplitterDrag))
                Cursor = Cursors.SizeWE;
            else
                Cursor = Cursors.Default;

            if (_mouseDraggingLineNumbersHexSplitter)
                UpdateLineNumbersHexSplitter(mousePosition);
            else if (_mouseDraggingHexStringSplitter)
                UpdateHexStringSplitter(mousePosition);
            else if (!_mouseDown)
                // Check for active highlights
                CheckActiveHighlights(mousePosition, false);

            base.OnMouseMove(e);
        }

        /// <summary>
        /// A double click on a splitter drag strip resets that splitter to its automatic layout.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            var mousePosition = PointToClient(Control.MousePosition);
            var location = GetMouseLocation(mousePosition);

            if (location == MouseLocation.LineNumbersHexSplitterDrag)
                ResetLineNumbersHexSplitter();
            else if (location == MouseLocation.HexStringsSplitterDrag)
                ResetHexStringSplitter();

            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Point.Empty is (0, 0), which lies inside the margins and so outside both data panes;
            // the check therefore maps it to -1 and clears the highlights at once.
            CheckActiveHighlights(Point.Empty, true);
            base.OnMouseLeave(e);
        }

        #endregion

        #endregion

        #region Data

        /// <summary>
        /// Scrolls so that offset is roughly centered vertically, and does nothing when offset is
        /// outside 0 through _dataLength or already inside the window, end included. Example:
        /// offset 5000 with 16 bytes per row is row 312, so with 20 rows the top row becomes 302.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        public void FocusOn(long offset)
        {
            try
            {
                if (offset < 0 || offset > _dataLength)
                    return;

                if (offset >= _startByteOffset && offset <= _endByteOffset)
                    return;

                // The top row is clamped to 0 when moving up and to the scroll maximum when moving
                // down; ScrollToLine clamps both ends again.
                var scrollValue = _verticalScrollCurrentValue > offset / _hexBytesPerRow ?
                    Math.Max(0, offset / _hexBytesPerRow - (_hexByteRows / 2)) :
                    Math.Min(_verticalScrollMaxValue, offset / _hexBytesPerRow - (_hexByteRows / 2));

                ScrollToLine(scrollValue);
                UpdateScrollSize();
            }
            catch (Exception e)
            {
                ServiceLog.Error(e);
            }
        }

        #region Public Props

        public event EventHandler DataChanged;

        public event EventHandler VisibleDataChanged;

        /// <summary>
        /// Replaces the data and resets scroll, caret and selection to the start. DataChanged is
        /// raised before the layout and window are recomputed, so handlers still see the old window
        /// offsets. Nothing here disposes the stream, so it stays the caller's.
        /// </summary>
        public Stream Data
        {
            set
            {
                // A negative Length is rejected with an ArgumentException.
                if (value != null && value.Length < 0)
                    throw new ArgumentException();

                // Will be updated in the next paint
                _data = value;
                _dataLength = _data != null ? _data.Length : 0;
                _verticalScrollCurrentValue = 0;
                _currentByteOffset = 0;
                _selectionStartOffset = 0;
                _selectionLength = 0;

                DataChanged?.Invoke(this, EventArgs.Empty);
                UpdateRectFrames();
                UpdateVisibleData();
                UpdateScrollSize();

                // SetPosition raises OffsetChanged and UpdateSelection repaints and resets the
                // selection against the new data.
                SetPosition(0);
                UpdateSelection(0);

                Invalidate();
            }
            get => _data;
        }

        public long DataLength => _dataLength;

        /// <summary>
        /// Moves the caret to value, scrolls the caret's row to the top if it lies outside the
        /// window, and collapses the selection there. Example: value 1000 with 16 bytes per row
        /// scrolls to row floor(62.5) = 62, which ScrollToLine caps at the scroll maximum.
        /// </summary>
        public long Offset
        {
            get => _currentByteOffset;
            set
            {
                SetPosition(value);
                _staticSelection = true; //enable static selection so sel will be static if an arrow key would be pressed

                // The window is refreshed first so the visibility test uses the current scroll
                // value.
                UpdateVisibleData();
                if (_currentByteOffset >= _endByteOffset || _currentByteOffset < _startByteOffset)
                    ScrollToLine((int)Math.Floor(_currentByteOffset / (double)_hexBytesPerRow));

                SelectionOffset = value; //create selection
                UpdateCaret();
            }
        }

        /// <summary>
        /// Sets the selection anchor with zero length; ignored with no data or beyond the stream
        /// length.
        /// </summary>
        public long SelectionOffset
        {
            get => _selectionStartOffset;
            set
            {
                if (_data == null || _dataLength <= 0 || value > _data.Length)
                    return;

                // Collapsing the old selection first repaints its rows, so the previous highlight
                // is erased before the anchor moves.
                UpdateSelection(_selectionStartOffset);
                _selectionStartOffset = value;
                _selectionLength = 0;
            }
        }

        public long SelectionLength
        {
            get
            {
                if (_data == null)
                    return 0;
                else
                {
                    // A selection ending at _dataLength + 1, one past the caret's end position,
                    // reports one byte less: length 100, anchor 90 and length 11 report 10.
                    if (_selectionStartOffset + _selectionLength == _dataLength + 1)
                        return _selectionLength - 1;
                    else
                        return _selectionLength;
                }
            }
            // The selection runs from the anchor to anchor plus value, and a negative value
            // selects backwards.
            set => UpdateSelection(_selectionStartOffset + value);
        }

        public long VisibleDataOffset => _startByteOffset;

        public int VisibleDataLength => (int)(_endByteOffset - _startByteOffset);

        /// <summary>
        /// True when the hex pane has focus; set by clicks in SetCaretPosition and read by caret,
        /// data mark and selection code.
        /// </summary>
        public bool FocusOnHex { get; private set; }

        #endregion

        #region Key handling

        #region Imports
        /// <summary>
        /// Every key passed to ProcessDialogKey is forwarded here first; subscribers cannot stop
        /// the base handling.
        /// </summary>
        public event ProcessDialogKeyDelegate ProcessDialogKeyEvent;

        public void InvokeProcessDialogKey(Keys keydata)
        {
            ProcessDialogKeyEvent?.Invoke(this, keydata);
        }

        #endregion

        protected override bool ProcessDialogKey(Keys keyData)
        {
            InvokeProcessDialogKey(keyData);
            return base.ProcessDialogKey(keyData);
        }
        #endregion

        #region Handling user input

        #region Consts
        /// <summary>
        /// None covers the address column, splitter areas outside their drag strips and anything
        /// outside the frames.
        /// </summary>
        private enum MouseLocation
        {
            None,

            LineNumbersHexSplitterDrag,
            HexData,
            HexStringsSplitterDrag,
            StringData,
        }
        #endregion

        #region Misc.

        private Point _mouseDownPoint = Point.Empty;

        private readonly Timer _timer = new Timer();
        #endregion

        #region Scrolling
        /// <summary>
        /// Turns scroll bar actions into row scrolls; arrows move one row, clicks in the track one
        /// screen, and thumb moves jump directly. First, Last and EndScroll change nothing.
        /// e.NewValue is set to the value actually reached, so the bar shows the clamped position.
        /// </summary>
        private void OnVerticalScroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                case ScrollEventType.SmallIncrement:
                    ScrollLines(1);
                    break;

                case ScrollEventType.SmallDecrement:
                    ScrollLines(-1);
                    break;

                case ScrollEventType.LargeIncrement:
                    ScrollLines(_hexByteRows);
                    break;

                case ScrollEventType.LargeDecrement:
                    ScrollLines(-_hexByteRows);
                    break;

                case ScrollEventType.ThumbPosition:
                case ScrollEventType.ThumbTrack:
                    ScrollToLine(e.NewValue);
                    break;

                case ScrollEventType.First:
                    break;

                case ScrollEventType.Last:
                    break;

                case ScrollEventType.EndScroll:
                    break;
            }
            e.NewValue = (int)_verticalScrollCurrentValue;
        }

        /// <summary>
        /// Scrolls relative to the current top row, clamped to 0 through the scroll maximum; zero
        /// lines does nothing.
        /// </summary>
        private void ScrollLines(long lines)
        {
            long newValue;

            if (lines > 0)
                newValue = Math.Min(_verticalScrollMaxValue, _verticalScrollCurrentValue + lines);
            else if (lines < 0)
                newValue = Math.Max(0, _verticalScrollCurrentValue + lines);
            else
                return;

            ScrollToLine(newValue);
        }

        /// <summary>
        /// The window must be recomputed before UpdateCaret, because caret positions are measured
        /// from _startByteOffset.
        /// </summary>
        private void ScrollToLine(long value)
        {
            value = Math.Max(0, value);
            value = Math.Min(value, _verticalScrollMaxValue);

            _verticalScrollCurrentValue = value;
            UpdateVisibleData();
            UpdateCaret();
            UpdateScrollSize();
            Invalidate();
        }
        #endregion

        #region Position/selection setting

        #region Setting Position

        /// <summary>
        /// Raised on every SetPosition call, even when the offset is unchanged.
        /// </summary>
        public event EventHandler OffsetChanged;

        /// <summary>
        /// Clamps to 0 through DataLength, so -5 becomes 0 and length + 3 becomes length; ignored
        /// with no data.
        /// </summary>
        private void SetPosition(long offset)
        {
            if (_data == null || _dataLength == 0)
                return;

            if (offset > DataLength)
                offset = DataLength;
            else if (offset < 0)
                offset = 0;

            _currentByteOffset = offset;

            OffsetChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Selection
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Extends the selection to the byte under p in the focused pane. At or after the anchor
        /// the end is moved one further so the pointed byte is included: anchor 10 and byte 14 give
        /// end 15 and length 5. Before the anchor, byte 6 gives length -4, covering bytes 6 to 9.
        /// </summary>
        private void CheckSelection(Point p)
        {
            var offset = FocusOnHex ? GetHexDataByteOffset(p) : GetStringDataByteOffset(p);

            if (offset >= _selectionStartOffset)
                offset++;

            if (offset < 0)
                offset = 0;

            if (offset != _selectionStartOffset && _selectionLength != (offset - _selectionStartOffset))
                UpdateSelection(offset);
        }

        /// <summary>
        /// offset is the new exclusive selection end. The caret is hidden once the selection is
        /// non-empty, except for the one-byte selection past the end that starts at _dataLength,
        /// and shown again when the selection collapses. Only the rows between the old and new ends
        /// are repainted. While the mouse is held, an end at a window edge scrolls two rows, which
        /// with the 10 ms timer gives continuous autoscroll.
        /// </summary>
        private void UpdateSelection(long offset)
        {
            // We need to hide the caret when we have a selection
            if ((_caretVisible && offset != _selectionStartOffset) &&
                (_selectionStartOffset != _dataLength || offset != _dataLength + 1)) // if selectionStart is after the last byte,don't hide the caret
                HideCaret();
            else if (!_caretVisible && offset == _selectionStartOffset)
                ShowCaret();

            var length = (long)(offset - _selectionStartOffset);

            if (length != _selectionLength)
            {
                // The changed span runs from the old end to the new end, flipped when the
                // selection shrank or moved backwards.
                var selectStart = _selectionStartOffset + _selectionLength;
                var invalidateLength = length - _selectionLength;

                if (invalidateLength < 0)
                {
                    selectStart += invalidateLength;
                    invalidateLength = -invalidateLength;
                }

                var firstLine = Math.Max((int)((selectStart - _startByteOffset) / _hexBytesPerRow), 0);
                var numOfLines = (int)Math.Ceiling((double)invalidateLength / _hexBytesPerRow);

                if ((selectStart % _hexBytesPerRow) + invalidateLength > _hexBytesPerRow)
                {
                    if (selectStart % _hexBytesPerRow != 0 ||
                        invalidateLength % _hexBytesPerRow != 0)
                        numOfLines++;
                }

                var topSelLeftCorner = GetHexDataBytePointF(new Point(0, firstLine));
                // The area spans from the hex frame's left edge to the content frame's right edge,
                // covering both the hex and string columns.
                var selectionSize = new Size(_rectContentFrame.Width - (MARGIN_LEFT) - _rectHexDataFrame.X, (int)Math.Ceiling(GetHexDataBytePointF(new Point(0, firstLine + numOfLines)).Y - topSelLeftCorner.Y));
                var invalidateRect = new Rectangle((int)Math.Floor(topSelLeftCorner.X), (int)Math.Floor(topSelLeftCorner.Y), selectionSize.Width, selectionSize.Height);
                Invalidate(invalidateRect);

                _selectionLength = length;

                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }

            if (!_mouseDown)
                return;

            if (_selectionStartOffset + _selectionLength >= _endByteOffset)
            {
                ScrollLines(2);
                UpdateScrollSize();
            }
            else if (_selectionStartOffset + _selectionLength <= _startByteOffset)
            {
                ScrollLines(-2);
                UpdateScrollSize();
            }
        }


        /// <summary>
        /// Starts updating the selection only after the pointer has moved more than half a cell
        /// sideways from the press point; only the horizontal distance is compared.
        /// </summary>
        private void OnMouseMove(Point p)
        {
            if (_mouseDown && Math.Abs(_mouseDownPoint.X - p.X) > _charSize.Width / 2f)
                CheckSelection(p);
        }

        /// <summary>
        /// The timer stops itself on the first tick after the mouse is released.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            if (_mouseDown)
                OnMouseMove(PointToClient(Control.MousePosition));
            else
                _timer.Enabled = false;
        }


        #endregion
        #endregion

        #region Location/offset calculation

        /// <summary>
        /// The data frames are tested before the splitter drag strips, and the strips only count
        /// while splitters are drawn.
        /// </summary>
        private MouseLocation GetMouseLocation(Point p)
        {
            if (_rectHexDataFrame.Contains(p))
                return MouseLocation.HexData;

            if (_rectStringDataFrame.Contains(p))
                return MouseLocation.StringData;

            if (_drawSplitters && _rectAddressHexSplitterDragFrame.Contains(p))
                return MouseLocation.LineNumbersHexSplitterDrag;

            if (_drawSplitters && _rectHexStringSplitterDragFrame.Contains(p))
                return MouseLocation.HexStringsSplitterDrag;

            return MouseLocation.None;
        }

        /// <summary>
        /// row = offset / bytes per row and col = offset - row * bytes per row; offset 37 with 16
        /// per row gives column 5, row 2.
        /// </summary>
        private Point GetBytePosition(int offset)
        {
            var row = (int)Math.Floor((double)offset / _hexBytesPerRow);
            var col = offset + _hexBytesPerRow - (_hexBytesPerRow * (row + 1));

            return new Point(col, row);
        }

        /// <summary>
        /// Each hex byte takes three cells, so column 5 with 9-pixel cells starts 135 pixels into
        /// the hex frame.
        /// </summary>
        private PointF GetHexDataBytePointF(Point p)
        {
            var x = _rectHexDataFrame.X + 3 * _charSize.Width * p.X;
            var y = _rectHexDataFrame.Y + p.Y * _charSize.Height;

            return new PointF(x, y);
        }

        private PointF GetStringDataBytePointF(Point p)
        {
            var x = _rectStringDataFrame.X + _charSize.Width * p.X;
            var y = _rectStringDataFrame.Y + p.Y * _charSize.Height;

            return new PointF(x, y);
        }

        /// <summary>
        /// x is clamped inside the frame, converted to cells and divided by three, so a point in
        /// the gap after a byte maps to that byte. A click 100 pixels in with 9-pixel cells is cell
        /// 11 and byte column 3. The result is capped at _dataLength.
        /// </summary>
        private long GetHexDataByteOffset(Point p)
        {
            var xOffset = (int)(Math.Max(0, Math.Min(_rectHexDataFrame.Width - _charSize.Width, p.X - _rectHexDataFrame.X)) / _charSize.Width);
            var yOffset = (int)((p.Y - _rectHexDataFrame.Y) / _charSize.Height);
            return (long)Math.Min(_dataLength, _startByteOffset + +(_hexBytesPerRow * yOffset) + (xOffset / 3));
        }

        private long GetStringDataByteOffset(Point p)
        {
            // Same mapping with one cell per byte; clamping to Width - 1 keeps the rightmost pixel
            // in the last column.
            var xOffset = (int)(Math.Max(0, Math.Min(_rectStringDataFrame.Width - 1, p.X - _rectStringDataFrame.X)) / _charSize.Width);
            var yOffset = (int)((p.Y - _rectStringDataFrame.Y) / _charSize.Height);
            return (long)Math.Min(_dataLength, _startByteOffset + +(_hexBytesPerRow * yOffset) + (xOffset));
        }

        /// <summary>
        /// Maps a client point to a byte offset in whichever data pane contains it, or -1 outside
        /// both.
        /// </summary>
        private long GetDataByteOffset(Point p)
        {
            var location = GetMouseLocation(p);
            switch (location)
            {
                case MouseLocation.HexData:
                    return GetHexDataByteOffset(p);
                case MouseLocation.StringData:
                    return GetStringDataByteOffset(p);
                default:
                    return -1;
            }
        }

        #endregion
        #endregion

        #endregion
    }
}
