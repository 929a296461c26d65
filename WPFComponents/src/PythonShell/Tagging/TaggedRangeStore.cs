using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;

namespace WPFComponents.PythonShell.Tagging
{
    /// <summary>
    /// Keeps a list of tagged ranges that were written into the editor buffer.
    /// since we can't keep track of output coming from IronPython system calls
    /// this store can be asked which ranges are tagged so the syntax highlighting
    /// will be correct and we can implement searching for previous commands
    /// </summary>
    public class TaggedRangeStore
    {
        #region Nested Types

        public class TaggedTextRange
        {
            public TextRange Range { get; private set; }
            public string Tag { get; private set; }

            public TaggedTextRange(TextRange range, string tag)
            {
                Range = range;
                Tag = tag;
            }
        }

        #endregion

        /// <summary>
        /// We could do better using an interval tree or segment tree, since this is not
        /// critical at the moment we will just use linear search to keep things simple
        /// </summary>
        private List<TaggedTextRange> _list = new List<TaggedTextRange>();

        public void Add(TextRange range, string tag)
        {
            _list.Add(new TaggedTextRange(range, tag));
        }

        public IEnumerable<TaggedTextRange> GetTaggedRanges(TextRange range)
        {
            return _list.Where(t => t.Range.OverlapsWith(range));
        }

        /// <summary>
        /// Contains uses the range's own end rule, so an offset just past a range's end may not
        /// match it.
        /// </summary>
        public IEnumerable<TaggedTextRange> GetTaggedInOffset(int offset)
        {
            return _list.Where(t => t.Range.Contains(offset));
        }

        /// <summary>
        /// Returns the earliest-added matching range, or null when none has that tag.
        /// </summary>
        public TaggedTextRange GetTaggedInOffset(int offset, string tag)
        {
            return GetTaggedInOffset(offset).FirstOrDefault(tr=>tr.Tag == tag);
        }
    }
}
