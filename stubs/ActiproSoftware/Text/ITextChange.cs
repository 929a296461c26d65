// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System.Collections.Generic;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text
{
    /// <summary>
    /// The kind of a change, told apart by its key.
    /// </summary>
    public interface ITextChangeType : IKeyedObject
    {
        string Description { get; }
    }

    /// <summary>
    /// One edit: at StartOffset, DeletionLength characters are replaced by InsertedText.
    /// </summary>
    public interface ITextChangeOperation
    {
        int StartOffset { get; }

        int DeletionLength { get; }

        string InsertedText { get; }
    }

    /// <summary>
    /// A change to a document: its kind and its edits.
    /// </summary>
    public interface ITextChange
    {
        ITextChangeType Type { get; }

        IList<ITextChangeOperation> Operations { get; }
    }

    /// <summary>
    /// The kinds of change the editor and its callers make.
    /// </summary>
    public static class TextChangeTypes
    {
        public static readonly ITextChangeType AutoComplete = new TextChangeType("AutoComplete", "Completion item inserted");
        public static readonly ITextChangeType Custom = new TextChangeType("Custom", "Custom change");
        public static readonly ITextChangeType Delete = new TextChangeType("Delete", "Text deleted");
        public static readonly ITextChangeType Enter = new TextChangeType("Enter", "Line break typed");
        public static readonly ITextChangeType Indent = new TextChangeType("Indent", "Indent");
        public static readonly ITextChangeType Paste = new TextChangeType("Paste", "Text pasted");
        public static readonly ITextChangeType Replace = new TextChangeType("Replace", "Text replaced");
        public static readonly ITextChangeType Typing = new TextChangeType("Typing", "Text typed");
    }

    internal sealed class TextChangeType : ITextChangeType
    {
        public TextChangeType(string key, string description)
        {
            Key = key;
            Description = description;
        }

        public string Key { get; private set; }

        public string Description { get; private set; }
    }

    internal sealed class TextChangeOperation : ITextChangeOperation
    {
        public TextChangeOperation(int startOffset, int deletionLength, string insertedText)
        {
            StartOffset = startOffset;
            DeletionLength = deletionLength;
            InsertedText = insertedText;
        }

        public int StartOffset { get; private set; }

        public int DeletionLength { get; private set; }

        public string InsertedText { get; private set; }
    }

    internal sealed class TextChange : ITextChange
    {
        public TextChange(ITextChangeType type, ITextChangeOperation operation)
        {
            Type = type;
            Operations = new List<ITextChangeOperation> { operation }.AsReadOnly();
        }

        public ITextChangeType Type { get; private set; }

        public IList<ITextChangeOperation> Operations { get; private set; }
    }
}
