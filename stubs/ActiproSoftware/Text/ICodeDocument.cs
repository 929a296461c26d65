// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text
{
    /// <summary>
    /// A document of code: its current text and the language it is written in.
    /// </summary>
    public interface ICodeDocument
    {
        ITextSnapshot CurrentSnapshot { get; }

        ISyntaxLanguage Language { get; set; }
    }
}
