/*
 * Sets the table columns used to show WirelessNetwork records: four string columns for BSSID,
 * SSID, security mode and last connection time.
 */
using System;
using Common.Resources;
using Data.Models;
using Layouts;

namespace Presentation.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute links this layout to the WirelessNetwork model type.
    /// </summary>
    [TableLayout(typeof(WirelessNetwork))]
    class WirelessNetworkTableLayout : AbstractTableLayout
    {
        public WirelessNetworkTableLayout()
        {
            // Name identifies the column's data and Caption is its heading. The BSSID and SSID
            // headings are literal strings. The other two headings are looked up by resource key
            // when the layout is built. The last-connection column is given a wider width (160)
            // than the others (120).
            Columns.AddRange(new[]
                {
                    new ColumnLayout {Name = "BSSId", Caption = "BSSID", Type = ColumnType.String, Width = 120},
                    new ColumnLayout
                        {
                            Name = "SSId",
                            Caption = "SSID",
                            Type = ColumnType.String,
                            Width = 120
                        },
                    new ColumnLayout
                    {
                        Name = "SecurityMode",
                        Caption = ResourceService.GetString("WirelessNetworkSecurityMode"),
                        Type = ColumnType.String,
                        Width = 120,
                    },
                     new ColumnLayout
                    {
                        Name = "LastConnection",
                        Caption = ResourceService.GetString("WirelessNetworkLastConnection"),
                        Type = ColumnType.String,
                        Width = 160,
                    },
                    
        });
        }
    }
}
