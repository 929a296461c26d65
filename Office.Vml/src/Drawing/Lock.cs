/*
 * Holds the lock settings of a shape as nullable flags, one per attribute of an Office-namespace
 * lock element, plus the VML ext attribute. As a ShapeElement it plugs in through the ReadXmlCore
 * and WriteXmlCore overrides. The reader fills every field from the element's attributes, and the
 * writer emits ext and the same eleven flags from those fields. Both use the same attribute order,
 * which differs from the field declaration order only in where selection falls.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    internal class Lock : ShapeElement
    {
        /// <summary>
        /// Both overrides use this name for the element, so the names they read and write stay the
        /// same.
        /// </summary>
        internal const string xmlName = "lock";

        private Ext? _ext;
        private bool? _position;
        private bool? _grouping;
        private bool? _ungrouping;
        private bool? _rotation;
        private bool? _cropping;
        private bool? _verticies;
        private bool? _adjusthandles;
        private bool? _aspectratio;
        private bool? _text;
        private bool? _shapetype;
        private bool? _selection;
        #region OoxElement Members

        /// <summary>
        /// Each field is assigned on every call, so a flag missing from the element replaces any
        /// value held from before.
        /// </summary>
        internal override void ReadXmlCore(ReadContext context)
        {
            using (ReadContext s = context.Read(VmlConstants.OfficeNamespace + xmlName))
            {
                _ext = s.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");
                _position = s.GetOptionalBoolean("position");
                _selection = s.GetOptionalBoolean("selection");
                _grouping = s.GetOptionalBoolean("grouping");
                _ungrouping = s.GetOptionalBoolean("ungrouping");
                _rotation = s.GetOptionalBoolean("rotation");
                _cropping = s.GetOptionalBoolean("cropping");
                _verticies = s.GetOptionalBoolean("verticies");
                _adjusthandles = s.GetOptionalBoolean("adjusthandles");
                _text = s.GetOptionalBoolean("text");
                _aspectratio = s.GetOptionalBoolean("aspectratio");
                _shapetype = s.GetOptionalBoolean("shapetype");
            }
        }

        internal override void WriteXmlCore(WriteContext context)
        {
            using (WriteContext s = context.Write(VmlConstants.OfficeNamespace + xmlName))
            {
                s.SetOptionalEnum(VmlConstants.VmlNamespace + "ext", _ext);
                s.SetOptionalBoolean("position", _position);
                s.SetOptionalBoolean("selection", _selection);
                s.SetOptionalBoolean("grouping", _grouping);
                s.SetOptionalBoolean("ungrouping", _ungrouping);
                s.SetOptionalBoolean("rotation", _rotation);
                s.SetOptionalBoolean("cropping", _cropping);
                s.SetOptionalBoolean("verticies", _verticies);
                s.SetOptionalBoolean("adjusthandles", _adjusthandles);
                s.SetOptionalBoolean("text", _text);
                s.SetOptionalBoolean("aspectratio", _aspectratio);
                s.SetOptionalBoolean("shapetype", _shapetype);
            }
        }

        /// <summary>
        /// The parameterless constructor leaves every flag unset until ReadXmlCore runs, or for as
        /// long as the object is written as it is.
        /// </summary>
        public Lock()
        {

        }
        #endregion
    }
}
