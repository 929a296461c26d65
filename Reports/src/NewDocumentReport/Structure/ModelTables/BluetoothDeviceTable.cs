/*
 * Lays out a list of BluetoothDevice models as a report table with a running counter,
 * last-connected time, name, MAC address, info and deleted-state columns. Each column pairs a
 * header text looked up from resources with a factory that builds one cell element per device and
 * a width. The base ModelTable calls Reorder to sort the rows, but only when the report is not a
 * single report.
 */
namespace Reports.NewDocumentReport.Structure.ModelTables
{
    using System.Collections.Generic;
    using System.Linq;

    using Common.Resources;

    using Data.Models;

    using Reports.NewDocumentReport.Columns;
    using Reports.NewDocumentReport.Elements.Specialized;
    using Reports.NewDocumentReport.Elements.Strings;
    using Reports.NewDocumentReport.Elements.Tables;
    using Reports.NewDocumentReport.Generators.Tables;

    [ModelTable(typeof(BluetoothDevice))]
    internal class BluetoothDeviceTable : ModelTable<BluetoothDevice>
    {
        #region Public Methods and Operators

        public override IEnumerable<ITableColumn> GetColumns(string title)
        {
            // Row numbers start from StartIndex, so a table split across parts can keep counting
            // where the previous part stopped.
            yield return new CounterColumn(this.StartIndex);

            yield return new TableColumn<BluetoothDevice, TwoLinesTimeStampElement>(
                ResourceService.GetString("BluetoothDeviceLastConnected"), 
                d => new TwoLinesTimeStampElement(d.LastConnected.Value), 
                120);

            yield return new TableColumn<BluetoothDevice, StringElement>(
                ResourceService.GetString("GlobalName"), 
                d => new StringElement(d.Name), 
                200);

            yield return new TableColumn<BluetoothDevice, StringElement>(
                ResourceService.GetString("GlobalMacAddress"), 
                d => new StringElement(d.MACAddress), 
                180, 
                CellAlignment.HeaderCentered);

            yield return new TableColumn<BluetoothDevice, StringElement>(
                ResourceService.GetString("GlobalInfo"), 
                d => new StringElement(d.Info), 
                0);

            // Full deleted state is requested when no report is attached or when the report asks
            // for it; otherwise the report's own flag decides.
            yield return new DeletedColumn(this.Report == null || this.Report.ShowFullDeletedState);
        }

        public override IEnumerable<BluetoothDevice> Reorder(IEnumerable<BluetoothDevice> items)
        {
            // OrderBy is stable, so devices sharing a name keep their incoming order; for example,
            // names C, A, C come out as A, C, C.
            return items.OrderBy(i => i.Name.Value);
        }

        #endregion
    }
}
