/*
 * A TextBox that accepts only characters matching a regular expression. Typed characters are
 * checked one at a time in OnKeyPress. Pasted text is filtered character by character in WndProc
 * before it is inserted, in place of the native paste.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Components.TextBoxRestricted
{
    public class TextBoxRestrictedControl : TextBox
    {
        private const int WM_PASTE = 0x0302;

        private readonly Regex _filter;

        public TextBoxRestrictedControl(string filter)
        {
            // The pattern is tested against each single character, ignoring case. For example,
            // with "[0-9]", pasting "a1b2" inserts "12".
            _filter = new Regex(filter, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Backspace (8) and Ctrl+V (22) always pass through; the content of a paste is
            // filtered when its message reaches WndProc.
            if ((e.KeyChar != 8) && (e.KeyChar != 22) && !ValidateChar(e.KeyChar))
            {
                e.Handled = true;
            }

            base.OnKeyPress(e);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_PASTE:
                    try
                    {
                        // If the clipboard can't be read, the ExternalException is swallowed and
                        // nothing is inserted. The base WndProc is not called for this message, so
                        // the default paste never runs.
                        var filteredText = FilterInput(Clipboard.GetText());

                        if (SelectionLength > 0)
                        {
                            SelectedText = filteredText;
                        }
                        else
                        {
                            
                            SelectedText += filteredText;
                        }

                    }
                    catch (ExternalException)
                    {
                    }
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        private string FilterInput(string text)
        {
            var sb = new StringBuilder();

            if (_filter != null)
            {
                var validChars = text.Where(ValidateChar);

                foreach (var c in validChars)
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        private bool ValidateChar(char c)
        {
            return _filter.IsMatch(c.ToString());
        }
    }
}
