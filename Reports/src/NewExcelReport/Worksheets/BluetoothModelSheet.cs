/*
 * Builds the worksheet of Bluetooth devices from a report set. ExtractionFunction reads the set's
 * typed BluetoothDevice collection, and GetRows turns each device from GetItemsFromSet into one
 * row whose cells match the GetColumns headers by position. HasContent asks the set whether that
 * collection has data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models;
using ReportBase.ReportSet;
using Reports.NewDocumentReport.Utils;
using Reports.NewExcelReport.Infra;

namespace Reports.NewExcelReport.Worksheets
{
    /// <summary>
    /// Worksheet of paired Bluetooth devices, sorted by name.
    /// </summary>
    [ModelTable(typeof(BluetoothDevice))]
    public class BluetoothModelSheet : ModelSheet<BluetoothDevice>
    {
        public override Func<Set, IEnumerable<BluetoothDevice>> ExtractionFunction
        {
            get
            {
                return set => set.Get<BluetoothDevice>();
            }
        }

        public override IEnumerable<BluetoothDevice> DefaultOrder(IEnumerable<BluetoothDevice> items)
        {
            // OrderBy uses the default comparer on the name's Value and is stable, so devices with
            // equal names keep their source order.
            return items.OrderBy(i => i.Name.Value);
        }

        public override IEnumerable<IModelColumn> GetColumns()
        {
            // Six columns whose order must match the cells built in GetRows.
            yield return new StringColumn(ResourceService.GetString("BluetoothDeviceLastConnected"));
            // Last-connected comes before the name. It uses a StringColumn and a StringCellValue,
            // so it gets no DateTimeColumn handling.
            yield return new StringColumn(ResourceService.GetString("GlobalName"));
            yield return new StringColumn(ResourceService.GetString("GlobalMacAddress"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeviceInfo"));
            yield return new StringColumn(ResourceService.GetString("GlobalDeleted"));
            yield return new BigStringColumn(ResourceService.GetString("EntityBookmarkBookmarkNote"));
        }

        public override IEnumerable<IModelRow> GetRows(Set set)
        {
            // Items come through GetItemsFromSet, which draws on ExtractionFunction.
            var items = GetItemsFromSet(set);

            foreach (var bt in items)
            {
                // The row keeps a reference to its device, as in the application usage sheet.
                var row = new ModelRow(bt);
                // The full deleted state is requested when no Report is attached or when
                // Report.ShowFullDeletedState is true.
                row.AddCells(new StringCellValue(bt.LastConnected),
                    new StringCellValue(bt.Name),
                    new StringCellValue(bt.MACAddress),
                    new StringCellValue(bt.Info),
                    new DeletedStateCellValue(bt.Deleted, Report == null || Report.ShowFullDeletedState),
                    new EntityBookmarkInfoCellValue(bt)
                    );

                // Rows are yielded lazily, one per device; an empty collection yields none.
                yield return row;
            }
        }

        public override bool HasContent(Set set)
        {
            // Content is checked on the same typed collection that ExtractionFunction reads.
            return set.HasData<BluetoothDevice>();
        }

        public override string Title
        {
            get { return ResourceService.GetString("GlobalBluetoothDevices"); }
        }
    }
}
