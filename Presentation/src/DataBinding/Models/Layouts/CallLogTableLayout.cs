/*
 * Defines the table layout for call log entries; the TableLayout attribute binds it to the Call
 * model. It adds eight text columns in this order: type, name, country code, network code, party,
 * timestamp, duration and source. Only the timestamp column sets an explicit width (160); the
 * others keep the width ColumnLayout gives them by default. Source is the only column with
 * HideIfEmpty set. Apart from Columns, no layout property is changed, so row height and similar
 * settings stay as AbstractTableLayout defines them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common.Resources;
using Data.Models.TelephonyModels;
using Layouts;
using Layouts.Columns;

namespace Presentation.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute names the model type whose tables use this layout.
    /// </summary>
    [TableLayoutAttribute(typeof(Data.Models.TelephonyModels.Call))]
    internal class CallLogTableLayout : AbstractTableLayout
    {
        /// <summary>
        /// The constructor only fills Columns; each instance builds its own column set and looks up
        /// its captions again.
        /// </summary>
        public CallLogTableLayout()
        {
            // The columns are appended in array order.
            Columns.AddRange(new ColumnLayout[]{
                                     new ColumnLayout()
                                     {
                                         // Each Name identifies its column, and its caption comes
                                         // from the resource key beside it. Several keys here
                                         // belong to the call log, while Source uses a shared
                                         // global key.
                                         Name = "Type",
                                         Caption = ResourceService.GetString("CallLogType"),
                                         Type = ColumnType.TextColumn
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "Name",
                                         Caption = ResourceService.GetString("CallLogName"),
                                         Type = ColumnType.TextColumn
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "CountryCode",
                                         Caption = ResourceService.GetString("CallLogCountryCode"),
                                         Type = ColumnType.TextColumn
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "NetworkCode",
                                         Caption = ResourceService.GetString("CallLogNetworkCode"),
                                         Type = ColumnType.TextColumn
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "Party",
                                         Caption = ResourceService.GetString("CallLogParty"),
                                         Type = ColumnType.TextColumn
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "TimeStamp",
                                         Caption =  ResourceService.GetString("CallLogTimeStamp"),
                                         Type = ColumnType.TextColumn,
                                         Width = 160
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "Duration",
                                         Caption = ResourceService.GetString("CallLogDuration"),
                                         Type = ColumnType.TextColumn,
                                     },
                                     new ColumnLayout()
                                     {
                                         Name = "Source",
                                         Caption = ResourceService.GetString("GlobalSource"),
                                         Type = ColumnType.TextColumn,
                                         HideIfEmpty = true
                                     }
                                 });
        }
    }
}
