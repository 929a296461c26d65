// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    /// <summary>
    /// A completion list shown under the caret. The word being typed before the caret is the
    /// filter; Enter, Tab or a double click puts the chosen item in its place, Escape closes.
    /// </summary>
    public class CompletionSession
    {
        private readonly List<ICompletionItem> _items = new List<ICompletionItem>();
        private Popup _popup;
        private ListBox _list;
        private SyntaxEditor _editor;

        public CompletionSession()
        {
            ControlKeyDownOpacity = 1.0;
        }

        /// <summary>Whether the one item that matches the typed word is put in without a list.</summary>
        public bool CanCommitWithoutPopup { get; set; }

        /// <summary>Whether the list shows only the items that start with the typed word.</summary>
        public bool CanFilterUnmatchedItems { get; set; }

        public bool CanHighlightMatchedText { get; set; }

        public CompletionMatchOptions MatchOptions { get; set; }

        /// <summary>The list's opacity while Ctrl is held, so the text under it shows.</summary>
        public double ControlKeyDownOpacity { get; set; }

        public IList<ICompletionItem> Items
        {
            get { return _items; }
        }

        public void SortItems()
        {
            _items.Sort((a, b) => StringComparer.OrdinalIgnoreCase.Compare(a.Text, b.Text));
        }

        public void Open(IEditorView view)
        {
            var editorView = view as EditorView;
            if (editorView == null)
                throw new ArgumentException("The view is not an editor's view.", "view");

            Close();
            _editor = editorView.SyntaxEditor;

            string word = GetTypedWord().Item2;
            var matching = _items.Where(i => i.Text.StartsWith(word, StringComparison.OrdinalIgnoreCase)).ToList();
            if (CanCommitWithoutPopup && matching.Count == 1)
            {
                Commit(matching[0]);
                return;
            }

            var shown = CanFilterUnmatchedItems && matching.Count > 0 ? matching : _items;
            _list = new ListBox { MaxHeight = 240, MinWidth = 160 };
            foreach (var item in shown)
                _list.Items.Add(CreateEntry(item));
            _list.SelectedIndex = 0;
            _list.MouseDoubleClick += (sender, e) => CommitSelected();
            _list.PreviewKeyDown += OnListKeyDown;
            _list.KeyUp += OnListKeyUp;

            _popup = new Popup
            {
                Child = _list,
                PlacementTarget = _editor,
                Placement = PlacementMode.Bottom,
                PlacementRectangle = _editor.GetRectFromCharacterIndex(_editor.CaretIndex),
                StaysOpen = false,
                IsOpen = true
            };
            _popup.Closed += (sender, e) => _editor.Focus();
            _list.Focus();
        }

        private static ListBoxItem CreateEntry(ICompletionItem item)
        {
            var icon = new Image { Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) };
            if (item.ImageSourceProvider != null)
                icon.Source = item.ImageSourceProvider.GetImageSource();

            var content = new StackPanel { Orientation = Orientation.Horizontal };
            content.Children.Add(icon);
            content.Children.Add(new TextBlock { Text = item.Text });

            return new ListBoxItem
            {
                Content = content,
                Tag = item,
                ToolTip = item.DescriptionProvider != null ? item.DescriptionProvider.GetContent() : null
            };
        }

        private void OnListKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Tab)
            {
                CommitSelected();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
            else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
            {
                _list.Opacity = ControlKeyDownOpacity;
            }
        }

        private void OnListKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                _list.Opacity = 1.0;
        }

        private void CommitSelected()
        {
            var entry = _list.SelectedItem as ListBoxItem;
            if (entry != null)
                Commit((ICompletionItem)entry.Tag);
            Close();
        }

        /// <summary>
        /// Replaces the word typed before the caret with the item's text.
        /// </summary>
        private void Commit(ICompletionItem item)
        {
            var word = GetTypedWord();
            _editor.Document.ReplaceText(TextChangeTypes.AutoComplete, word.Item1, item.Text);
        }

        /// <summary>
        /// The letters, digits and underscores right before the caret, and their range.
        /// </summary>
        private Tuple<TextRange, string> GetTypedWord()
        {
            string text = _editor.Document.CurrentSnapshot.Text;
            int end = Math.Min(_editor.CaretIndex, text.Length);
            int start = end;
            while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
                start--;
            return Tuple.Create(new TextRange(start, end), text.Substring(start, end - start));
        }

        private void Close()
        {
            if (_popup != null)
            {
                _popup.IsOpen = false;
                _popup = null;
            }
        }
    }
}
