/*
 * Reads and writes an r element: an id, optional type, alignment and reference id, and a run of
 * proxy child elements kept in order.
 */
using System.Collections.Generic;
using System.Text;
using Office.Core.Serialization;
using Office.Core;

namespace Office.Vml.Drawing 
{
	class Rule : IOfficeXmlSerializable
	{
		string id;
		RuleType? type;
		HorizontalRuleAlignment? how;
		string idref;

		public void ReadXml(ReadContext context)
		{
			using(ReadContext element = context.Read("r"))
			{
				// The id uses the non-optional getter, unlike the other attributes.
				id = element.GetString("id");
				type = element.GetOptionalEnum<RuleType>("type");
				how = element.GetOptionalEnum<HorizontalRuleAlignment>("how");
				idref = element.GetOptionalString("idref");
				// Clearing first makes a second read replace the proxies instead of appending to
				// the ones already held.
				proxies.Clear();
				proxies.AddRange(element.ReadOptionalWhile<Proxy>("proxy"));
			}
		}

		public void WriteXml(WriteContext context)
		{
			using(WriteContext element = context.Write("r"))
			{
				element.SetString("id", id);
				element.SetOptionalEnum<RuleType>("type", type);
				element.SetOptionalEnum<HorizontalRuleAlignment>("how", how);
				element.SetOptionalString("idref", idref);
				element.WriteElements<Proxy>(proxies);
			}
		}

		List<Proxy> proxies = new List<Proxy>();
	}
}
