// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text.Tagging
{
    /// <summary>
    /// A tag and the snapshot range it covers.
    /// </summary>
    public class TagSnapshotRange<T>
    {
        public TagSnapshotRange(TextSnapshotRange snapshotRange, T tag)
        {
            SnapshotRange = snapshotRange;
            Tag = tag;
        }

        public TextSnapshotRange SnapshotRange { get; private set; }

        public T Tag { get; private set; }
    }
}
