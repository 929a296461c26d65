// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text
{
    /// <summary>
    /// A range of one snapshot of a document.
    /// </summary>
    public struct TextSnapshotRange
    {
        private readonly ITextSnapshot _snapshot;
        private readonly TextRange _textRange;

        public TextSnapshotRange(ITextSnapshot snapshot, TextRange textRange)
        {
            _snapshot = snapshot;
            _textRange = textRange;
        }

        public ITextSnapshot Snapshot
        {
            get { return _snapshot; }
        }

        public TextRange TextRange
        {
            get { return _textRange; }
        }

        public int StartOffset
        {
            get { return _textRange.StartOffset; }
        }

        public int EndOffset
        {
            get { return _textRange.EndOffset; }
        }

        public bool IsZeroLength
        {
            get { return _textRange.Length == 0; }
        }
    }
}
