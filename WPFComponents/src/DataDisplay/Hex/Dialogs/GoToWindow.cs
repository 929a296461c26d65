/*
 * Dialog that asks for an offset into data of a given length and turns it into an absolute
 * position, counted from the beginning, the current position or the end, typed in decimal or hex.
 * The constructor restores the radix, origin and text of the last accepted jump from static fields
 * shared by every instance. Pressing Go sets a flag and closes the dialog. The FormClosing handler
 * then parses and range-checks the text. It either sets DialogResult to OK, stores the result and
 * saves the options, or shows a warning and cancels the close. Callers read NewOffset or Value
 * after the dialog returns.
 */
namespace WPFComponents.DataDisplay.Hex.Dialogs {
    using System;
    using System.Text;
    using System.Windows.Forms;
    using Components.AutoStrings;

    using Common.Resources;
    using global::Services.Messages;

    internal partial class GoToWindow : AutoStringsForm {
        /// <summary>
        /// Shared by all instances and written only by SetLastOptions after an accepted jump. It is
        /// null until then, so the first dialog shows the current offset instead.
        /// </summary>
        private static string _lastOffset;
        private static InputType _lastInputType = InputType.Hex;
        private static SearchType _lastSearch = SearchType.Current;

        private readonly long _currenOffset;
        private readonly long _length;
        private long _offset;
        /// <summary>
        /// Set only by the Go button, so that FormClosing validates just that close; other ways of
        /// closing skip the checks.
        /// </summary>
        private bool _goTo;

        public GoToWindow(long currentOffset, long length) {
            _currenOffset = currentOffset;
            _length = length;
            this.InitializeComponent();

            string current;

            if (_lastInputType == InputType.Hex) {
                this.radioButtonHex.Checked = true;
                // Eight uppercase hex digits, e.g. 255 becomes 000000FF.
                current = currentOffset.ToString("X8");
            }
            else {
                this.radioButtonDec.Checked = true;
                current = currentOffset.ToString();
            }

            switch (_lastSearch) {
                case SearchType.Beginning:
                    this.radioButtonBeginning.Checked = true;
                    break;
                case SearchType.Current:
                    this.radioButtonCurrent.Checked = true;
                    break;
                case SearchType.End:
                    this.radioButtonEnd.Checked = true;
                    break;
            }

            this.textBoxOffset.Text = _lastOffset ?? current;
        }

