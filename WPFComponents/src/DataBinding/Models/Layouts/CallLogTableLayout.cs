/*
 * Defines the table layout for Call records in the call log. Eight string columns are added in
 * display order. Only TimeStamp has an explicit width, and only Source is flagged HideIfEmpty.
 */
using Common.Resources;
using Data.Models.TelephonyModels;
using Layouts;

namespace WPFComponents.DataBinding.Models.Layouts
{
    /// <summary>
    /// The attribute pairs this layout with the Call model.
    /// </summary>
    [TableLayout(typeof(Call))]
    class CallLogTableLayout : AbstractTableLayout
    {
        public CallLogTableLayout()
        {
            // Columns with no Width keep ColumnLayout's default. TimeStamp is set to 160, the same
            // width used for timestamp columns in the chat layout.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                    {
                        // Captions use CallLog-prefixed resource keys, except Source, which shares
                        // GlobalSource with the chat layout.
                        Name = "Type",
                        Caption = ResourceService.GetString("CallLogType"),
                        Type = ColumnType.String
                    },
                new ColumnLayout
                    {
                        Name = "Name",
                        Caption = ResourceService.GetString("CallLogName"),
                        Type = ColumnType.String
                    },
                new ColumnLayout
                    {
                        Name = "CountryCode",
                        Caption = ResourceService.GetString("CallLogCountryCode"),
                        Type = ColumnType.String
                    },
                new ColumnLayout
                    {
                        Name = "NetworkCode",
                        Caption = ResourceService.GetString("CallLogNetworkCode"),
                        Type = ColumnType.String
                    },
                new ColumnLayout
                    {
                        Name = "Party",
                        Caption = ResourceService.GetString("CallLogParty"),
                        Type = ColumnType.String
                    },
                new ColumnLayout
                    {
                        Name = "TimeStamp",
                        Caption = ResourceService.GetString("CallLogTimeStamp"),
                        Type = ColumnType.String,
                        Width = 160
                    },
                new ColumnLayout
                    {
                        Name = "Duration",
                        Caption = ResourceService.GetString("CallLogDuration"),
                        Type = ColumnType.String
                    },
                new ColumnLayout
                    {
                        Name = "Source",
                        Caption = ResourceService.GetString("GlobalSource"),
                        Type = ColumnType.String,
                        HideIfEmpty = true
                    }
            });
        }
    }
}
