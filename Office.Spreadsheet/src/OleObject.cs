/*
 * Reads the attributes of an oleObject element into private fields. dvAspect and autoLoad fall
 * back to DVASPECT_CONTENT and false, and oleUpdate is kept nullable so an absent value can be
 * held.
 */
using Office.Core.Serialization;
using System;

namespace Office.Spreadsheet {
    internal class OleObject : IOfficeXmlSerializable {
        private string _progId;
        private DvAspect _dvAspect;
        private string _link;
        private OleUpdate? _oleUpdate;
        private bool _autoLoad;
        private int _shapeId;

        public void ReadXml(ReadContext context) {
            using (var c = context.Read("oleObject")) {
                _progId = c.GetOptionalString("progId");
                _dvAspect = c.GetOptionalEnum("dvAspect", DvAspect.DVASPECT_CONTENT);
                _link = c.GetOptionalString("link");
                _oleUpdate = c.GetOptionalEnum<OleUpdate>("oleUpdate");
                _autoLoad = c.GetOptionalBoolean("autoLoad", false);
                _shapeId = c.GetUIntegerAsInteger("shapeId");
                // The attribute name is built by prepending the relationship namespace to "id", so
                // a plain unqualified id attribute is not the one read here.
                var relId = c.GetOptionalString(OfficeConstants.RelationshipNamespace + "id");
                if (relId != null) {
                    throw new NotImplementedException();
                }
            }
        }

        public void WriteXml(WriteContext context) {
            throw new NotImplementedException();
        }
    }
}
