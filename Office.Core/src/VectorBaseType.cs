/*
 * Element types a vector value can hold. XmlEnum maps each one to the short lower-case name used
 * when serializing to XML. The enum is internal to this assembly.
 */
using System.Xml.Serialization;

namespace Office.Core
{
	enum VectorBaseType
	{
		[XmlEnum("variant")]
		Variant,
		[XmlEnum("i1")]
		I1,
		[XmlEnum("i2")]
		I2,
		[XmlEnum("i4")]
		I4,
		[XmlEnum("i8")]
		I8,
		[XmlEnum("ui1")]
		Ui1,
		[XmlEnum("ui2")]
		Ui2,
		[XmlEnum("ui4")]
		Ui4,
		[XmlEnum("ui8")]
		Ui8,
		[XmlEnum("r4")]
		R4,
		[XmlEnum("r8")]
		R8,
		[XmlEnum("lpstr")]
		Lpstr,
		[XmlEnum("lpwstr")]
		Lpwstr,
		[XmlEnum("bstr")]
		Bstr,
		[XmlEnum("date")]
		Date,
		[XmlEnum("filetime")]
		Filetime,
		[XmlEnum("bool")]
		Bool,
		[XmlEnum("cy")]
		Cy,
		[XmlEnum("error")]
		Error,
		[XmlEnum("clsid")]
		Clsid,
		[XmlEnum("cf")]
		Cf
	}
}
