// Stand-in for Actipro's text model, written for this project from the calls its parts make.
using System.Collections.Generic;
using ActiproSoftware.Text.Utility;

namespace ActiproSoftware.Text.Tagging.Implementation
{
    /// <summary>
    /// Base of a tagger: it gives the tags of one document that fall in the ranges asked for.
    /// </summary>
    public abstract class TaggerBase<T>
    {
        protected TaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document)
        {
            Key = key;
            Orderings = orderings;
            Document = document;
        }

        public string Key { get; private set; }

        public IEnumerable<Ordering> Orderings { get; private set; }

        public ICodeDocument Document { get; private set; }

        public abstract IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);
    }
}
