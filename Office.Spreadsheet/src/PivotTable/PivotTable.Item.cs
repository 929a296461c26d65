/*
 * Reads and writes the attributes of a pivot table "item" element. Each boolean has a default that
 * read and write share; sd and e default to true and the others to false. x is a nullable unsigned
 * integer with no default.
 */
using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
internal class Item : IOfficeXmlSerializable
{
	private string		_n;
	private ItemType	_t;
	private bool		_h;
	private bool		_s;
	/// <summary>
	/// Starts true to match the default used when sd is absent.
	/// </summary>
	private bool		_sd = true;
	private bool		_f;
	private bool		_m;
	private uint?		_x;
	private bool		_d;
	private bool		_e;
	private bool		_c;

	#region IOfficeXmlSerializable Members

	public void ReadXml(ReadContext context)
	{
		using (ReadContext c = context.Read("item"))
		{
			_n	= c.GetOptionalString		("n");
			_t	= c.GetOptionalEnum<ItemType>("t", ItemType.Data);
			_h	= c.GetOptionalBoolean		("h", false);
			_s	= c.GetOptionalBoolean		("s", false);
			_sd	= c.GetOptionalBoolean		("sd", true);
			_f	= c.GetOptionalBoolean		("f", false);
			_m	= c.GetOptionalBoolean		("m", false);
			_c	= c.GetOptionalBoolean		("c", false);
			_x	= c.GetOptionalUInteger		("x");
			_d	= c.GetOptionalBoolean		("d", false);
			_e	= c.GetOptionalBoolean		("e", true);
		}
	}

	public void WriteXml(WriteContext context)
	{
		using (WriteContext c = context.Write("item"))
		{
			// Attributes are written in the same order and with the same defaults that ReadXml
			// uses.
			c.SetOptionalString		("n", _n);
			c.SetOptionalEnum<ItemType>("t", _t, ItemType.Data);
			c.SetOptionalBoolean		("h", _h, false);
			c.SetOptionalBoolean		("s", _s, false);
			c.SetOptionalBoolean		("sd", _sd, true);
			c.SetOptionalBoolean		("f", _f, false);
			c.SetOptionalBoolean		("m", _m, false);
			c.SetOptionalBoolean		("c", _c, false);
			c.SetOptionalUInteger		("x", _x);
			c.SetOptionalBoolean		("d", _d, false);
			c.SetOptionalBoolean		("e", _e, true);
		}
	}
	#endregion

}
}
