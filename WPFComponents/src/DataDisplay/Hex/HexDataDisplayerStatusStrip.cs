/*
 * Builds a WinForms status strip with a left-aligned message label, a spring, and three bordered
 * right-aligned labels for length, offset and selection. Each label's text is exposed as a string
 * property. Callers set these properties; the strip only stores and shows the text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WPFComponents.DataDisplay.Hex
{
    /// <summary>
    /// Status strip of the hex data displayer.
    /// </summary>
    internal class HexDataDisplayerStatusStrip : StatusStrip
    {
        private readonly ToolStripStatusLabel _status;
        private readonly ToolStripStatusLabel _length;
        private readonly ToolStripStatusLabel _offset;
        private readonly ToolStripStatusLabel _selection;

        public HexDataDisplayerStatusStrip()
        {
            // Suspends layout while the items are configured and added, so the strip lays out once
            // at ResumeLayout rather than after each change.
            SuspendLayout();
            AutoSize = false;
            SizingGrip = false;

            // A spring label takes whatever width the other items leave, which pushes the three
            // labels after it to the right edge.
            ToolStripStatusLabel spring = new ToolStripStatusLabel
            {
                Spring = true
            };

            #region Main No Message Status Part
            // Flat with no borders, unlike the three bordered labels, so it reads as a plain
            // message area.
            this._status = new ToolStripStatusLabel
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                BorderStyle = Border3DStyle.Flat,
                BorderSides = ToolStripStatusLabelBorderSides.None,
                AutoSize = true,
                Width = 300,
                Alignment = ToolStripItemAlignment.Left
            };
            #endregion

            this._length = new ToolStripStatusLabel
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                BorderStyle = Border3DStyle.SunkenOuter,
                BorderSides = ToolStripStatusLabelBorderSides.All,
                AutoSize = true,
                Width = 100,
                Alignment = ToolStripItemAlignment.Right
            };

            this._offset = new ToolStripStatusLabel
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                BorderStyle = Border3DStyle.SunkenOuter,
                BorderSides = ToolStripStatusLabelBorderSides.All,
                AutoSize = true,
                Width = 100,
                Alignment = ToolStripItemAlignment.Right
            };

            this._selection = new ToolStripStatusLabel
            {
                DisplayStyle = ToolStripItemDisplayStyle.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                BorderStyle = Border3DStyle.SunkenOuter,
                BorderSides = ToolStripStatusLabelBorderSides.All,
                AutoSize = true,
                Width = 100,
                Alignment = ToolStripItemAlignment.Right
            };

            // The order matters: the status label, then the spring, then length, offset and
            // selection, appear from left to right.
            Items.AddRange(new ToolStripItem[] { this._status, spring, this._length, this._offset, this._selection });

            ResumeLayout();
        }
        #region Message Area
        /// <summary>
        /// Each value property reads and writes its label's Text directly, so a getter returns
        /// exactly what was last set.
        /// </summary>
        public string StatusValue
        {
            get { return _status.Text; }
            set { _status.Text = value; }
        }
        #endregion

        public string LengthValue
        {
            get { return _length.Text; }
            set { _length.Text = value; }
        }

        public string OffsetValue
        {
            get { return _offset.Text; }
            set { _offset.Text = value; }
        }

        public string SelectionValue
        {
            get { return _selection.Text; }
            set { _selection.Text = value; }
        }
    }
}
