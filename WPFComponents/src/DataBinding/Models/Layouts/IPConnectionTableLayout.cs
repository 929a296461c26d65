/*
 * Declares the table columns for IPConnection models. DeviceIP and DNSAddresses hold several
 * strings each, and FormatStringMultiField joins them into one cell. FormatStrings is public, so
 * other code can join a MultiField<string> the same way.
 */
using System;
using System.Linq;
using System.Text;
using Data.Fields;
using Data.Models;
using Layouts;
using Common.Resources;

namespace WPFComponents.DataBinding.Models.Layouts
{
	[TableLayout(typeof(IPConnection))]
	internal class IPConnectionTableLayout : AbstractTableLayout
	{
		public IPConnectionTableLayout()
		{
			Columns.AddRange(new[]
			{
				new ColumnLayout {Name = "RouterAddress",  Caption = ResourceService.GetString("IPConnectionRouterAddress"),  Type = ColumnType.Text, Width = 160},
				new ColumnLayout {Name = "MACAddress",  Caption = ResourceService.GetString("IPConnectionMACAddress"),  Type = ColumnType.Text, Width = 160},
				new ColumnLayout {Name = "TimeStamp", Caption = ResourceService.GetString("GlobalTimestamp"),  Type = ColumnType.Text, Width = 160},
				new ColumnLayout {Name = "DeviceIP",  Caption = ResourceService.GetString("IPConnectionDeviceIP"),  Type = ColumnType.Text, ValueFormatter = FormatStringMultiField, Width = 160},
				new ColumnLayout {Name = "DNSAddresses",  Caption = ResourceService.GetString("IPConnectionDNSAddresses"),  Type = ColumnType.Text, ValueFormatter = FormatStringMultiField, Width = 160},
				new ColumnLayout {Name = "CellularWAN",  Caption = ResourceService.GetString("IPConnectionCellularWAN"),  Type = ColumnType.Text, Width = 160},
				new ColumnLayout {Name = "Domain",  Caption = ResourceService.GetString("IPConnectionDomain"),  Type = ColumnType.Text, Width = 160},
				new ColumnLayout {Name = "ServiceName",  Caption = ResourceService.GetString("IPConnectionServiceName"),  Type = ColumnType.Text},
			});
		}

		/// <summary>
		/// A null value leaves the cell text unchanged. A non-null value that is not a
		/// MultiField&lt;string&gt; throws ArgumentException instead of being traced.
		/// </summary>
		private static void FormatStringMultiField(object value, int multivalueindex, ref string text, ref string imagekey)
		{
			if (value == null)
			{
				return;
			}

			if (!(value is MultiField<string>))
			{
				throw new ArgumentException(string.Format("Can't format object '{0}' because it is not a MultiField<string>", value.GetType().Name), "value");
			}
			var m  = (MultiField<string>)value;
			text = FormatStrings(m);
		}

		public static string FormatStrings(MultiField<string> strings)
		{
			var sb = new StringBuilder();
			foreach (var el in strings.Where(m=>m != null))
			{
				sb.Append(el);
				sb.AppendLine();
			}
			return sb.ToString();
		}
	}
}
