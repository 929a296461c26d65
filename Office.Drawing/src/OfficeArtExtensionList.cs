/*
 * Declares the extension list type as an ExtensionElement subclass with the element name extLst.
 */
using Office.Drawing.Serialization;
using Office.Core.Serialization;

namespace Office.Drawing
{
    public class OfficeArtExtensionList : ExtensionElement
    {
        internal const string xmlName = "extLst";
    }
}
