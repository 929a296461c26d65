/*
 * Modal dialog for editing one bookmark over a MemoryRange: its name, notes, offset and length
 * (typed in decimal or hex), two colors, and a read-only preview of the covered bytes. Changing
 * the address, length or display format runs ShowValue, which reads and formats the bytes on a
 * background task and hands the text to SetPreviewText, where a version counter lets only the
 * newest request update the preview. OK only raises a flag and closes; FormClosing then validates
 * the numbers against the source length, copies the edits into fields and sets DialogResult to OK.
 * Callers should read Offset, Length, Description, Notes and TextValue after an OK result, while
 * the two colors are read live from the picture boxes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Common.Resources;
using Data.Memory;
using Logic.Core;
using Services.Logger;
using Services.Trace;
using Utils.Data;

namespace WPFComponents.DataDisplay.Hex.Dialogs
{
    /// <summary>
    /// Bookmarks window for the hex view
    /// </summary>
    partial class BookmarkWindow
    {
        /// <summary>
        /// Byte source shown in the preview; null disables the upper bound check in ValidateOffset
        /// but would make the preview read throw.
        /// </summary>
        private readonly MemoryRange _source;
        /// <summary>
        /// Null until an OK close passes validation, like _notes and _textValue.
        /// </summary>
        private string _description;
        private string _notes;
        private long _offset;
        private long _length;
        private string _textValue;
        /// <summary>
        /// Set only by the OK button, so FormClosing can tell an OK close from any other close.
        /// </summary>
        private bool _bookmark;
        /// <summary>
        /// Guards the Seek and Read pair so overlapping preview tasks cannot move the shared
        /// position between each other's calls.
        /// </summary>
        private readonly object _sourceLock = new object();
        /// <summary>
        /// Incremented for each preview request; a finished task shows its text only if its number
        /// is still the latest.
        /// </summary>
        private int _previewVersion;

        public BookmarkWindow(MemoryRange source, string description, string notes, long offset, long length, Color bgColr, Color textColor)
        {
            InitializeComponent();
            comboBoxBase.Items.Clear();
            comboBoxBase.Items.AddRange(
                new object[]
                    {
                        ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocationBaseDecimal"),
                        ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowLocationBaseHex")
                    });
            // Decimal is index 0. The text boxes are still empty here, so the conversion handler
            // this triggers changes nothing.
            comboBoxBase.SelectedIndex = 0;
            _source = source;
            _offset = offset;
            _length = length;
            // Fires ShowValue, which returns at once because the address box is still empty.
            comboBoxShowAs.SelectedIndex = 0;

            textBoxDescription.Text = description;
            textBoxNotes.Text = notes;
            // Offsets are written in decimal to match the base chosen above.
            textBoxAddress.Text = offset.ToString();
            textBoxLength.Text = length.ToString();
            pictureBoxBgColor.BackColor = bgColr;
            pictureBoxTextColor.BackColor = textColor;

            // Takes a new version number, so any preview started by the TextChanged handlers above
            // is ignored when it finishes.
            ShowValue();
        }

        public long Offset
        {
            get { return _offset; }
        }

        public long Length
        {
            get { return _length; }
        }

        public string Description
        {
            get { return _description; }
        }

        public string Notes
        {
            get { return _notes; }
        }

        public string TextValue
        {
            get { return _textValue; }
        }

        /// <summary>
        /// Read from the swatch rather than stored, so it reflects a picked color even if the
        /// dialog was cancelled.
        /// </summary>
        public Color BgColor
        {
            get { return pictureBoxBgColor.BackColor; }
        }

        public Color TextColor
        {
            get { return pictureBoxTextColor.BackColor; }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Validation and copying of values happen in FormClosing, which can still cancel this
            // close.
            _bookmark = true;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void comboBoxShowAs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shared by the format box and the address and length TextChanged events. The guard
            // only applies to the format selection.
            if (comboBoxShowAs.SelectedIndex < 0)
                return;

            ShowValue();
        }

        /// <summary>
        /// Runs after SelectedIndex has changed, so the text still holds the old base. Index 0
        /// reads it as hex and writes decimal, e.g. "000000FF" becomes "255". The other branch does
        /// the reverse, writing 255 as "000000FF". Text that does not parse is left unchanged.
        /// </summary>
        private void comboBoxBase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // convert numbers bases
            if (comboBoxBase.SelectedIndex == 0)
            {
                long i;
                // Each rewrite fires TextChanged and a preview that may mix the two bases; the
                // last one, after both boxes are converted, holds the newest version and wins.
                if (Int64.TryParse(textBoxAddress.Text, System.Globalization.NumberStyles.HexNumber, null, out i))
                    textBoxAddress.Text = i.ToString();
                if (Int64.TryParse(textBoxLength.Text, System.Globalization.NumberStyles.HexNumber, null, out i))
                    textBoxLength.Text = i.ToString();
            }
            else
            {
                long i;
                if (Int64.TryParse(textBoxAddress.Text, out i))
                    textBoxAddress.Text = i.ToString("X8");
                if (Int64.TryParse(textBoxLength.Text, out i))
                    textBoxLength.Text = i.ToString("X8");
            }
        }

        private void HexViewWindowBookmark_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_bookmark)
            {
                // Cleared before validating, so after a rejected OK the next close is only
                // validated if OK is pressed again.
                _bookmark = false;

                // validate numbers
                long offset, length;
                // The text is parsed in the base shown in the combo box, matching how ShowValue
                // reads it.
                if (comboBoxBase.SelectedIndex == 0)
                {                    
                    if (!Int64.TryParse(textBoxAddress.Text, out offset) || !ValidateOffset(offset))
                    {
                        MessageBox.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowErrorInvalidOffset"), ResourceService.GetString("GlobalWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Keeps the dialog open so the user can correct the value.
                        e.Cancel = true;
                        return;
                    }
                    
                    if (!Int64.TryParse(textBoxLength.Text, out length) || !ValidateLength(offset, length))
                    {
                        MessageBox.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowErrorInvalidLength"), ResourceService.GetString("GlobalWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                        return;
                    }
                }
                else
                {
                    
                    if (!Int64.TryParse(textBoxAddress.Text, System.Globalization.NumberStyles.HexNumber, null, out offset) || !ValidateOffset(offset))
                    {
                        MessageBox.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowErrorInvalidOffset"), ResourceService.GetString("GlobalWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                        return;
                    }
                    
                    if (!Int64.TryParse(textBoxLength.Text, System.Globalization.NumberStyles.HexNumber, null, out length) || !ValidateLength(offset, length))
                    {
                        MessageBox.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsBookmarkWindowErrorInvalidLength"), ResourceService.GetString("GlobalWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                        return;
                    }
                }
                // Reached only when both numbers are valid; on any other close the fields keep
                // their constructor values.
                _offset = offset;
                _length = length;
                _description = textBoxDescription.Text;
                _notes = textBoxNotes.Text;
                _textValue = textBoxValue.Text;

                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Returns silently on unparsable or out-of-range input, leaving the previous preview text
        /// in place.
        /// </summary>
        private void ShowValue()
        {
            long offset, length;
            if (comboBoxBase.SelectedIndex == 0)
            {
                if (!Int64.TryParse(textBoxAddress.Text, out offset) || !ValidateOffset(offset))
                    return;
                if (!Int64.TryParse(textBoxLength.Text, out length) || !ValidateLength(offset, length))
                    return;
            }
            else
            {
                if (!Int64.TryParse(textBoxAddress.Text, System.Globalization.NumberStyles.HexNumber, null, out offset) || !ValidateOffset(offset))
                    return;
                if (!Int64.TryParse(textBoxLength.Text, System.Globalization.NumberStyles.HexNumber, null, out length) || !ValidateLength(offset, length))
                    return;
            }

            textBoxValue.Text = ResourceService.GetString("ClientServicesProgressDialogProgressDialogWindowPleaseWait");

            // Format and version are captured on the UI thread because the task must not touch the
            // controls.
            string format = comboBoxShowAs.Text;
            int version = ++_previewVersion;
            Task task = new Task(() =>
            {
                string txt = String.Empty;
                try
                {
                    // A zero length gives an empty array, which each format turns into an empty
                    // string.
                    byte[] bytes = new byte[length];
                    lock (_sourceLock)
                    {
                        _source.Seek(offset, SeekOrigin.Begin);
                        _source.Read(bytes, 0, bytes.Length);
                    }

                    // A format text not listed leaves txt empty.
                    switch (format)
                    {
                        case "Hex":
                            txt = GetHexString(bytes);
                            break;
                        case "ASCII":
                            TextOperations.CleanAsciiNullValues(bytes);
                            txt = TextOperations.ReadString(bytes, 0, bytes.Length, TextEncoding.Ascii);
                            break;
                        case "Unicode":
                            TextOperations.CleanUnicodeNullValues(bytes);
                            txt = TextOperations.ReadString(bytes, 0, bytes.Length, TextEncoding.Unicode, Endianity.Little);
                            break;
                        case "UTF8":
                            TextOperations.CleanAsciiNullValues(bytes);
                            txt = TextOperations.ReadString(bytes, 0, bytes.Length, TextEncoding.Utf8);
                            break;
                        case "7Bit":
                            txt = TextOperations.ReadString(bytes, 0, bytes.Length, TextEncoding.SevenBit, Endianity.Little);
                            break;
                    }
                    SetPreviewText(version, txt);
                }
                catch (Exception exp)
                {
                    TraceService.Trace(TraceLevel.Error, "Error occured while trying to open file externally: {0}", exp.Message);
                    ServiceLog.Error(exp);
                    // txt is still empty unless the failure came after it was set, so a failed
                    // read clears the "please wait" text.
                    SetPreviewText(version, txt);
                }                
            }, OperationThread.Background);
            task.Start();
        }

        /// <summary>
        /// Re-invokes itself on the UI thread when called from the task, then drops the text if a
        /// newer request exists. For example, if requests 3 and 4 overlap and 3 finishes last, its
        /// text is discarded.
        /// </summary>
        private void SetPreviewText(int version, string txt)
        {
            if (textBoxValue.InvokeRequired)
            {
                textBoxValue.Invoke(new MethodInvoker(() => SetPreviewText(version, txt)));
                return;
            }
            if (version == _previewVersion)
                textBoxValue.Text = txt;
        }

        private static string GetHexString(byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;

            // BitConverter gives "0A-FF", which becomes "0A FF".
            string str = BitConverter.ToString(bytes);
            str = str.Replace("-", " ");
            return str;
        }

        /// <summary>
        /// An offset equal to the source length is accepted, so it also checks an exclusive end
        /// position.
        /// </summary>
        private bool ValidateOffset(long offset)
        {
            if (offset < 0)
                return false;

            if (_source != null && offset > _source.Length)
                return false;

            return true;
        }

        private bool ValidateLength(long offset, long length)
        {
            if (!ValidateOffset(offset))
                return false;

            if (length < 0)
                return false;

            // The end must not pass the source length: with Length 100 and offset 90, length 10
            // passes (end 100) and 11 fails (end 101). A sum that overflows wraps to a negative
            // value and is rejected.
            return ValidateOffset(offset + length);
        }

        private void buttonColorBg_Click(object sender, EventArgs e)
        {
            // Seeded with the current swatch color; the swatch changes only when the user
            // confirms.
            ColorDialog colorDialog = new ColorDialog();
            colorDialog.Color = pictureBoxBgColor.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
                pictureBoxBgColor.BackColor = colorDialog.Color;
        }

        private void buttonColorText_Click(object sender, EventArgs e)
        {
            ColorDialog colorDialog = new ColorDialog();
            colorDialog.Color = pictureBoxTextColor.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
                pictureBoxTextColor.BackColor = colorDialog.Color;
        }
    }
}
