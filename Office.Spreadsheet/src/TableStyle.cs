/*
 * Holds a named table style, made of a list of TableStyleElement entries plus pivot and table
 * flags, and reads or writes it as a "tableStyle" XML element through IOfficeXmlSerializable.
 * Reading takes the name and the two optional flags, then collects consecutive "tableStyleElement"
 * children into Elements; writing emits them in the same order. Each named element property calls
 * a private indexer that scans Elements and returns the first entry of that type, or null.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using Office.Core.Serialization;
 
namespace Office.Spreadsheet
{
	public class TableStyle : IOfficeXmlSerializable
	{
		string name;
		List<TableStyleElement> elements = new List<TableStyleElement>();
		/// <summary>
		/// Both flags start true, the same default used when reading and writing, so a new instance
		/// and one read without these attributes agree.
		/// </summary>
		bool pivot = true;
		bool table = true;
 
		public TableStyle()
		{
		}
		internal TableStyle(bool isBuiltIn)
		{
			IsBuiltIn = isBuiltIn;
		}
		/// <summary>
		/// Only the internal constructor sets this; the public constructor leaves it false.
		/// </summary>
		internal bool IsBuiltIn
		{
			get;
			private set;
		}
		#region IOfficeXmlSerializable Members
 
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext readContext = context.Read("tableStyle"))
			{
				this.Name = readContext.GetString("name");
				// A missing attribute reads as true, matching the default passed to
				// SetOptionalBoolean when writing.
				this.Pivot = readContext.GetOptionalBoolean("pivot", true);
				this.Table = readContext.GetOptionalBoolean("table", true);
				// Each ReadElement call must move the reader past its element, or this loop would
				// never end.
				while (readContext.ReaderLocalName =="tableStyleElement")
				{
					// Appends to the existing list, so reading into a style that already has
					// elements keeps the old ones.
					this.Elements.Add(readContext.ReadElement<TableStyleElement>());
				}
			}
		}
 
		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext writeContext = context.Write("tableStyle"))
			{
				writeContext.SetString("name", this.Name);
				writeContext.SetOptionalBoolean("pivot", this.Pivot, true);
				writeContext.SetOptionalBoolean("table", this.Table, true);
				foreach (TableStyleElement element in this.Elements)
				{
					writeContext.WriteElement(element);
				}
 
			}
		}
 
		#endregion
		/// <summary>
		/// Returns the live list, so callers can add or remove entries directly, and duplicate
		/// types are allowed.
		/// </summary>
		public List<TableStyleElement> Elements
		{
			get { return this.elements; }
		}
		/// <summary>
		/// Linear scan that returns the first match; with two HeaderRow entries, the earlier one is
		/// returned, and null is returned when none exists.
		/// </summary>
		TableStyleElement this[TableStyleElementType type]
		{
			get
			{
				foreach (TableStyleElement element in this.Elements)
				{
					if (element.Type == type)
					{
						return element;
					}
				}
				return null;
			}
		}
		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}
		public bool Pivot
		{
			get { return this.pivot; }
			set { this.pivot = value; }
		}
		public bool Table
		{
			get { return this.table; }
			set { this.table = value; }
		}
		public TableStyleElement HeaderRow
		{
			get { return this[TableStyleElementType.HeaderRow]; }
		}
		public TableStyleElement LastColumn
		{
			get { return this[TableStyleElementType.LastColumn]; }
		}
		public TableStyleElement WholeTable
		{
			get { return this[TableStyleElementType.WholeTable]; }
		}
		public TableStyleElement FirstRowStripe
		{
			get { return this[TableStyleElementType.FirstRowStripe]; }
		}
		public TableStyleElement SecondRowStripe
		{
			get { return this[TableStyleElementType.SecondRowStripe]; }
		}
		public TableStyleElement FirstColumnStripe
		{
			get { return this[TableStyleElementType.FirstColumnStripe]; }
		}
		public TableStyleElement SecondColumnStripe
		{
			get { return this[TableStyleElementType.SecondColumnStripe]; }
		}
		public TableStyleElement FirstColumn
		{
			get { return this[TableStyleElementType.FirstColumn]; }
		}
		public TableStyleElement FirstHeaderCell
		{
			get { return this[TableStyleElementType.FirstHeaderCell]; }
		}
		public TableStyleElement FirstTotalCell
		{
			get { return this[TableStyleElementType.FirstTotalCell]; }
		}
		public TableStyleElement LastHeaderCell
		{
			get { return this[TableStyleElementType.LastHeaderCell]; }
		}
		public TableStyleElement LastTotalCell
		{
			get { return this[TableStyleElementType.LastTotalCell]; }
		}
		public TableStyleElement TotalRow
		{
			get { return this[TableStyleElementType.TotalRow]; }
		}
	}
}
