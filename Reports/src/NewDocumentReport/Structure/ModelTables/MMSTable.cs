/*
 * Lays out MMS items as report table rows: a counter column, then either the per-field
 * mail-message columns from EmailTable or one combined message column, then a deleted-state
 * column. Rows are ordered newest first by timestamp.
 */
using System.Collections.Generic;
using System.Linq;

using Data.Models;
using Data.Tags;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Generators.Tables;
using Reports.Utils;

using WordExt = Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

using Utils.Types;
namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(MMS))]
    class MMSTable : ModelTable<MMS>
    {
        /// <summary>
        /// Static, so every instance shares it; GetColumns overwrites it before the
        /// simple-structure columns are built from it.
        /// </summary>
        static string _reportPath;

        #region ModelTable Members
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // Runs only when enumeration of this iterator begins, so the path comes from Report at
            // that moment, or from ReportPath when there is no report.
            _reportPath = Report != null ? Report.TargetPath : ReportPath;
            yield return new CounterColumn(StartIndex);
            if (UseSimpleStructure)
            {
                foreach (ITableColumn column in EmailTable.GetWordMailMessageColumns(StartIndex, false, _reportPath))
                    yield return column;
            }
            else
            {
                // Categorization is on only when a report exists and has not disabled it.
                var col = new EmailTable.MailMessageColumn(0, Report != null && !Report.DisableCategorization);
                yield return col;
            }
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState);
        }

        public override IEnumerable<MMS> Reorder(IEnumerable<MMS> items)
        {
            // Newest messages come first, so the counter numbers them from the latest backwards.
            return items.OrderByDescending(i => i.TimeStamp.Value);
        }
        #endregion
    }
}
