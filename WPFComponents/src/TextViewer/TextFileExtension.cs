/*
 * Text viewer file kinds, seven values, with Txt as zero.
 */
namespace WPFComponents.TextViewer
{
    public enum TextFileExtension
    {
        Txt,
        Xml,
        Html,
        Docx,
        Pdf,
        Rtf,
        Xaml
    }
}
