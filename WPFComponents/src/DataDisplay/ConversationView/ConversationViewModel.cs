using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Data.Models;
using WPFComponents.Commands;
using WPFComponents.ModelPresenter;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.DataDisplay.ConversationView
{
    /// <summary>
    /// A conversation as the conversation control shows it: its messages in order, its
    /// participants, the selected message, and the print commands, which the hosting view
    /// carries out through PrintConversationHandler and PrintPreviewConversationHandler. IsPreview
    /// tells a conversation shown beside a table from one open in a view of its own.
    /// </summary>
    public class ConversationViewModel : BaseViewModel, IDisposable
    {
        private ConversationItem _selectedItem;

        public ConversationViewModel(bool isPreview)
        {
            IsPreview = isPreview;
            Items = new ObservableCollection<ConversationItem>();
            Participants = Enumerable.Empty<ConversationParticipant>();
            PrintCommand = new DelegateCommand(o => Raise(PrintConversationHandler));
            PrintPreviewCommand = new DelegateCommand(o => Raise(PrintPreviewConversationHandler));
        }

        public event EventHandler PrintConversationHandler;

        public event EventHandler PrintPreviewConversationHandler;

        public bool IsPreview { get; private set; }

        public ConversationDataModel Conversation { get; private set; }

        public ObservableCollection<ConversationItem> Items { get; private set; }

        public IEnumerable<ConversationParticipant> Participants { get; private set; }

        public ConversationItem SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (_selectedItem == value) return;
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }

        public ICommand PrintCommand { get; private set; }

        public ICommand PrintPreviewCommand { get; private set; }

        public void Initialize(ConversationDataModel conversation)
        {
            Conversation = conversation;
            Items.Clear();
            foreach (var item in conversation.Models)
            {
                Items.Add(item);
            }
            Participants = conversation.Participants;
            SelectedItem = null;

            OnPropertyChanged("Conversation");
            OnPropertyChanged("Participants");
        }

        /// <summary>
        /// Selects the message the search match points at; nothing when it is not in the
        /// conversation.
        /// </summary>
        public void SetSelection(WPFSearchMatch match)
        {
            SelectedItem = Items.FirstOrDefault(i => Equals(i.Data, match.Item));
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            PrintConversationHandler = null;
            PrintPreviewConversationHandler = null;
            Items.Clear();
            Conversation = null;
            SelectedItem = null;
        }
    }
}