        private void buttonGo_Click(object sender, EventArgs e) {
            this._goTo = true;
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void HexViewWindowGoTo_FormClosing(object sender, FormClosingEventArgs e) {
            if (this._goTo) {
                this._goTo = false;
                // Empty text skips all checks, and the dialog closes without DialogResult being
                // set to OK.
                if (this.textBoxOffset.Text.Length > 0) {
                    string offset = this.textBoxOffset.Text;
                    // Strips an optional 0x prefix (hex only) and a trailing L or l, e.g. 0x1AL
                    // becomes 1A, which parses as 26.
                    if (this.radioButtonHex.Checked && offset.StartsWith("0x")) {
                        offset = offset.Substring(2, offset.Length - 2);
                    }
                    if (offset.Length > 0 && String.Compare(offset.Substring(offset.Length - 1, 1), "L", StringComparison.OrdinalIgnoreCase) == 0) {
                        offset = offset.Substring(0, offset.Length - 1);
                    }

                    long toGo;
                    // The sign is removed before parsing and applied afterwards, so -1A in hex
                    // gives -26.
                    string sign = offset.Length > 0 ? offset.Substring(0, 1) : String.Empty;
                    if (sign == "-" || sign == "+") {
                        offset = offset.Substring(1);
                    }
                    bool negative = sign == "-";
                    bool ok = (this.radioButtonDec.Checked) ? Int64.TryParse(offset, out toGo) : Int64.TryParse(offset, System.Globalization.NumberStyles.HexNumber, null, out toGo);
                    if (negative) {
                        toGo = -toGo;
                    }

                    if (ok) {
                        // Negative values pass only when the origin is the current position, and
                        // the sum must then stay within 0 to _length inclusive.
                        if (toGo >= 0 || (this.radioButtonCurrent.Checked)) {
                            if (this.radioButtonBeginning.Checked) {
                                if (toGo <= this._length) {
                                    this._offset = toGo;
                                    this.DialogResult = DialogResult.OK;
                                    this.SetLastOptions();
                                    return; // Ok
                                }
                            }
                            else if (this.radioButtonCurrent.Checked) {
                                // E.g. current 100, length 200 and input -30 give 70, which passes
                                // both checks and becomes the new offset.
                                if (this._currenOffset + toGo <= this._length && this._currenOffset + toGo >= 0) {
                                    this._offset = this._currenOffset + toGo;
                                    this.DialogResult = DialogResult.OK;
                                    this.SetLastOptions();
                                    return; // Ok
                                }
                            }
                            else {
                                if (toGo <= this._length) {
                                    // Counts back from the end: length 200 and input 10 give 190,
                                    // and input 200 gives 0.
                                    this._offset = this._length - toGo;
                                    this.DialogResult = DialogResult.OK;
                                    this.SetLastOptions();
                                    return; // Ok
                                }
                            }
                            // Reached when the number parsed but is out of range; cancelling the
                            // close keeps the dialog open for correction.
                            MessageService.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToErrorInvalidOffset"), ResourceService.GetString("GlobalWarning"), MessageInput.Ok, MessageType.Warning);
                            e.Cancel = true;
                            return;
                        }
                    }
                    // Reached when parsing fails or a negative value is given with Beginning or
                    // End.
                    MessageService.Show(ResourceService.GetString("ClientDataDisplayHexDataDisplayDialogsGoToErrorInvalidOffset"), ResourceService.GetString("GlobalWarning"), MessageInput.Ok, MessageType.Warning);
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void OnRadioButtonTypeCheckedChanged(object sender, EventArgs e) {
            // CheckedChanged fires both for the button losing the check and for the one gaining
            // it. Returning early for the former makes the conversion run once.
            if (!((RadioButton)sender).Checked) {
                return;
            }

            if (this.radioButtonHex.Checked) {
                long offset;
                // Reads the text as decimal and rewrites it as hex, e.g. 255 becomes 000000FF.
                // Text that does not parse is left as it is.
                if (Int64.TryParse(this.textBoxOffset.Text, out offset)) {
                    this.textBoxOffset.Text = offset.ToString("X8");
                }
            }
            else {
                string offset = this.textBoxOffset.Text;
                if (offset.StartsWith("0x")) {
                    offset = offset.Substring(2, offset.Length - 2);
                }
                if (offset.Length > 0 && String.Compare(offset.Substring(offset.Length - 1, 1), "L", StringComparison.OrdinalIgnoreCase) == 0) {
                    offset = offset.Substring(0, offset.Length - 1);
                }

                long value;
                // E.g. FF or 0xFF becomes 255.
                if (Int64.TryParse(offset, System.Globalization.NumberStyles.HexNumber, null, out value)) {
                    this.textBoxOffset.Text = value.ToString();
                }
            }
        }

        /// <summary>
        /// Called only after a jump is accepted, so cancelled or rejected input never replaces the
        /// remembered options.
        /// </summary>
        private void SetLastOptions() {
            if (this.radioButtonDec.Checked) {
                _lastInputType = InputType.Dec;
            }
            else if (this.radioButtonHex.Checked) {
                _lastInputType = InputType.Hex;
            }
            if (this.radioButtonBeginning.Checked) {
                _lastSearch = SearchType.Beginning;
            }
            else if (this.radioButtonCurrent.Checked) {
                _lastSearch = SearchType.Current;
            }
            else if (this.radioButtonEnd.Checked) {
                _lastSearch = SearchType.End;
            }
            _lastOffset = this.textBoxOffset.Text;
        }

        public long Value {
            // Distance from the offset passed to the constructor, e.g. 70 - 100 = -30. Before a
            // jump is accepted _offset is 0, so this returns the negated starting offset.
            get { return this._offset - this._currenOffset; }
        }

        public long NewOffset {
            get { return this._offset; }
        }

        /// <summary>
        /// Reads the static field, so it reports the last text accepted by any instance, not only
        /// this one.
        /// </summary>
        public string JumpOffset {
            get { return _lastOffset; }
        }

        public SearchType SelectedSearchType {
            get { return _lastSearch; }
        }

        public InputType SelectedInputType {
            get { return _lastInputType; }
        }

        #region IDisposable Membres

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Origin the entered number is measured from.
        /// </summary>
        public enum SearchType {
            Beginning,
            Current,
            End,
        }

        public enum InputType {
            Dec,
            Hex,
        }
    }
}
