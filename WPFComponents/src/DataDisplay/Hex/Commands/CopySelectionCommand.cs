/*
 * Copies the hex view selection to the clipboard as text: as hex digits when the hex pane has
 * focus, otherwise as one character per byte. The bytes are read straight from the view's data
 * stream at the selection start, and the byte count is capped so the text stays within
 * CLIPBOARD_MAX_SIZE characters.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.HexView;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class CopySelectionCommand : Core.ICommand
    {
        #region Members

        /// <summary>
        /// Warning: Clipboard.SetData can throw exceptions
        /// With larger data the memory used by system is gettig larger
        /// Instead of thowing additional ex we are truncating the results to
        ///   fit beneath the Clipboard threshold.
        /// </summary>
        const int CLIPBOARD_MAX_SIZE = 1048576;

        readonly HexDataViewController _controller;
        #endregion

        #region Constructor

        public CopySelectionCommand(HexDataViewController controller)
        {
            _controller = controller;
        }
        #endregion

        #region Public Methods

        public void Run()
        {
            // An empty selection copies nothing and leaves the clipboard as it was.
            if (_controller.SelectionLength != 0)
            {
                var offset = _controller.SelectionOffset;
                // Backward selections have a negative length, so the lower end is used as the read
                // position.
                var resultOffset = Math.Min(offset, offset + _controller.SelectionLength);
                if (_controller.FocusOnHex)
                {

                    /// truncate the data to beneath clipboard threshold
                    int length = (int)Math.Min(Math.Abs(_controller.SelectionLength), CLIPBOARD_MAX_SIZE / 3 - 1);
                    // The cap above is CLIPBOARD_MAX_SIZE / 3 - 1 = 349524 bytes; at two hex
                    // characters per byte that is at most 699048 characters.
                    var buffer = new byte[length];
                    var ds = _controller.Data as Stream;
                    ds.Position = resultOffset;
                    ds.Read(buffer, 0, buffer.Length);

                    var sb = new StringBuilder(length * 2);
                    for (int i = 0; i < length; i++)
                        sb.Append(buffer[i].ToString("X2"));

                    DataObject wdf = new DataObject();
                    wdf.SetData(DataFormats.Text, sb);
                    // Passing true keeps the data on the clipboard after the application exits.
                    Clipboard.SetDataObject(wdf, true);
                }
                else
                {
                    /// truncate the data to beneath clipboard threshold
                    int length = (int)Math.Min(Math.Abs(_controller.SelectionLength), CLIPBOARD_MAX_SIZE);
                    // Text mode yields one character per byte, so the cap here is
                    // CLIPBOARD_MAX_SIZE bytes itself.
                    var buffer = new byte[length];
                    var ds = _controller.Data as Stream;
                    ds.Position = resultOffset;
                    ds.Read(buffer, 0, buffer.Length);

                    var sb = new StringBuilder(length);
                    for (int i = 0; i < length; i++)
                    {
                        var b = buffer[i];
                        // Bytes that fail this check are written as '.', keeping the copied text
                        // at exactly one character per selected byte.
                        if (TextOperations.IsASCIILetterOrDigitOrSymbol((char)b))
                            sb.Append((char)b);
                        else
                            sb.Append(".");
                    }

                    DataObject wdf = new DataObject();
                    wdf.SetData(DataFormats.Text, sb.ToString());
                    Clipboard.SetDataObject(wdf, true);
                }

            }
        }
        #endregion
    }
}
