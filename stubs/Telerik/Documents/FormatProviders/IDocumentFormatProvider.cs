// Stand-in for Telerik's document format providers, written for this project from the calls its
// parts make.
using Telerik.Windows.Documents.Model;

namespace Telerik.Windows.Documents.FormatProviders
{
    /// <summary>
    /// Reads a document from the bytes of a file in one format.
    /// </summary>
    public interface IDocumentFormatProvider
    {
        RadDocument Import(byte[] input);
    }

    /// <summary>
    /// A provider whose format is text, so a document can be read from a string.
    /// </summary>
    public interface ITextBasedDocumentFormatProvider
    {
        RadDocument Import(string input);
    }
}
