using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The style of one part of a table (wholeTbl, band1H, firstRow and so on): the style of its
	/// text (tcTxStyle) and of its cells (tcStyle).
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.4.2.14</para>
	internal class TablePartStyle : IOfficeXmlSerializableAs
	{
		TableStyleTextStyle _tcTxStyle;
		TableStyleCellStyle _tcStyle;

		public void ReadXmlAs(string name, ReadContext context)
		{
			using (var cc = context.Read(name))
			{
				_tcTxStyle = cc.ReadOptionalElement<TableStyleTextStyle>("tcTxStyle");
				_tcStyle = cc.ReadOptionalElement<TableStyleCellStyle>("tcStyle");
			}
		}

		public void WriteXmlAs(string name, WriteContext context)
		{
			using (var cc = context.Write(name))
			{
				cc.WriteOptionalElement(_tcTxStyle);
				cc.WriteOptionalElement(_tcStyle);
			}
		}
	}

	/// <summary>
	/// The cell style of a table part (tcStyle): borders, then a fill or a fill reference, then
	/// the 3D settings, which are not kept.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.4.2.8</para>
	internal class TableStyleCellStyle : IOfficeXmlSerializable
	{
		TableCellBorderStyle _tcBdr;
		FillProperties _fill;
		StyleMatrixReference _fillRef;

		public void ReadXml(ReadContext context)
		{
			using (var cc = context.Read("tcStyle"))
			{
				_tcBdr = cc.ReadOptionalElement<TableCellBorderStyle>(TableCellBorderStyle.xmlName);
				if (cc.ReaderLocalName == "fill")
				{
					using (var f = cc.Read("fill"))
					{
						_fill = FillProperties.ReadFillProperties(f);
					}
				}
				else
				{
					_fillRef = cc.ReadOptionalElementAs<StyleMatrixReference>("fillRef");
				}
				cc.WarnIf("cell3D");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (var cc = context.Write("tcStyle"))
			{
				cc.WriteOptionalElement(_tcBdr);
				if (_fill != null)
				{
					using (var f = cc.Write("fill"))
					{
						f.WriteElement(_fill);
					}
				}
				cc.WriteOptionalElementAs(_fillRef, "fillRef");
			}
		}
	}
}
