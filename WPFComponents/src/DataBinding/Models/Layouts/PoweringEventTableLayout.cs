/*
 * Sets up three text columns for PoweringEvent records (element, timestamp and event), with
 * captions from the resources and fixed widths of 150, 200 and 100.
 */
using System.Windows;
using Data.Models;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// Settings for viewing a PoweringEvent in a tableview.
    /// </summary>
    [TableLayout(typeof(PoweringEvent))]
    internal class PoweringEventTableLayout : AbstractTableLayout
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PoweringEventTableLayout" /> class.
        /// </summary>
        public PoweringEventTableLayout() 
        {
            // The columns are added in this order; no row height, formatter or image is set.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                {
                    // TimeStamp reuses the GlobalTimestamp key, while Element and Event use keys
                    // specific to powering events.
                    Name = "Element", Caption = Common.Resources.ResourceService.GetString("PoweringEventElement"), Type = ColumnType.Text, Width = 150
                },
                new ColumnLayout
                {
                    Name = "TimeStamp", Caption = Common.Resources.ResourceService.GetString("GlobalTimestamp"), Type = ColumnType.Text, Width = 200
                },
                new ColumnLayout
                {
                    Name = "Event", Caption = Common.Resources.ResourceService.GetString("PoweringEventEvent"), Type = ColumnType.Text, Width = 100
                },
            });
        }

        #endregion
    }
}
