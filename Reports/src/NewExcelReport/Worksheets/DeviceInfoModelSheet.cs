/*
 * Builds the device-information worksheet from the metadata fields in a report set.
 * ExtractionFunction pulls every MetaDataField, DefaultOrder sorts them by name, and GetRows reads
 * them through the base class's GetItemsFromSet to emit one row per field. GetColumns declares the
 * four headers that those row cells must line up with. HasContent lets the caller tell whether the
 * set holds any such fields.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Core;
using ReportBase.ReportSet;
using Common.Resources;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(MetaDataField))]
	public class DeviceInfoModelSheet : ModelSheet<MetaDataField>
	{
		public override System.Func<Set, IEnumerable<MetaDataField>> ExtractionFunction
		{
			get
			{
                return set => set.Get<MetaDataField>();
			}
		}

		public DeviceInfoModelSheet()
		{
            SheetNumber = -1;
		}

		public override IEnumerable<MetaDataField> DefaultOrder(IEnumerable<MetaDataField> items)
		{
            return items.OrderBy(mf => mf.Name);
		}

		public override IEnumerable<IModelColumn> GetColumns()
		{
            // Header order here is the cell order GetRows must follow: name, value, deleted state,
            // bookmark note.
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalValue"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
		}

		public override IEnumerable<IModelRow> GetRows(Set set)
		{
			var items = GetItemsFromSet(set);
			foreach (var mf in items)
			{
                var row = new ModelRow();
                // When no Report is attached the deleted cell shows the full deleted state;
                // otherwise Report.ShowFullDeletedState decides, so a report with that flag false
                // gets the short form.
                row.AddCells(new StringCellValue(mf.Name),
                             new StringCellValue(mf.Value),
                             new DeletedStateCellValue(mf.Deleted, Report == null || Report.ShowFullDeletedState),
                            new EntityBookmarkInfoCellValue(mf));
                yield return row;
            }
		}

		public override bool HasContent(Set set)
		{
			return set.HasData<MetaDataField>();
		}

        public override string Title
        {
            get
            {
                return ResourceService.GetString("ReportsDocumentReportDocumentReportDeviceInformation");
            }
        }
    }
}
