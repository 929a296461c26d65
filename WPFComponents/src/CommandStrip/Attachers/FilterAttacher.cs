using System;
using System.Windows.Forms;
using Common.Resources;
using WPFComponents.Utils;

namespace WPFComponents.CommandStrip.Attachers
{
    using Components.FilterableVirtualListView;

    /// <summary>
    /// Attaches the functionality of Find as You Type
    /// </summary>
    static class FilterAttacher
    {
        /// <summary>
        /// Modifies a given ToolStrip by adding a label and a filter text box.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="toolStrip"></param>
        public static void Attach(FilterableVirtualListViewControl control, ToolStrip toolStrip)
        {
            // The label is added ahead of the text box, so the caption sits to the left of the
            // filter field on the strip.
            var label = new ToolStripLabel(ResourceService.GetString("ClientDataDisplayListViewToolStripsFind"));
            var textBox = new FilterTextBox(control, ResourceService.GetString("ClientDataDisplayListViewToolStripsFilter"))
                          {
                              BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
                          };
            // The items go onto the end of the existing item list, so any buttons already on the
            // strip stay in front of the find controls.
            toolStrip.Items.AddRange(new ToolStripItem[] {label, textBox});
        }

        /// <summary>
        /// Helper class, handles events.
        /// </summary>
        private class FilterTextBox : ToolStripTextBox
        {
            /// <summary>
            /// Reference to the FilterHandler class which handles text changes
            /// </summary>
            private FilterHandler _filterHandler;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="control"></param>
            /// <param name="text"></param>
            public FilterTextBox(FilterableVirtualListViewControl control, string text) : base(text)
            {
                // The helper is not stored in a field; it only has to attach itself to this text
                // box when it is constructed.
                new ToolStripTextBoxDisposeHelper(this);
                _filterHandler = new FilterHandler(control);
                // Every keystroke raises TextChanged, so the list is filtered again on each edit,
                // including when the text becomes empty.
                TextChanged += _filterHandler.OnTextChanged;
            }

            protected override void Dispose(bool disposing)
            {
                // Unsubscribe before clearing the handler, because once the field is null the
                // subscription could no longer be removed.
                TextChanged -= _filterHandler.OnTextChanged;
                _filterHandler = null;
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Helper class, handles events.
        /// </summary>
        private class FilterHandler
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="control"></param>
            public FilterHandler(FilterableVirtualListViewControl control)
            {
                ListViewControl = control;
            }

            /// <summary>
            /// the event raised once the text has changed in the filter text box
            /// </summary>
            /// <remarks>
            /// Invokes <see cref="ListViewControl"/>'s method once the text has been changed in the filter
            /// text box. Finds the new string to filter and invokes filter on the control.
            /// </remarks>
            /// <param name="sender">Sender of the event</param>
            /// <param name="e">Event parameters</param>
            public void OnTextChanged(object sender, EventArgs e)
            {
                // The text is read from the sender, not from a stored reference, so this handler
                // only works when a ToolStripTextBox raises the event.
                var stringToFilterBy = ((ToolStripTextBox)(sender)).Text;
                ListViewControl.OnFilterChange(sender, new FilterListEventArgs(stringToFilterBy));
            }


            /// <summary>
            /// Gets and sets the reference to the control this class represent
            /// </summary>
            protected FilterableVirtualListViewControl ListViewControl { get; set; }
        }
    }
}
