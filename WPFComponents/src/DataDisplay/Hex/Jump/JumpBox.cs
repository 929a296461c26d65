/*
 * A toolbar combo box for entering a jump target as a decimal number or a 0x-prefixed hex number,
 * backed by a most-recent-first list kept in the jump configuration section. The constructor and
 * every successful save reload the dropdown from that section. Pressing Enter and picking from the
 * dropdown both check the text with IsTextValid. Valid text that differs from the last accepted
 * value is recorded and saved, and invalid text is replaced by that last value. GetJumpValue
 * parses the text for callers, and SetJumpValue writes a number into the box and saves it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Services.Configuration;
using Utils.Collections;

namespace WPFComponents.DataDisplay.Hex.Jump
{
	internal class JumpBox : ToolStripComboBox
	{
	    /// <summary>
	    /// True while the text differs from the last accepted value; SaveLastJump writes only in
	    /// that case and then clears it.
	    /// </summary>
	    private bool _isDirty;
        /// <summary>
        /// Set for the whole of SaveLastJump so that the SelectedIndex change it makes does not
        /// re-enter validation and saving.
        /// </summary>
        private bool _currentlySaved;
        /// <summary>
        /// Last value accepted as valid; it is put back into the box when the user enters text that
        /// does not parse.
        /// </summary>
        private string _previousJumpValue = string.Empty;

		public JumpBox()
		{
			FlatStyle = FlatStyle.Standard;
            LoadItems();
		}

	    /// <summary>
	    /// Rebuilds the dropdown in stored order, which is newest first because SaveLastJump
	    /// inserts at index 0.
	    /// </summary>
	    private void LoadItems()
	    {
	        Items.Clear();
            var jumpConfiguration = ConfigurationService.GetSection<JumpConfiguration>();
            foreach (RecentJumpConfiglet lastJump in jumpConfiguration.RecentJumps)
            {
                Items.Add(lastJump.Value);
            }
	    }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!_currentlySaved)
            {
                if (IsTextValid(Text))
                {
                    _isDirty = _previousJumpValue != Text;
                    if (_isDirty)
                    {
                        _previousJumpValue = Text;
                    }
                    SaveLastJump();
                }
                else
                {
                    Text = _previousJumpValue;
                    _isDirty = false;
                }
            }
            base.OnSelectedIndexChanged(e);
        }

		protected override void OnKeyUp(KeyEventArgs e)
		{
            // KeyValue 13 is the Enter key; the accept-or-revert logic runs only then.
            if (e.KeyValue == 13)
			{
                if (IsTextValid(Text))
                {
                    _isDirty = _previousJumpValue != Text;
                    if (_isDirty)
                    {
                        _previousJumpValue = Text;
                    }
                    SaveLastJump();
                }
                else
                {
                    Text = _previousJumpValue;
                    _isDirty = false;
                }
            }
		}

		/// <summary>
		/// Moves the current text to the front of the recent list, removing any earlier copy so
		/// each value appears once, trims the list to SaveLimit, saves it and reloads the dropdown.
		/// Example: with SaveLimit 10 and ten stored entries, a new value makes eleven and
		/// RemoveRange(10, 1) drops the oldest. When _isDirty is false it only toggles the guard.
		/// </summary>
		private void SaveLastJump()
		{
            _currentlySaved = true;
		    if (_isDirty)
		    {
		        string lastJump = Text;

		        var jumpConfiguration = ConfigurationService.GetSection<JumpConfiguration>();
                var item = jumpConfiguration.RecentJumps.FirstOrDefault(i => i.Value == lastJump);
		        if (item != null)
		        {
                    jumpConfiguration.RecentJumps.Remove(item);
		        }
                jumpConfiguration.RecentJumps.Insert(0, new RecentJumpConfiglet() { Value = lastJump });

                if (jumpConfiguration.RecentJumps.Count > jumpConfiguration.SaveLimit)
                {
                    jumpConfiguration.RecentJumps.RemoveRange(jumpConfiguration.SaveLimit,
                                                              jumpConfiguration.RecentJumps.Count - jumpConfiguration.SaveLimit);
                }
                jumpConfiguration.Save();

                LoadItems();
                if (Items.Count > 0)
                {
                    // Reselecting the newest entry raises OnSelectedIndexChanged, which the guard
                    // set above turns into a no-op.
                    SelectedIndex = 0; 
                }

                _isDirty = false;
            }
            _currentlySaved = false;
		}

		/// <summary>
		/// Reading this parses the box text and, when the text parses, also calls SaveLastJump, so
		/// a read can write to configuration.
		/// </summary>
		public Pair<long, bool> CurrentJumpValue
		{
			get
			{
			    return GetJumpValue();
			}
		}

		/// <summary>
		/// Formats the value as uppercase hex with a 0x prefix (255 with hex true gives "0xFF") or
		/// as plain decimal, then marks it dirty to force a save.
		/// </summary>
		public void SetJumpValue(long offset, bool hex)
		{
            //Set jump box hex or non-hex string value according to value data type
            string strValue;
		    if (hex)
            {
               strValue = "0x" + string.Format("{0:X}", offset);
            }
		    else
		    {
		        strValue = offset.ToString();
		    }
            Text = strValue;
		    _isDirty = true;
            SaveLastJump();
		}

        /// <summary>
        /// A trailing L or l is stripped first. Decimal parsing is tried next, and a negative
        /// result is rejected. If that fails, the text after the first lowercase x is parsed as
        /// hex, with surrounding spaces allowed. Example: "0x1Fl" becomes "0x1F", fails decimal
        /// parsing, and "1F" gives 31, so it is valid; "-5" parses but is rejected.
        /// </summary>
        private static bool IsTextValid(string text)
        {
            var enUsCulture = new CultureInfo("en-US");
            bool parsedSuccessfully = false;
            long value = -1;

            if (!string.IsNullOrEmpty(text) && string.Compare(text.Substring(text.Length - 1, 1), "L", StringComparison.OrdinalIgnoreCase) == 0)
            {
                text = text.Substring(0, text.Length - 1);
            }

            if (!long.TryParse(text, out value))
            {
                if (text.Contains("x"))
                {
                    string[] parts = text.Split(new[] { 'x' }, 2);
                    parsedSuccessfully = long.TryParse(parts[1],
                                                         NumberStyles.AllowHexSpecifier | NumberStyles.AllowTrailingWhite |
                                                         NumberStyles.AllowLeadingWhite, enUsCulture, out value);
                }
            }
            else
            {
                parsedSuccessfully = value >= 0;
            }
            return parsedSuccessfully;
        }

        /// <summary>
        /// Parses the selected item by the same rules as IsTextValid. Returns -1 when nothing is
        /// selected or the item does not parse, and adds a valid item to Items if it is missing.
        /// </summary>
        public long GetSelectItemNumericValue()
	    {
            var enUsCulture = new CultureInfo("en-US");
            bool parsedSuccessfully = false;
            long value = long.MinValue;

            if (SelectedItem != null)
            {
                string selectedItem = SelectedItem.ToString();
                if (selectedItem.Length > 0 && string.Compare(selectedItem.Substring(selectedItem.Length - 1, 1), "L", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    selectedItem = selectedItem.Substring(0, selectedItem.Length - 1);
                }

                if (!long.TryParse(selectedItem, out value))
                {
                    if (selectedItem.Contains("x"))
                    {
                        string[] parts = selectedItem.Split(new[] { 'x' }, 2);
                        parsedSuccessfully = long.TryParse(parts[1],
                                                             NumberStyles.AllowHexSpecifier | NumberStyles.AllowTrailingWhite |
                                                             NumberStyles.AllowLeadingWhite, enUsCulture, out value);
                    }
                }
                else
                {
                    parsedSuccessfully = value >= 0;
                }

                if (!Items.Contains(SelectedItem))
                {
                    if (parsedSuccessfully)
                    {
                        Items.Add(SelectedItem);
                    }
                }
            }

            if (!parsedSuccessfully)
            {
                return -1;
            }
            return value;
	    }

        /// <summary>
        /// Strips a 0x or 0X prefix and a trailing uppercase L, then parses as hex or, with
        /// NumberStyles.None, as plain digits with no sign. Example: "0x10" gives 16. Returns null
        /// on failure; on success it also saves the text as a recent jump.
        /// </summary>
        private Pair<long, bool> GetJumpValue()
        {
            // Jump to a location by its numeric value
            var jumpString = Text.Trim();
            bool hex = false;
            long value;
            if (jumpString.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = true;
                jumpString = jumpString.Substring(2, jumpString.Length - 2);
            }

            if (jumpString.EndsWith("L"))
            {
                jumpString = jumpString.Substring(0, jumpString.Length - 1);
            }

            if (long.TryParse(jumpString,
                              hex
                                  ? NumberStyles.AllowHexSpecifier | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingWhite
                                  : NumberStyles.None, null, out value))
            {
                SaveLastJump();
                return new Pair<long, bool>(value , true);
            }

            return null;
        }
	}
}
