/*
 * Maps a graphicFrameLocks element in the drawing namespace to six boolean lock flags and an
 * optional extension list, and back again. Reading fills the fields from the element's attributes
 * and its extLst child, and writing emits them in the same order, so one object can round-trip the
 * element. The fields have no accessors, so within this class their values come only from ReadXml.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
    public class GraphicalObjectFrameLocking : IOfficeXmlSerializable
    { 
        bool _noGrp;
        bool _noDrilldown;
        bool _noSelect;
        bool _noChangeAspect;
        bool _noMove;
        bool _noResize;
        OfficeArtExtensionList _extLst;

        #region IOfficeXmlSerializable Members

        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through an
        /// IOfficeXmlSerializable reference. Each absent attribute reads as false, which is the
        /// same default that WriteXml passes, so the flags survive a round trip.
        /// </summary>
        void IOfficeXmlSerializable.ReadXml(ReadContext context)
        {
            using (ReadContext c = context.Read(DrawingConstants.DrawingNamespace + "graphicFrameLocks"))
            {
                _noGrp = c.GetOptionalBoolean("noGrp", false);
                _noDrilldown = c.GetOptionalBoolean("noDrilldown", false);
                _noSelect = c.GetOptionalBoolean("noSelect", false);
                _noChangeAspect = c.GetOptionalBoolean("noChangeAspect", false);
                _noMove = c.GetOptionalBoolean("noMove", false);
                _noResize = c.GetOptionalBoolean("noResize", false);

                // The field stays null when no extLst child is present.
                _extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");

            }
        }

        void IOfficeXmlSerializable.WriteXml(WriteContext context)
        {
            using (WriteContext c = context.Write(DrawingConstants.DrawingNamespace + "graphicFrameLocks"))
            {
                c.SetOptionalBoolean("noGrp", _noGrp, false);
                c.SetOptionalBoolean("noDrilldown", _noDrilldown, false);
                c.SetOptionalBoolean("noSelect", _noSelect, false);
                c.SetOptionalBoolean("noChangeAspect", _noChangeAspect, false);
                c.SetOptionalBoolean("noMove", _noMove, false);
                c.SetOptionalBoolean("noResize", _noResize, false);
                
                c.WriteOptionalElement(_extLst);
            }
        }

        #endregion
    }
}
