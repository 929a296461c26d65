/*
 * Serializes a relationtable element, which has an optional v:ext attribute and a sequence of rel
 * children kept in a list. Reading clears the list before adding the children, so reading twice
 * does not duplicate entries. Writing emits the entries in the order they were read.
 */
using System.Collections.Generic;
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    class RelationTable : IOfficeXmlSerializable
    {
        Ext? _ext;
        readonly List<Relation> _relations = new List<Relation>();

        public void ReadXml(ReadContext context)
        {
            using (var rc = context.Read("relationtable"))
            {
                _ext = rc.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _relations.Clear();
                _relations.AddRange(rc.ReadOptionalWhile<Relation>("rel"));
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext wc = context.Write("relationtable"))
            {
                wc.SetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext", _ext);
                wc.WriteElements(_relations);
            }
        }
    }
}
