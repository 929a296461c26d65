/*
 * Sets up four text columns for WirelessNetwork records: BSSId, SSId, security mode and last
 * connection.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a WirelessNetwork in a tableview.
    /// </summary>
    [TableLayout(typeof(WirelessNetwork))]
    internal class WirelessNetworkTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessNetworkTableLayout" /> class.
        /// </summary>
        public WirelessNetworkTableLayout() 
        {
            // The first three columns are 120 wide and LastConnection is 160.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                {
                    // The BSSID and SSID captions are literal strings rather than resource
                    // lookups, so they read the same in every language; the other two captions
                    // come from the resources.
                    Name = "BSSId", Caption = "BSSID", Type = ColumnType.Text, Width = 120
                },
                new ColumnLayout
                {
                    Name = "SSId", Caption = "SSID",Type = ColumnType.Text, Width = 120
                },
                new ColumnLayout
                {
                    Name = "SecurityMode", Caption = Common.Resources.ResourceService.GetString("WirelessNetworkSecurityMode"), Type = ColumnType.Text,Width = 120
                },
                new ColumnLayout
                {
                    Name = "LastConnection", Caption = Common.Resources.ResourceService.GetString("WirelessNetworkLastConnection"), Type = ColumnType.Text,Width = 160
                },
            });
        }
        #endregion
    }
}
