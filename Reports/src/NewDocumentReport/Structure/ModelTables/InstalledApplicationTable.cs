using System.Collections.Generic;
using System.Linq;
using Data.Models.ApplicationModels;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Structure.ModelTables;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators.Tables;
using Common.Resources;

namespace Reports.NewDocumentReport.Structure.ModelTables
{
    [ModelTable(typeof(InstalledApplication))]
    class InstalledApplicationTable : ModelTable<InstalledApplication>
    {
        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            yield return new CounterColumn(StartIndex);
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("GlobalName"), ia => new StringElement(ia.Name));
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("GlobalDescription"), ia => new StringElement(ia.Description));
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("GlobalVersion"), ia => new StringElement(ia.Version), 65);
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("GlobalIdentifier"), ia => new StringElement(ia.Identifier));
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("ApplicationIdentifier"), ia => new StringElement(ia.AppGUID));
            yield return new TableColumn<InstalledApplication, TwoLinesTimeStampElement>(ResourceService.GetString("InstalledApplicationPurchaseDate"), ia => new TwoLinesTimeStampElement(ia.PurchaseDate.Value));
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("GlobalCopyright"), ia => new StringElement(ia.Copyright));
            yield return new TableColumn<InstalledApplication, TwoLinesTimeStampElement>(ResourceService.GetString("DeletedDate"), ia => new TwoLinesTimeStampElement(ia.DeletedDate.Value));
            yield return new TableColumn<InstalledApplication, StringElement>(ResourceService.GetString("InstalledApplicationPermissions"), ia => new StringElement(GetPermissionsString(ia)));
            // The first argument is true when no report is attached, so a table without a report
            // passes true regardless of any report setting.
            yield return new DeletedColumn(Report == null || Report.ShowFullDeletedState, 50);
        }
        public override IEnumerable<InstalledApplication> Reorder(IEnumerable<InstalledApplication> items)
        {
            // Sorting reads Name.Value directly with the default string comparer; applications
            // with equal names keep their input order.
            return items.OrderBy(i => i.Name.Value);
        }
        private static string GetPermissionsString(InstalledApplication application)
        {
            // With no permissions the cell is empty, and the join below is never reached.
            if (!application.Permissions.HasContent)
            {
                return "";
            }
            // Aggregate without a seed folds the values pairwise, so permissions A, B, C become
            // "A\nB\nC", and a single permission is returned unchanged.
            return application.Permissions.Select(p => p.Value.ToString()).Aggregate((a, b) => a + "\n" + b);
        }
    }
}
