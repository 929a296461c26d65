/*
 * Adds a device information section to the structure report from the MetaDataField items in the
 * report set. The items are shown sorted by name in a four-column table: counter, name, value and
 * deleted state. Only the caption and the table are produced.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Core;
using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators;
using Reports.NewDocumentReport.Generators.Tables;
using Common.Resources;

namespace Reports.NewDocumentReport.Structure
{
    class DeviceInfoGenerator : Generator<MetaDataField>
    {
        #region Overrides of Generator<MetaDataField>

        protected override bool HasData(StructureDocumentReport report)
        {
            // A non-null but empty collection still counts as data here, but GenerateInternal then
            // yields nothing for it.
            return report.Set.Get<MetaDataField>() != null;
        }

        protected override IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            var info = documentReport.Set.Get<MetaDataField>();
            if (info != null && info.Any())
            {
                //sort by name
                info = info.OrderBy(mf => mf.Name);
                yield return new Caption(ResourceService.GetString("ReportsDocumentReportDocumentReportDeviceInformation"), 0);

                ITableColumn[] columns = new ITableColumn[4];
                columns[0] = new CounterColumn();
                columns[1] = new TableColumn<MetaDataField, StringElement>(ResourceService.GetString("GlobalName"), mt => new StringElement(mt.Name), 250);
                // Name gets a width of 250 and value gets 0, the size used for the value column.
                columns[2] = new TableColumn<MetaDataField, StringElement>(ResourceService.GetString("GlobalValue"), mt => new StringElement(mt.Value), 0);
                // Whether the deleted state is shown in full comes from the report's
                // ShowFullDeletedState setting.
                columns[3] = new DeletedMetaDataFieldColumn(documentReport.ShowFullDeletedState);

                var table = new Table<MetaDataField>(columns);

                yield return table.Generate(info, false);
            }
        }

        #endregion
    }
}
