/*
 * Maps a table style and a cell border style to and from their XML elements, tableStyle and tcBdr.
 * Each class holds one field per optional child. ReadXml fills the fields in a fixed element
 * order, and WriteXml emits them in that same order, skipping absent parts, so a read followed by
 * a write keeps the child order. The style id is parsed as a Guid on read and written back wrapped
 * in braces.
 */
using System;
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class TableStyle : IOfficeXmlSerializable
	{
		/// <summary>
		/// Parsed from the styleId attribute; Guid's string constructor accepts both braced and
		/// bare forms.
		/// </summary>
		Guid _styleId;
		string _styleName;
		
		/// <summary>
		/// The background part is read and written under its own element name, unlike the
		/// TablePartStyle fields. Those fields share one type, so each needs its element name
		/// passed in.
		/// </summary>
		TableBackgroundStyle _tblBg;
		TablePartStyle _wholeTbl;
		TablePartStyle _band1H;
		TablePartStyle _band2H;
		TablePartStyle _band1V;
		TablePartStyle _band2V;
		TablePartStyle _lastCol;
		TablePartStyle _firstCol;
		TablePartStyle _lastRow;
		TablePartStyle _seCell;
		TablePartStyle _swCell;
		TablePartStyle _firstRow;
		TablePartStyle _neCell;
		TablePartStyle _nwCell;
		
		OfficeArtExtensionList _extLst;

		internal const string xmlName = "tableStyle";

		#region IOfficeXmlSerializable メンバ

		public void ReadXml(ReadContext context)
		{
 			using (var cc = context.Read(xmlName))
			{
				// Guid's constructor throws FormatException on malformed text, which aborts the
				// whole read.
				_styleId = new Guid(cc.GetString("styleId"));
				_styleName = cc.GetString("styleName");
				
				_tblBg = cc.ReadOptionalElement<TableBackgroundStyle> ("tblBg");
				_wholeTbl = cc.ReadOptionalElementAs<TablePartStyle> ("wholeTbl");
				
				_band1H = cc.ReadOptionalElementAs<TablePartStyle> ("band1H");
				_band2H = cc.ReadOptionalElementAs<TablePartStyle> ("band2H");
				_band1V = cc.ReadOptionalElementAs<TablePartStyle> ("band1V");
				_band2V = cc.ReadOptionalElementAs<TablePartStyle> ("band2V");
				
				_lastCol = cc.ReadOptionalElementAs<TablePartStyle> ("lastCol");
				_firstCol = cc.ReadOptionalElementAs<TablePartStyle> ("firstCol");
				_lastRow = cc.ReadOptionalElementAs<TablePartStyle> ("lastRow");
				_seCell = cc.ReadOptionalElementAs<TablePartStyle> ("seCell");
				_swCell = cc.ReadOptionalElementAs<TablePartStyle> ("swCell");
				_firstRow = cc.ReadOptionalElementAs<TablePartStyle> ("firstRow");
				_neCell = cc.ReadOptionalElementAs<TablePartStyle> ("neCell");
				_nwCell = cc.ReadOptionalElementAs<TablePartStyle> ("nwCell");

				_extLst = cc.ReadOptionalElement<OfficeArtExtensionList> ("extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (var cc = context.Write(xmlName)) {
				// Guid.ToString() yields lowercase hyphenated digits without braces, so the braces
				// are added here. Uppercase digits that were read in come back out lowercase.
				cc.SetString ("styleId", "{" + _styleId + "}");
				cc.SetString ("styleName", _styleName);
				
				// No name is given here because the background type supplies its own, matching
				// ReadOptionalElement on the read side.
				cc.WriteOptionalElement (_tblBg);
				cc.WriteOptionalElementAs (_wholeTbl, "wholeTbl");
				
				// The part order here matches ReadXml; changing one side without the other changes
				// the element order on a round trip.
				cc.WriteOptionalElementAs (_band1H, "band1H");
				cc.WriteOptionalElementAs (_band2H, "band2H");
				cc.WriteOptionalElementAs (_band1V, "band1V");
				cc.WriteOptionalElementAs (_band2V, "band2V");
				
				cc.WriteOptionalElementAs (_lastCol, "lastCol");
				cc.WriteOptionalElementAs (_firstCol, "firstCol");
				cc.WriteOptionalElementAs (_lastRow, "lastRow");
				cc.WriteOptionalElementAs (_seCell, "seCell");
				cc.WriteOptionalElementAs (_swCell, "swCell");
				cc.WriteOptionalElementAs (_firstRow, "firstRow");
				cc.WriteOptionalElementAs (_neCell, "neCell");
				cc.WriteOptionalElementAs (_nwCell, "nwCell");
				
				cc.WriteOptionalElement (_extLst);
			}
		}
		#endregion
	}

	/// <summary>
	/// Border lines for a table cell or part: left, right, top and bottom, insideH and insideV,
	/// plus tl2br and tr2bl. Each is an optional ThemeableLineStyle read under its own element
	/// name.
	/// </summary>
	internal class TableCellBorderStyle : IOfficeXmlSerializable
	{
		ThemeableLineStyle _left;
		ThemeableLineStyle _right;
		ThemeableLineStyle _top;
		ThemeableLineStyle _bottom;
		ThemeableLineStyle _insideH;
		ThemeableLineStyle _insideV;
		ThemeableLineStyle _tl2br;
		ThemeableLineStyle _tr2bl;
		OfficeArtExtensionList _extLst;
		
		internal const string xmlName = "tcBdr";

		#region IOfficeXmlSerializable メンバ

		public void ReadXml(ReadContext context)
		{
 			using (var cc = context.Read(xmlName))
			{
				_left = cc.ReadOptionalElementAs<ThemeableLineStyle> ("left");
				_right = cc.ReadOptionalElementAs<ThemeableLineStyle> ("right");
				_top = cc.ReadOptionalElementAs<ThemeableLineStyle> ("top");
				_bottom = cc.ReadOptionalElementAs<ThemeableLineStyle> ("bottom");
				_insideH = cc.ReadOptionalElementAs<ThemeableLineStyle> ("insideH");
				_insideV = cc.ReadOptionalElementAs<ThemeableLineStyle> ("insideV");
				_tl2br = cc.ReadOptionalElementAs<ThemeableLineStyle> ("tl2br");
				_tr2bl = cc.ReadOptionalElementAs<ThemeableLineStyle> ("tr2bl");
				
				// extLst is taken last, after all line elements, and WriteXml also writes it last.
				_extLst = cc.ReadOptionalElement<OfficeArtExtensionList> ("extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (var cc = context.Write(xmlName)) {
				// Same order as ReadXml, so the line elements keep their sequence when written
				// back.
				cc.WriteOptionalElementAs (_left, "left");
				cc.WriteOptionalElementAs (_right, "right");
				cc.WriteOptionalElementAs (_top, "top");
				cc.WriteOptionalElementAs (_bottom, "bottom");
				cc.WriteOptionalElementAs (_insideH, "insideH");
				cc.WriteOptionalElementAs (_insideV, "insideV");
				cc.WriteOptionalElementAs (_tl2br, "tl2br");
				cc.WriteOptionalElementAs (_tr2bl, "tr2bl");

				cc.WriteOptionalElement (_extLst);
			}
		}
		#endregion
	}
}
