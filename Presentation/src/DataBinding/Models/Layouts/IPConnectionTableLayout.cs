/*
 * Defines the table layout for IP connection records; the TableLayout attribute binds it to the
 * IPConnection model. It has eight text columns, most 160 wide. The device IP and DNS addresses
 * columns hold a MultiField<string> and use a ValueFormatter that puts each non-null value on its
 * own line. FormatStrings does the joining and is public static, so it can be called without a
 * layout instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Fields;
using Data.Models;
using Layouts;
using Layouts.Columns;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayoutAttribute(typeof(Data.Models.IPConnection))]
    internal class IPConnectionTableLayout : AbstractTableLayout
    {
        public IPConnectionTableLayout()
        {
            Columns.AddRange(new ColumnLayout[]
            {
                new ColumnLayout
                {
                    // Columns are appended in array order. Only the two multi-value columns set
                    // ValueFormatter, and only ServiceName keeps the default width.
                    Name = "RouterAddress",
                    Caption = ResourceService.GetString("IPConnectionRouterAddress"),
                    Type = ColumnType.TextColumn,
                    Width = 160
                },
         
                new ColumnLayout
                {
                    Name = "MACAddress",
                    Caption = ResourceService.GetString("IPConnectionMACAddress"),
                    Type = ColumnType.TextColumn,
                    Width = 160
                },
                new ColumnLayout
                {
                    Name = "TimeStamp",
                    Caption = ResourceService.GetString("GlobalTimestamp"),
                    Type = ColumnType.TextColumn,
                    Width = 160
                },
                new ColumnLayout
                {
                    Name = "DeviceIP",
                    Caption =ResourceService.GetString("IPConnectionDeviceIP"),
                    Type = ColumnType.TextColumn,
                    ValueFormatter = FormatStringMultiField,
                    Width = 160
                },
                new ColumnLayout
                {
                    Name = "DNSAddresses",                    
                    Caption = ResourceService.GetString("IPConnectionDNSAddresses"),
                    Type = ColumnType.TextColumn,
                    ValueFormatter = FormatStringMultiField,
                    Width = 160
                },
                new ColumnLayout
                {
                    Name = "CellularWAN",                    
                    Caption = ResourceService.GetString("IPConnectionCellularWAN"),
                    Type = ColumnType.TextColumn,
                    Width = 160
                },
                new ColumnLayout()
                    {
                        Name = "Domain",
                        Caption = ResourceService.GetString("IPConnectionDomain"),
                        Type = ColumnType.TextColumn,
                        Width = 160
                    },
                new ColumnLayout()
                    {
                        Name = "ServiceName",
                        Caption = ResourceService.GetString("IPConnectionServiceName"),
                        Type = ColumnType.TextColumn
                    }
                
                

            });
        }

        /// <summary>
        /// Formatter callback: it receives the raw cell value and writes the display string back
        /// through the ref parameter text. multivalueindex and imagekey are not used here. A null
        /// value returns at once and leaves text as given. Any type other than
        /// MultiField&lt;string&gt; throws ArgumentException naming the actual type.
        /// </summary>
        private static void FormatStringMultiField(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            if (value == null)
                return;
            if (!(value is MultiField<string>))
            {
                throw new ArgumentException(string.Format("Can't format object '{0}' because it is not a MultiField<string>", value.GetType().Name), "value");
            }

            var datas = (MultiField<string>)value;
            text = FormatStrings(datas);

        }

        /// <summary>
        /// Skips null entries and appends each remaining value followed by a line break, so a
        /// non-empty result always ends with one. For example, values "a", null, "b" give "a",
        /// newline, "b", newline. An empty field gives an empty string.
        /// </summary>
        public static string FormatStrings(MultiField<string> strings)
        {
            var sb = new StringBuilder();
             foreach (var mval in strings.Where(m => m != null))
             {   
                 sb.Append(mval);
                 sb.AppendLine();
             }
             
            return sb.ToString();
        }
    }
}
