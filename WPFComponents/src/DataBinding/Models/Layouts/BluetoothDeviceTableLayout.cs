/*
 * Defines a three-column table layout for BluetoothDevice records. Captions come from
 * ResourceService when the layout is constructed.
 */
using Common.Resources;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    [TableLayout(typeof(BluetoothDevice))]
    class BluetoothDeviceTableLayout : AbstractTableLayout
    {
        public BluetoothDeviceTableLayout()
        {
            // The columns are 150, 150 and 250 wide, 550 in total. The widest column is kept for
            // the free-form Info text.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                    {
                        Name = "Name",
                        Caption = ResourceService.GetString("GlobalName"),
                        Type = ColumnType.String,
                        Width = 150
                    },
                new ColumnLayout
                    {
                        Name = "MACAddress",
                        Caption = ResourceService.GetString("GlobalMacAddress"),
                        Type = ColumnType.String,
                        Width = 150
                    },
                new ColumnLayout
                    {
                        Name = "Info",
                        Caption = ResourceService.GetString("GlobalInfo"),
                        Type = ColumnType.String,
                        Width = 250
                    }
            });
        }
    }
}
