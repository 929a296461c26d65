/*
 * Defines the table layout for Bluetooth device records; the TableLayout attribute ties it to the
 * BluetoothDevice model. It has three text columns (name, MAC address and info), each with a
 * caption looked up in resources and a fixed width.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Layouts;
using Layouts.Columns;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayoutAttribute(typeof(Data.Models.BluetoothDevice))]
    internal class BluetoothDeviceTableLayout : AbstractTableLayout
    {
        public BluetoothDeviceTableLayout()
        {
            // Captions are resolved when the layout is constructed, so they use the language
            // active at that moment. The info column is given the most width, 250 against 150.
            Columns.AddRange(new ColumnLayout[]
            {
                new ColumnLayout()
                    {
                        Name = "Name",
                        Caption = ResourceService.GetString("GlobalName"),
                        Type = ColumnType.TextColumn,
                        Width = 150
                    },
                new ColumnLayout()
                    {
                        Name = "MACAddress",
                        Caption = ResourceService.GetString("GlobalMacAddress"),
                        Type = ColumnType.TextColumn,
                        Width = 150
                    },
                new ColumnLayout()
                    {
                        Name = "Info",
                        Caption = ResourceService.GetString("GlobalInfo"),
                        Type = ColumnType.TextColumn,
                        Width = 250
                    }
             });
           
        }
    }
}
