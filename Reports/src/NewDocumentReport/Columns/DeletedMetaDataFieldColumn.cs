/*
 * Defines a "Deleted" table column for metadata fields, rendering each field's Deleted value
 * through DeletedColumn.GetDeletedElement with the constructor's showFullDeletedState flag.
 */
using Data.Core;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Columns
{
    class DeletedMetaDataFieldColumn : TableColumn<MetaDataField, IElement>
    {
        public DeletedMetaDataFieldColumn(bool showFullDeletedState) : base("Deleted", x => DeletedColumn.GetDeletedElement(x.Deleted, showFullDeletedState))
        {
        }
    }
}
