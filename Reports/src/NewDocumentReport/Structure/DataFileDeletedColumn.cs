/*
 * Defines a "Deleted" table column for exported nodes, reading each entry's Node.Deleted and
 * rendering it through DeletedColumn.GetDeletedElement with the constructor's showFullDeletedState
 * flag.
 */
using Reports.NewDocumentReport.Structure;

namespace Reports.NewDocumentReport.Structure
{
    using Reports.NewDocumentReport.Columns;
    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Generators.Tables;

    class DataFileDeletedColumn:TableColumn<ReportBase.ExportedNode, IElement>
    {
        public DataFileDeletedColumn(bool showFullDeletedState)
            : base("Deleted", en => Reports.NewDocumentReport.Columns.DeletedColumn.GetDeletedElement(en.Node.Deleted, showFullDeletedState))
        {
        }
    }
}
