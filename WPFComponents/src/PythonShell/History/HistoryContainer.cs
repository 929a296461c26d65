/*
 * Keeps trimmed submitted statements and hands out a cursor over those that start with a filter.
 * GetSequence builds one HistorySequence and returns that same cursor until ClearSequence drops
 * it, so a new filter applies only after clearing. Statements added in the meantime are not seen,
 * because the cursor copies its matches when it is built.
 */
using System.Collections.Generic;
using System.Linq;
using ActiproSoftware.Text;
using WPFComponents.PythonShell.Tagging;

namespace WPFComponents.PythonShell.History
{
    public class HistoryContainer
    {
        private readonly List<string> _statements = new List<string>();
        private readonly TaggedRangeStore _taggedRangeStore;
        private HistorySequence _current;

        public HistoryContainer(TaggedRangeStore taggedRangeStore)
        {
            _taggedRangeStore = taggedRangeStore;
        }

        public void Add(string code, TextRange codeRange)
        {
            _taggedRangeStore.Add(codeRange, PredefinedTags.Command.ToString());

            var line = code.Trim();
            // Only an exact repeat of the latest entry is skipped, so "a", "b", "a" keeps all
            // three; the range is tagged as a command either way.
            if (_statements.LastOrDefault() != line)
                _statements.Add(line);
        }

        public HistorySequence GetSequence(string filterString)
        {
            if (_current == null)
            {
                _current = new HistorySequence(_statements.Where(s => s.StartsWith(filterString)), filterString);
            }

            return _current;
        }

        public void ClearSequence()
        {
            _current = null;
        }

        public class HistorySequence
        {
            private readonly string _emptyText;
            private readonly List<string> _items;
            private int _position;

            public HistorySequence(IEnumerable<string> items, string emptyText)
            {
                _emptyText = emptyText;
                // When nothing matches, the filter text itself becomes the only item.
                _items = new List<string>(items.Any() ? items : new[] {emptyText});
                // Starting one past the end makes the first Prev return the newest item. With
                // items a, b: Prev gives b, a, then the empty text at -1, then wraps to b. Next
                // from the start wraps to a, then b, then the empty text.
                _position = _items.Count;
            }

            public string Next
            {
                get
                {
                    _position++;

                    if (_position == _items.Count)
                        return _emptyText;

                    if (_position > _items.Count)
                        _position = 0;

                    return _items[_position];
                }
            }

            public string Prev
            {
                get
                {
                    _position--;

                    if (_position == -1)
                        return _emptyText;

                    if (_position < -1)
                        _position = _items.Count - 1;

                    return _items[_position];
                }
            }
        }
    }
}
