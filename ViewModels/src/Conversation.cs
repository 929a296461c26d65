/*
 * Holds a chat's messages for display, sorted by time and filtered by a text typed by the user.
 * Sorting and filtering are attached to the collection's default view, so controls bound to
 * Messages see the result. Each author is given a background brush from a small pastel palette. An
 * author's brush is picked on the first read of a message's Color. Reused brushes are picked at
 * random only after every palette brush is taken.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Data.Models;
using Utils.Types;

namespace ViewModels
{
    public class Conversation : INotifyPropertyChanged
    {
        public Conversation()
        {
            Messages = new ObservableCollection<Message>();
            // GetDefaultView returns the view that bindings to the collection share, so the sort
            // and filter set here apply to them.
            _collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(Messages);
            _collectionView.SortDescriptions.Add(new SortDescription("TimeStamp", ListSortDirection.Ascending));
            _collectionView.Filter = FilterFunc;
        }

        private bool FilterFunc(object o)
        {
            // A null or empty filter shows every message.
            if (string.IsNullOrEmpty(Filter)) { return true; }

            string filter = Filter.ToLower();

            Message message = o as Message;
            if (message == null) { return false; }

            // Matches ignore case and test author, body and the timestamp's string form. For
            // example, the filter "ann" shows a message by "Anna" even if its body does not
            // contain the text.
            return (message.Author ?? "").ToLower().Contains(filter)
                || (message.Content ?? "").ToLower().Contains(filter)
                || message.TimeStamp.ToString().ToLower().Contains(filter);
        }

        public Conversation(Chat chat) : this()
        {
            foreach (InstantMessage message in chat.Messages)
            {
                Messages.Add(new Message(this, 
                                         message.TimeStamp.Value, 
                                         message.HasContent ? message.Body.Value : "", 
                                         message.From.Value.Identifier.Value,
                                         message.Attachment.Value));
            }

            // Participants with a missing or empty identifier are dropped.
            Participants =
                (from p in chat.Participants
                 where p != null && !string.IsNullOrEmpty(p.Identifier.Value)
                 select p.Identifier.Value
                ).ToArray();
        }

        public IEnumerable<string> Participants { get; set; }

        public ObservableCollection<Message> Messages { get; private set; }

        public class Message
        {
            private Conversation _conversation;

            public Message(Conversation conversation, TimeStamp timeStamp, string content, string author, Attachment attachment)
            {
                _conversation = conversation;
                TimeStamp = timeStamp;
                // A null body is stored as an empty string, and surrounding whitespace is removed.
                Content = (content ?? "").Trim();
                Author = author;
                Attachment = attachment;
            }

            public TimeStamp TimeStamp { get; set; }

            public string Content { get; set; }

            public string Author { get; set; }

            public Attachment Attachment { get; set; }

            public SolidColorBrush Color
            {
                get { return _conversation.GetColorForAuthor(Author); }
            }
        }

        private static string[] _baseColors = new[] {"E5E5E5", "D2E0ED", "EDD2D2", "EDE4D2", "E1EDD2", "D2EDDD", 
                                                     "ECD2ED"};

        private Dictionary<string, SolidColorBrush> _colors = new Dictionary<string, SolidColorBrush>();
        /// <summary>
        /// Each conversation builds its own brushes. SolidColorBrush compares by reference, so the
        /// set holds seven distinct entries.
        /// </summary>
        private HashSet<SolidColorBrush> _brushes = GetBrushes();
        private readonly ListCollectionView _collectionView;
        private string _filter;

        private SolidColorBrush GetColorForAuthor(string author)
        {
            SolidColorBrush color;
            if (_colors.TryGetValue(author, out color))
            {
                return color;
            }
            // The chosen brush is cached, so an author keeps the same colour for the life of this
            // conversation.
            return _colors[author] = SelectBrush();
        }

        private static HashSet<SolidColorBrush> GetBrushes()
        {
            return new HashSet<SolidColorBrush>(from c in _baseColors
                                                select new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + c)));
        }

        private SolidColorBrush SelectBrush()
        {
            // Takes the first palette brush not yet given to any author. With seven colours, the
            // eighth author finds none free.
            var availableBrush = _brushes.Except(_colors.Values).FirstOrDefault();

            // Assign random when no brush found
            if(availableBrush == null)
            {
                // Ordering by random keys shuffles the palette, so authors beyond the seventh
                // share a colour with an earlier author at random.
                var rnd = new Random();
                var seqBrushes = from i in _brushes
                                 orderby rnd.Next()
                                 select i;
                return seqBrushes.First();
            }

            return availableBrush;
        }

        public string Filter
        {
            get { return _filter; }
            set
            {
                _filter = value;
                OnPropertyChanged("Filter");
                // Refresh makes the view run FilterFunc again over all messages; changing the
                // field alone would not update the visible list.
                _collectionView.Refresh();
            }
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propName));
        }
        #endregion
    }
}
