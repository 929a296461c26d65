/*
 * Reads and writes the colormenu element: an optional ext enum in the VML namespace plus four
 * optional color attributes. ReadXml stores them in fields, and WriteXml writes them back in the
 * same order under the same names.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Drawing
{
    internal class ColorMenu : IOfficeXmlSerializable
    {
        private Ext? _Ext = null;
        
        /// <summary>
        /// Colors are kept as attribute text with no parsing or validation, and are passed straight
        /// to SetOptionalString on write.
        /// </summary>
        string strokecolor;
        string shadowcolor;
        string fillcolor;
        string extrusioncolor;

        public void ReadXml(ReadContext context)
        {
            // The element name is passed without a namespace prefix, unlike the other elements
            // here, which prepend a namespace constant.
            using (ReadContext colorMenu = context.Read("colormenu"))
            {
                _Ext = colorMenu.GetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext");

                strokecolor = colorMenu.GetOptionalString("strokecolor");
                fillcolor = colorMenu.GetOptionalString("fillcolor");
                shadowcolor = colorMenu.GetOptionalString("shadowcolor");
                extrusioncolor = colorMenu.GetOptionalString("extrusioncolor");
            }
        }

        public void WriteXml(WriteContext context)
        {
            using (WriteContext colorMenu = context.Write("colormenu"))
            {
                colorMenu.SetOptionalEnum<Ext>(VmlConstants.VmlNamespace + "ext", _Ext);

                colorMenu.SetOptionalString("strokecolor", strokecolor);
                colorMenu.SetOptionalString("fillcolor", fillcolor);
                colorMenu.SetOptionalString("shadowcolor", shadowcolor);
                colorMenu.SetOptionalString("extrusioncolor", extrusioncolor);
            }
        }
    }
}
