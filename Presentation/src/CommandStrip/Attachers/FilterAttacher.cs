using System;
using System.Windows.Forms;
using Common.Resources;
using WPFComponents.Controls.ToolStripEx;
using WPFComponents.Utils;
using Components.FilterableVirtualListView;

namespace Presentation.CommandStrip.Attachers
{
    static class FilterAttacher
    {
        // Want to separate the visual operation of adding several controls 
        // and their responses to changes.
        /// <summary>
        /// Adds a toolbar that contains a 'Find' caption and a textbox for filtering.
        /// The textbox will filter the given indexable array control.
        /// </summary>
        public static void Attach(FilterableVirtualListViewControl control, ToolStrip toolStrip)
        {
            // nice caption
            var label = new ToolStripLabel(ResourceService.GetString("ClientDataDisplayListViewToolStripsFind"));

            // Adds a text so the user knows what to do with the TextBox.
            var textBox = new FilterTextBox(control, ResourceService.GetString("ClientDataDisplayListViewToolStripsFilter"))
            {
                BorderStyle = BorderStyle.FixedSingle,
            };

            toolStrip.Items.AddRange(new ToolStripItem[] { label, textBox });
        }

        private class FilterTextBox : ToolStripTextBox
        {
            private FilterHandler _filterHandler;

            public FilterTextBox(FilterableVirtualListViewControl control, string text) : base(text)
            {
                new ToolStripTextBoxDisposeHelper(this);

                _filterHandler = new FilterHandler(control);

                TextChanged += _filterHandler.OnTextChanged;
            }

            protected override void Dispose(bool disposing)
            {
                TextChanged -= _filterHandler.OnTextChanged;
                _filterHandler = null;
                base.Dispose(disposing);
            }
        }

        private class FilterHandler
        {
            public FilterHandler(FilterableVirtualListViewControl control)
            {
                ListViewControl = control;
            }

            // Captures the text change event of the TextBox, 
            // and sends the new filter text to the ListView with OnFilterChange().
            public void OnTextChanged(object sender, EventArgs e)
            {
                //getting the text (filter) from the textbox.
                string text = ((ToolStripTextBox)sender).Text;
                ListViewControl.OnFilterChange(sender, new FilterListEventArgs(text));
            }

            protected FilterableVirtualListViewControl ListViewControl { get; set; }
        }
    }
}
