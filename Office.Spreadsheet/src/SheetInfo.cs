/*
 * Holds one sheet entry of a workbook (name, numeric id, visibility state, relationship id) and
 * reads or writes it as a sheet element. A sheet element without a relationship id is rejected on
 * read with IgnoreElementException. Entries sort by sheet id. CopyTo and CopyFrom translate
 * between the state and a Sheet's visibility flag; both Hidden and VeryHidden become invisible,
 * while an invisible Sheet always comes back as Hidden, so VeryHidden is lost in that round trip.
 */
using System;
using System.Text;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	class SheetInfo : IOfficeXmlSerializable, IComparable
	{
		private string name;
		private int sheetId;
		SheetState _state;
		string _relationshipId;

		public SheetInfo ()
		{

		}

		public SheetInfo (string name)
		{
			this.Name = name;
		}

		public int CompareTo (object obj)
		{
			// Casts without a type check, so comparing with null or another type throws; entries
			// with equal ids compare as 0.
			return sheetId.CompareTo(((SheetInfo)obj).sheetId);
		}

		void IOfficeXmlSerializable.ReadXml (ReadContext context)
		{
			using (ReadContext c = context.Read("sheet"))
			{
				name = c.GetString("name");
				sheetId = c.GetInteger("sheetId");
				State = c.GetOptionalEnum<SheetState>("state", SheetState.Visible);
				string id = c.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
				if (string.IsNullOrEmpty(id))
				{
					throw new IgnoreElementException();
				}
				RelationshipId = id;
			}
		}

		void IOfficeXmlSerializable.WriteXml (WriteContext context)
		{
			using (WriteContext c = context.Write("sheet"))
			{
				c.SetString("name", name);
				c.SetInteger("sheetId", sheetId);
				c.SetOptionalEnum<SheetState>("state", State, SheetState.Visible);
				c.SetString(OfficeConstants.RelationshipNamespace + "id", RelationshipId);
			}
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public int SheetId
		{
			get { return sheetId; }
			set { sheetId = value; }
		}

		public SheetState State
		{
			get { return _state; }
			set { _state = value; }
		}

		public string RelationshipId
		{
			get { return _relationshipId; }
			set { _relationshipId = value; }
		}

		internal void CopyTo (Sheet ws)
		{
			switch (State)
			{
				case SheetState.Visible:
					ws._isVisible = true;
					break;
				case SheetState.Hidden:
				case SheetState.VeryHidden:
					ws._isVisible = false;
					break;
				default:
					throw new NotSupportedException();
			}
		}

		internal void CopyFrom (Sheet workSheet)
		{
			if (workSheet.IsVisible)
			{
				State = SheetState.Visible;
			}
			else
			{
				State = SheetState.Hidden;
			}
		}
	}
}
