// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt
{
    /// <summary>
    /// The icons a completion item can show.
    /// </summary>
    public enum CommonImage
    {
        ClassPublic,
        CodeSnippet,
        EnumItemPublic,
        EnumPublic,
        EventPublic,
        FieldPublic,
        MethodPublic,
        NamespacePublic,
        PropertyPublic,
        StructurePublic
    }

    /// <summary>
    /// How typed text matches completion items besides their starts.
    /// </summary>
    [Flags]
    public enum CompletionMatchOptions
    {
        None = 0,
        UseAcronyms = 1,
        UseShorthand = 2
    }

    /// <summary>Gives the icon of an item.</summary>
    public interface IImageSourceProvider
    {
        ImageSource GetImageSource();
    }

    /// <summary>Gives what an item's description shows.</summary>
    public interface IContentProvider
    {
        object GetContent();
    }

    /// <summary>
    /// One entry of a completion list: the text it inserts, its icon and its description.
    /// </summary>
    public interface ICompletionItem
    {
        string Text { get; }

        IImageSourceProvider ImageSourceProvider { get; }

        IContentProvider DescriptionProvider { get; }
    }
}
