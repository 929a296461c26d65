/*
 * Maps a background element to and from the object model: an id, an editing mode, three Office
 * black-and-white modes, a target screen size and an optional nested fill. Only the fill is
 * exposed; the other values are kept in private fields, so a read followed by a write gives back
 * the attributes that were read.
 */
using Office.Core.Serialization;
using Office.Vml.Drawing;
using Office.Vml.Serialization;

namespace Office.Vml
{
    public class Background : IOfficeXmlSerializable 
    {

        #region property Fill

        public Fill Fill 
        {
            get { return _fill; }
            set
            {
                _fill = value;
            }
        }

        #endregion


        #region IOfficeXmlSerializable Members


        /// <summary>
        /// Nullable so that an absent attribute can be told apart from any enum value.
        /// </summary>
        Office.Vml.Drawing.BWMode? _bwmode;
        Office.Vml.Drawing.BWMode? _bwnormal;
        Office.Vml.Drawing.BWMode? _bwpure;
        EditAs? _editas;
        Fill _fill;
        string _id;
        Office.Vml.Drawing.ScreenSize? _targetscreensize;

        public void ReadXml(Office.Core.Serialization.ReadContext context)
        {
            // The black-and-white and screen-size attributes take the Office namespace prefix,
            // while id and editas are read without one; the fill is read after all attributes, as
            // a child element.
            using (Office.Core.Serialization.ReadContext element = context.Read("background"))
            {
                _id = element.GetOptionalString("id");
                _editas = element.GetOptionalEnum<EditAs>("editas");
                _bwmode = element.GetOptionalEnum<Office.Vml.Drawing.BWMode>(VmlConstants.OfficeNamespace + "bwmode");
                _bwpure = element.GetOptionalEnum<Office.Vml.Drawing.BWMode>(VmlConstants.OfficeNamespace + "bwpure");
                _bwnormal = element.GetOptionalEnum<Office.Vml.Drawing.BWMode>(VmlConstants.OfficeNamespace + "bwnormal");
                _targetscreensize = element.GetOptionalEnum<Office.Vml.Drawing.ScreenSize>(VmlConstants.OfficeNamespace + "targetscreensize");
                this.Fill = element.ReadOptionalElement<Fill>("fill");
            }
        }

        public void WriteXml(Office.Core.Serialization.WriteContext context)
        {
            using (Office.Core.Serialization.WriteContext element = context.Write("background"))
            {
                element.SetOptionalString("id", _id);
                element.SetOptionalEnum<EditAs>("editas", _editas);
                element.SetOptionalEnum<Office.Vml.Drawing.BWMode>(VmlConstants.OfficeNamespace + "bwmode", _bwmode);
                element.SetOptionalEnum<Office.Vml.Drawing.BWMode>(VmlConstants.OfficeNamespace + "bwpure", _bwpure);
                element.SetOptionalEnum<Office.Vml.Drawing.BWMode>(VmlConstants.OfficeNamespace + "bwnormal", _bwnormal);
                element.SetOptionalEnum<Office.Vml.Drawing.ScreenSize>(VmlConstants.OfficeNamespace + "targetscreensize", _targetscreensize);
                // Writes in the same order as ReadXml, so the attributes come before the fill
                // child.
                element.WriteOptionalElement(this.Fill);
            }
        }
        #endregion
    }
}
