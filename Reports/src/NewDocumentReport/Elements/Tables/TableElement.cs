/*
 * Holds rows and column headers for a report table, with layout settings such as width
 * percentages, alternating row colors and border width, and can break itself into smaller tables.
 * SplitByLimit yields chunks that copy the source settings and share its Headers list. Each chunk
 * records its starting row in FirstIndex and the full row count in Total. Only the first chunk
 * keeps the source's Id, header visibility and header color. Content returns the table itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Grids;

namespace Reports.NewDocumentReport.Elements.Tables
{
    public class TableElement : CollectionElement<Row>, IElement
    {
        #region Constructors

        public TableElement()
            : this(null)
        { }

        /// <summary>
        /// WidthsPercents may be null, as the parameterless constructor passes. Border width starts
        /// at 0.5.
        /// </summary>
        public TableElement(int[] percentWidths)
        {
            Headers = new List<Header>();
            WidthsPercents = percentWidths;
            // Row colors are alternating by default.
            AlternateRowColors = true;
            BorderWidth = 0.5f;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs lazily as an iterator, so nothing is copied until the result is enumerated.
        /// </summary>
        public IEnumerable<TableElement> SplitByLimit(int limit)
        {
            // A limit of zero, or a table that already fits, yields this same instance rather than
            // a copy.
            if (Count <= limit || limit == 0)
            {
                yield return this;
                yield break;
            }

            var itemsCount = Count;
            var i = 0;
            var isFirst = true;
            while (itemsCount > limit)
            {
                // Count minus itemsCount is the offset of the next chunk: with 25 rows and limit
                // 10, chunks start at rows 0, 10 and 20, and FirstIndex records the same values.
                var items = this.Skip(Count - itemsCount).Take(limit);
                var table = new TableElement
                                {
                                    WidthsPercents = WidthsPercents,
                                    NotifyMessage = NotifyMessage,
                                    AlternateRowColors = AlternateRowColors,
                                    IsInnerRowTable = IsInnerRowTable,
                                    NotiFyProgressRow = NotiFyProgressRow,
                                    Headers = Headers,
                                    NoHeaders = true,
                                    IsSplittedTable = true,
                                    Total = Count
                                };
                // Only the first chunk shows headers as the source does and is not marked as
                // split. Later chunks have NoHeaders and IsSplittedTable set to true.
                if (isFirst)
                {
                    table.Headers = Headers;
                    table.Id = Id;
                    table.NoHeaders = NoHeaders;
                    table.HeadersColor = HeadersColor;
                    table.IsSplittedTable = false;
                    isFirst = false;
                }
                table.AddRange(items);
                itemsCount -= limit;
                table.FirstIndex = i*limit;
                i++;
                yield return table;
            }
            // The loop stops once at most limit rows remain, and those rows form the last chunk.
            // So 25 rows with limit 10 give chunks of 10, 10 and 5, and 20 rows give two chunks of
            // 10.
            if (itemsCount != 0)
            {
                var lastTable = new TableElement
                    {
                        WidthsPercents = WidthsPercents,
                        Headers = Headers,
                        NotifyMessage = NotifyMessage,
                        AlternateRowColors = AlternateRowColors,
                        NoHeaders = true,
                        IsInnerRowTable = IsInnerRowTable,
                        NotiFyProgressRow = NotiFyProgressRow,
                        Total = Count,
                        FirstIndex = i*limit
                    };
                lastTable.AddRange(this.Skip(Count - itemsCount).Take(itemsCount));
                yield return lastTable;
            }
        }

        #endregion

        #region Properties

        public List<Header> Headers { get; private set; }

        public float BorderWidth { get; set; }

        public int[] WidthsPercents { get; private set; }

        public bool AlternateRowColors { get; set; }

        public Color HeadersColor { get; set; }

        public bool WithoutGridlines { get; set; }

        public bool NotiFyProgressRow { get; set; }

        public string NotifyMessage { get; set; }

        public bool IsSplittedTable { get; protected set; }

        public int FirstIndex { get; set; }

        public int Total { get; set; }

        public bool ReturnReportPdfElement { get; set; }

        public bool IsInnerRowTable { get; set; }

        #endregion

        #region Implementation of IElement

        public object Content
        {
            get { return this; }
        }

        public int PageIndex { get; set; }
        public string PageName { get; set; }

        public string Id { get; set; }
        public int Tabbing { get; set; }

        public bool NoHeaders { get; set; }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Clearing Headers drops only this table's reference. Chunks from SplitByLimit keep their
        /// own reference to the same list.
        /// </summary>
        public override void Dispose()
        {
            Headers = null;
            base.Dispose();
        }

        #endregion
    }
}
