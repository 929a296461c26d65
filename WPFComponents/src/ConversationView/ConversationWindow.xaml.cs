/*
 * Window that binds to a conversation view model and takes its title from a localized string.
 */
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism;
using System.Windows.Controls;
using System.Windows.Markup;
using Common.Resources;

namespace WPFComponents.ConversationView
{
    public partial class ConversationWindow : Window, IComponentConnector
    {
        public ConversationWindow(global::ViewModels.Conversation conversation)
        {
            DataContext = conversation;
            // Participants are joined with commas, so "A" and "B" become "A, B" as the format
            // argument.
            Title = ResourceService.GetString("WPFComponentsConversationViewConversationWindowTitle", string.Join(", ", conversation.Participants.ToArray()));
            InitializeComponent();
        }
    }
}
