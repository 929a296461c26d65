/*
 * Produces a worksheet of installed applications from the set, sorted by Name.Value, with thirteen
 * columns. GetRows builds each row bound to its application and adds thirteen cells in the same
 * order as the headers. Purchase and deletion dates each fill a date column and a time column.
 * Permissions are flattened into one newline-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Models.ApplicationModels;
using ReportBase.ReportSet;
using Common.Resources;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    [ModelTable(typeof(InstalledApplication))]
	public class InstalledApplicationModelSheet : ModelSheet<InstalledApplication>
	{
		public override System.Func<Set, IEnumerable<InstalledApplication>> ExtractionFunction
		{
			get
			{
				return set => set.Get<InstalledApplication>();
			}
		}

		public InstalledApplicationModelSheet()
		{
			
		}

		public override IEnumerable<InstalledApplication> DefaultOrder(IEnumerable<InstalledApplication> items)
		{
			return items.OrderBy(i => i.Name.Value);
		}

		public override IEnumerable<IModelColumn> GetColumns()
		{
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalDescription"));
            yield return new StringColumn(ResourceService.GetString("GlobalVersion"));
            yield return new StringColumn(ResourceService.GetString("GlobalIdentifier"));
            yield return new StringColumn(ResourceService.GetString("ApplicationIdentifier"));
            // Header reads "<purchase date>-<date>", and the next header pairs the same label with
            // the time.
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("InstalledApplicationPurchaseDate"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("InstalledApplicationPurchaseDate"), ResourceService.GetString("GlobalTime")));
            yield return new StringColumn(ResourceService.GetString("GlobalCopyright"));
            yield return new StringColumn(ResourceService.GetString("InstalledApplicationPermissions"));
            yield return new DateTimeColumn(string.Format("{0}-{1}", ResourceService.GetString("DeletedDate"), ResourceService.GetString("GlobalDate")));
            yield return new StringColumn(string.Format("{0}-{1}", ResourceService.GetString("DeletedDate"), ResourceService.GetString("GlobalTime")));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

		public override IEnumerable<IModelRow> GetRows(Set set)
		{
			var apps = GetItemsFromSet(set);
			foreach (var app in apps)
			{
                // Unlike the device-info rows, this row is created with the application passed in.
                var row = new ModelRow(app);
                // Cells map one-to-one onto the thirteen headers, with Identifier under
                // GlobalIdentifier and AppGUID under ApplicationIdentifier. Adding a column means
                // adding a cell at the same position.
                row.AddCells(new StringCellValue(app.Name),
                             new StringCellValue(app.Description),
                             new StringCellValue(app.Version),
                             new StringCellValue(app.Identifier),
                             new StringCellValue(app.AppGUID),
                             new RealDateTimeCellValue(app.PurchaseDate.Value),
                             new UtcCellValue(app.PurchaseDate.Value),
                             new StringCellValue(app.Copyright),
                             new StringCellValue(GetPermissionsString(app)),
                             new RealDateTimeCellValue(app.DeletedDate.Value),
                             new UtcCellValue(app.DeletedDate.Value),
                             new DeletedStateCellValue(app.Deleted,Report == null || Report.ShowFullDeletedState),
                             new EntityBookmarkInfoCellValue(app));
                yield return row;
            }
		}

		public override bool HasContent(Set set)
		{
			return set.HasData<InstalledApplication>();
		}

        public override string Title
        {
            get
            {
                return ResourceService.GetString("DataModelsInstalledApplicationPlural");
            }
        }

        /// <summary>
        /// Returns "" when Permissions.HasContent is false, so Aggregate, which throws on an empty
        /// sequence, is not reached in that case. Otherwise each p.Value is turned into a string
        /// and joined with "\n", so permissions A and B give "A\nB".
        /// </summary>
        private static string GetPermissionsString(InstalledApplication application)
        {
            return !application.Permissions.HasContent
                ? ""
                : application.Permissions.Select(p => p.Value.ToString()).Aggregate((a, b) => a + "\n" + b);
        }
    }
}
