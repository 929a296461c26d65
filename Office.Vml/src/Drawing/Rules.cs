/*
 * Serializes a rules element that holds a sequence of r children. ReadXml clears the list first,
 * so a repeated read replaces the entries instead of appending to them, and WriteXml emits the
 * rules in stored order.
 */
using System.Collections.Generic;
using Office.Core.Serialization;

namespace Office.Vml.Drawing
{
    class Rules : IOfficeXmlSerializable
    {
        readonly List<Rule> _rules = new List<Rule>();

        public void ReadXml(ReadContext context)
        {
            using (var rc = context.Read("rules"))
            {
                _rules.Clear();
                _rules.AddRange(rc.ReadOptionalWhile<Rule>("r"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (var wc = context.Write("rules"))
            {
                wc.WriteElements(_rules);
            }
        }
    }
}
