// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text.Tagging.Implementation
{
    /// <summary>
    /// Plain stand-in for the service that makes a tagger of type T for each document of a
    /// language. This stand-in has no classification engine, so no tagger is asked for.
    /// </summary>
    public class CodeDocumentTaggerProvider<T> where T : class
    {
    }
}
