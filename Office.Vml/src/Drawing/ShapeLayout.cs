/*
 * Reads and writes the Office-namespace shapelayout element: a VML ext attribute followed by
 * optional idmap, rules and regrouptable children, each parsed by its own serializable type.
 * Reading accepts the children in any order and keeps the last of any repeated one, while writing
 * emits idmap, then regrouptable, then rules. Both methods are explicit interface members, so they
 * can be reached only through IOfficeXmlSerializable.
 */
using System;
using Office.Core.Serialization;
using Office.Vml.Serialization;


namespace Office.Vml.Drawing
{
    public class ShapeLayout : IOfficeXmlSerializable
    {
        internal const string xmlName = "shapelayout";
        private Ext _ext;

        public Ext Ext
        {
            get { return _ext; }
            set { _ext = value; }
        }

        private IdMap _idMap;

        public IdMap IdMap
        {
            get { return _idMap; }
            set { _idMap = value; }
        }


	
        private RegroupTable _RegroupTable;

        private Rules rules;

        #region IOfficeXmlSerializable Members
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext shapeLayout = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                // Read with GetEnum rather than the optional getter, and Ext is a non-nullable
                // value, unlike the other ext fields here.
                this.Ext = shapeLayout.GetEnum<Ext>(VmlConstants.VmlNamespace + "ext");

                // The loop ends only when ReaderLocalName becomes null, so each branch must
                // consume its child element for the reader to move on.
                while (shapeLayout.ReaderLocalName != null)
                {
                    switch (shapeLayout.ReaderLocalName)
                    {
                        case "idmap":
                            this.IdMap = shapeLayout.ReadOptionalElement<IdMap>("idmap");
                            break;
                        case "rules" :
                            rules = shapeLayout.ReadOptionalElement<Rules>("rules");
                            break;
                        case "regrouptable":
                            _RegroupTable = shapeLayout.ReadOptionalElement<RegroupTable>("regrouptable");
                            break;
                        default:
                            // Any other child name stops the read with an exception naming that
                            // element.
                            throw new NotImplementedException(shapeLayout.ReaderLocalName);
                    }
                }

            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext shapeLayout = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                shapeLayout.SetEnum<Ext>(VmlConstants.VmlNamespace + "ext", this.Ext);

                shapeLayout.WriteOptionalElement(this.IdMap);

                shapeLayout.WriteOptionalElement(_RegroupTable);
                shapeLayout.WriteOptionalElement(rules);
            }
        }

        #endregion
    }
}
