using System;
using System.Drawing;
using System.Windows.Forms;
using Components.FilterableVirtualListView;
using Components.HexView;
using Presentation.DataDisplay.Hex.ResultsOutput;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    /// <summary>
    /// Represents a single result item in a ResultsContainer.
    /// </summary>
    internal abstract class ResultsListItem : ListViewItem, IResultListItem
    {
        /// <summary>
        /// Initializes a new instance of ResultsListItem.
        /// </summary>
        /// <param name="resultsItem">The results item.</param>
        /// <param name="aditionalColumns">The aditional columns.</param>
        protected ResultsListItem(ResultsItem resultsItem, int aditionalColumns) 
            : base(new string[5 + aditionalColumns])
        {
            // Values are copied once at construction; later changes to resultsItem are not
            // reflected.
            ResultsItem = resultsItem;
            Offset = resultsItem.Offset;
            Length = resultsItem.Length;
            Value = resultsItem.Value;
            Source = resultsItem.Source;
            ValueType = resultsItem.ValueType;
        }

        /// <summary>
        /// Updates the text of all sub-items.
        /// </summary>
        public void UpdateResult() 
        {
            MakeSubItems();
        }

        /// <summary>
        /// Makes the sub items.
        /// </summary>
        protected virtual void MakeSubItems()
        {
            // Columns 0 to 4 are fixed; extra columns start at index 5 (see SetColumnText).
            SubItems[0].Text = Id.ToString();
            SubItems[1].Text = CreateDisplayString(Offset, HexDataDisplayerController.InfoBase);
            SubItems[2].Text = CreateDisplayString(Length, HexDataDisplayerController.InfoBase);
            // Embedded null characters are removed so the list shows the text after them.
            SubItems[3].Text = Value == null ? null : Value.Replace("\0", string.Empty);
            SubItems[4].Text = HighlightsUtil.GetSourceText(Source);
            // Turning off UseItemStyleForSubItems lets the source column keep its own blue link
            // colour.
            SetColumnHyperLink(4, Source);
        }

        /// <summary>
        /// Sets the column hyper link.
        /// </summary>
        private void SetColumnHyperLink(int index, object linkSource)
        {
            UseItemStyleForSubItems = false;
            SubItems[index].ForeColor = Color.Blue;
            LinkSource = linkSource;
        }

        /// <summary>
        /// Sets the text of an additional column based on the hierarchy.
        /// </summary>
        protected void SetColumnText(int index, string text)
        {
            // The index counts from the first extra column, so index 0 writes sub-item 5.
            SubItems[5 + index].Text = text;
        }

        private static string CreateDisplayString(long value, HexInfoBase numeralSystem)
        {
            string retVal = null;
            switch (numeralSystem)
            {
                case HexInfoBase.Base10:
                    retVal = value.ToString();
                    break;

                case HexInfoBase.Base16:
                    retVal = string.Format("0x{0:X}", value);
                    break;
                case HexInfoBase.Base10AndBase16:
                    // For example, 255 gives "255 / 0xFF".
                    retVal = string.Format("{0} / 0x{0:X}", value);
                    break;
                // Any other base leaves the cell text null.
                default:
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public int Id { get; set; }
        /// <summary>
        /// Gets the results item.
        /// </summary>
        internal ResultsItem ResultsItem { get; private set; }
        /// <summary>
        /// Gets the offset.
        /// </summary>
        public long Offset { get; protected set; }
        /// <summary>
        /// Gets the length.
        /// </summary>
        public long Length { get; protected set; }
        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; protected set; }
        /// <summary>
        /// Gets the source.
        /// </summary>
        public object Source { get; protected set; }
        /// <summary>
        /// Gets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        public Type ValueType { get; set; }

        internal object LinkSource { get; private set; }
    }
}
