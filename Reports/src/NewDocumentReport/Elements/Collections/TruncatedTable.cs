/*
 * Renders a table capped to a row limit. Reading Content copies the headers and at most the first
 * limit rows into a fresh TableElement flagged ReturnReportPdfElement, and places that table in a
 * Stack. When rows were dropped, it also appends a notice linking to the full file. A limit of
 * zero keeps every row and never adds the notice.
 */
using System.Linq;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Tables;

namespace Reports.NewDocumentReport.Elements.Collections
{
    public class TruncatedTable : TableElement
    {
        #region Fields

        private readonly string _fullFilePath;
        private readonly string _relativePath;
        private readonly int _limit;

        #endregion

        #region Constructors

        public TruncatedTable(string fullFilePath, string relativePath, int limit)
        {
            _fullFilePath = fullFilePath;
            _limit = limit;
            _relativePath = relativePath;
        }

        #endregion

        #region Properties

        public new Stack Content
        {
            get
            {
                var ortoganalStack = new Stack();
                // Zero means no cap. With limit 3 and 5 rows, only rows 1 to 3 are copied into the
                // new table.
                var rows = _limit == 0 ? this : this.Take(_limit);
                var docReportTable = new TableElement { ReturnReportPdfElement = true };
                docReportTable.Headers.AddRange(Headers);
                docReportTable.AddRange(rows);
                ortoganalStack.Add(docReportTable);

                // The notice is added only when rows were actually cut, so limit 3 with exactly 3
                // rows adds nothing.
                if (_limit != 0 && Count > _limit)
                {
                    ortoganalStack.Add(GetWarningContent());
                }

                return ortoganalStack;
            }
        }

        /// <summary>
        /// Pairs the truncation message with an ExternalReference built from the relative and full
        /// paths given at construction.
        /// </summary>
        private IElement GetWarningContent()
        {
            return new Stack(Stack.OrientationType.Horizontal,
                new StringElement(Common.Resources.ResourceService.GetString("ReportsDocumentReportDocumentReportItemTruncated")),
                new ExternalReference(new StringElement("  " + Common.Resources.ResourceService.GetString("ReportsDocumentReportDocumentReportOpenFullItemFile")), _relativePath, _fullFilePath, true));
        }

        #endregion
    }
}
