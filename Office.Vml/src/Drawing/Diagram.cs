/*
 * Maps an Office-namespace diagram element to a set of nullable fields and back. ReadXml opens the
 * element, copies ten attributes into the fields and then reads an optional relationtable child.
 * WriteXml opens the same element and writes the same attributes in the same order, then the
 * child. The two methods share only these fields, so WriteXml writes whatever the last read or a
 * later change left there.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    public class Diagram : IOfficeXmlSerializable
    {
        /// <summary>
        /// Element name kept as a constant, but ReadXml and WriteXml spell out the literal string,
        /// so changing this value alone does not change what they read or write.
        /// </summary>
        internal const string xmlName = "diagram";

        /// <summary>
        /// Nullable fields keep a missing value apart from a stated one such as false or 0.
        /// </summary>
        private Ext? _ext;
        private int? _dgmstyle;
        private bool? _autoformat;
        private bool? _reverse;
        private bool? _autolayout;
        private int? _dgmscalex;
        private int? _dgmscaley;
        private string _constrainbounds;
        private RelationTable _relationtable;
        private int? _dgmbasetextscale;
        private int? _dgmfontsize;
        #region IOfficeXmlSerializable Members

        public void ReadXml(ReadContext context)
        {
            using (ReadContext s = context.Read(VmlConstants.OfficeNamespace + "diagram"))
            {
                // Only ext is looked up in the VML namespace; the other attributes are unqualified
                // names on the element.
                _ext = s.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _dgmstyle = s.GetOptionalInteger("dgmstyle");
                _autoformat = s.GetOptionalBoolean("autoformat");
                _reverse = s.GetOptionalBoolean("reverse");
                _autolayout = s.GetOptionalBoolean("autolayout");
                _dgmscalex = s.GetOptionalInteger("dgmscalex");
                _dgmscaley = s.GetOptionalInteger("dgmscaley");
                _dgmfontsize = s.GetOptionalInteger("dgmfontsize");
                _constrainbounds = s.GetOptionalString("constrainbounds");
                _dgmbasetextscale = s.GetOptionalInteger("dgmbasetextscale");

                // The child is read after all attributes, and every field is assigned on each
                // call, so reading twice replaces the earlier values.
                _relationtable = s.ReadOptionalElement<RelationTable>("relationtable");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext s = context.Write(VmlConstants.OfficeNamespace + "diagram"))
            {
                s.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", _ext);
                s.SetOptionalInteger("dgmstyle", _dgmstyle);
                s.SetOptionalBoolean("autoformat", _autoformat);
                s.SetOptionalBoolean("reverse", _reverse);
                s.SetOptionalBoolean("autolayout", _autolayout);
                s.SetOptionalInteger("dgmscalex", _dgmscalex);
                s.SetOptionalInteger("dgmscaley", _dgmscaley);
                s.SetOptionalInteger("dgmfontsize", _dgmfontsize);
                s.SetOptionalString("constrainbounds", _constrainbounds);
                s.SetOptionalInteger("dgmbasetextscale", _dgmbasetextscale);

                s.WriteOptionalElement(_relationtable);
            }
        }

        #endregion
    }
}
