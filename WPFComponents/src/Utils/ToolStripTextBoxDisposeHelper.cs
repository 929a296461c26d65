/*
 * Attaches to each text box hosted in a WinForms ToolStrip and counts how often its visibility
 * changes. When the text box is disposed, it removes the text box's OnUserPreferenceChanged
 * handler from SystemEvents.UserPreferenceChanged one time fewer than that count. The handler is
 * obtained by name through reflection, so a text box type without that method is simply skipped.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;


namespace WPFComponents.Utils
{
    public sealed class ToolStripTextBoxDisposeHelper
    {
        private readonly TextBox m_textBox;
        private int _mVisibleCount;

        public static void CreateToolStripDisposeHelpers(ToolStrip toolStrip)
        {
            foreach (ToolStripItem toolItem in toolStrip.Items)
            {
                ToolStripTextBox toolStripTextBox = toolItem as ToolStripTextBox;
                if (toolStripTextBox != null)
                {
                    // The helper is not stored; the event subscriptions on the text box keep it
                    // reachable for as long as the text box is.
                    new ToolStripTextBoxDisposeHelper(toolStripTextBox);
                }
            }
        }

        public ToolStripTextBoxDisposeHelper(ToolStripTextBox textBox)
        {
            m_textBox = textBox.TextBox;
            m_textBox.VisibleChanged += TextBoxVisibleChanged;
            m_textBox.Disposed += TextBoxDisposed;
        }

        #region TextBoxDisposed
        private void TextBoxDisposed(object sender, EventArgs e)
        {
            //catch if OnUserPreferenceChanged can't be found

            try
            {
                var onUserPreferenceChanged = (UserPreferenceChangedEventHandler)Delegate.CreateDelegate(
                    typeof(UserPreferenceChangedEventHandler),
                    m_textBox,
                    "OnUserPreferenceChanged");

                // For example, three visibility changes give two removals, while zero or one give
                // none.
                for (int i = 0; i < _mVisibleCount - 1; i++)
                {
                    SystemEvents.UserPreferenceChanged -= onUserPreferenceChanged;
                }
            }
            catch (MissingMethodException)
            {
                //The Method is was not found
                //Ignore - not a problem
            }
            catch (MemberAccessException)
            {
                //If the exception is that we have no rights to look at the method, this is a problem - throw it forward
                throw;
            }

        }
        #endregion

        private void TextBoxVisibleChanged(object sender, EventArgs e)
        {
            _mVisibleCount++;
        }
    }
}
