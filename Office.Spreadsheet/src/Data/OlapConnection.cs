/*
 * Holds the OLAP-specific settings of a data connection and moves them to and from an olapPr
 * element. ReadProperties and WriteProperties each work inside a child context opened for olapPr.
 * Both use the same attribute names and the same default values, so a property whose attribute is
 * absent on read takes the default that WriteProperties also passes. Initialize has no setup to do
 * here.
 */
using System;
using System.Windows.Controls;
using Office.Core.Serialization;
using System.Windows;
using Office.Chart;
using Office.Drawing;

namespace Office.Spreadsheet.Data
{
	public class OlapConnection : DataConnection
	{
		bool _local;
		public bool Local
		{
			get { return _local; }
			set { _local = value; }
		}

		string _localConnection;
		public string LocalConnection
		{
			get { return _localConnection; }
			set { _localConnection = value; }
		}

		/// <summary>
		/// Starts true, as do the four server formatting flags below, which matches the defaults
		/// ReadProperties uses when the attribute is absent.
		/// </summary>
		bool _localRefresh = true;
		public bool LocalRefresh
		{
			get { return _localRefresh; }
			set { _localRefresh = value; }
		}

		bool _sendLocale;
		public bool SendLocale
		{
			get { return _sendLocale; }
			set { _sendLocale = value; }
		}

		/// <summary>
		/// Read as an unsigned XML integer but held as an int; it is 0 when the attribute is
		/// missing.
		/// </summary>
		int _rowDrillCount;
		public int RowDrillCount
		{
			get { return _rowDrillCount; }
			set { _rowDrillCount = value; }
		}

		bool _serverFill = true;
		public bool ServerFill
		{
			get { return _serverFill; }
			set { _serverFill = value; }
		}

		bool _serverNumberFormat = true;
		public bool ServerNumberFormat
		{
			get { return _serverNumberFormat; }
			set { _serverNumberFormat = value; }
		}

		bool _serverFont = true;
		public bool ServerFont
		{
			get { return _serverFont; }
			set { _serverFont = value; }
		}

		bool _serverFontColor = true;
		public bool ServerFontColor
		{
			get { return _serverFontColor; }
			set { _serverFontColor = value; }
		}

		/// <summary>
		/// Every read must stay inside the using block, where the context is positioned on olapPr.
		/// </summary>
		internal override void ReadProperties(ReadContext context)
		{
			using (ReadContext rc = context.Read("olapPr")) {
				Local = rc.GetOptionalBoolean("local", false);
				LocalConnection = rc.GetOptionalString("localConnection");
				LocalRefresh = rc.GetOptionalBoolean("localRefresh", true);
				SendLocale = rc.GetOptionalBoolean("sendLocale", false);
				RowDrillCount = rc.GetOptionalUIntegerAsInteger("rowDrillCount", 0);
				ServerFill = rc.GetOptionalBoolean("serverFill", true);
				ServerNumberFormat = rc.GetOptionalBoolean("serverNumberFormat", true);
				ServerFont = rc.GetOptionalBoolean("serverFont", true);
				ServerFontColor = rc.GetOptionalBoolean("serverFontColor", true);
			}
		}

		/// <summary>
		/// Keep each default argument equal to its counterpart in ReadProperties so that both sides
		/// agree on what an omitted attribute means.
		/// </summary>
		internal override void WriteProperties(WriteContext context)
		{
			using (WriteContext wc = context.Write("olapPr")) {
				wc.SetOptionalBoolean("local", Local, false);
				wc.SetOptionalString("localConnection", LocalConnection);
				wc.SetOptionalBoolean("localRefresh", LocalRefresh, true);
				wc.SetOptionalBoolean("sendLocale", SendLocale, false);
				wc.SetOptionalUIntegerAsInteger("rowDrillCount", RowDrillCount, 0);
				wc.SetOptionalBoolean("serverFill", ServerFill, true);
				wc.SetOptionalBoolean("serverNumberFormat", ServerNumberFormat, true);
				wc.SetOptionalBoolean("serverFont", ServerFont, true);
				wc.SetOptionalBoolean("serverFontColor", ServerFontColor, true);
			}
		}
		internal override void SetTypeIfNecessary() {
			if (Type == DataConnectionType.None) {
				throw new NotImplementedException();
			}
		}
		internal override void Initialize() {}
	}
}
