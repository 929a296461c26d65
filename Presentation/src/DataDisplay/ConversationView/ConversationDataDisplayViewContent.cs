/*
 * View content that hosts a MessageConversationWindow and binds it to a ConversationViewModel
 * built from a conversation model. BindContext must run before GetModels or ModeType, because both
 * read the window's DataContext and cast it to that view model. The view model's print and
 * print-preview requests are routed to PrintingHelper with the window as the target. Dispose
 * detaches those handlers and releases the view model.
 */
using System.Collections.Generic;
using Common.Services.Interfaces;
using System;
using System.Windows;
using Data;
using Data.Conversation;
using Common.Resources;
using Infrastructure;
using Presentation.Core;
using System.Windows.Forms;
using WPFComponents.Controls;
using WPFComponents.MessageConversationView;
using WPFComponents.Utils;

namespace Presentation.DataDisplay.ConversationView
{
    internal class ConversationDataDisplayViewContent : AbstractViewContent<ConversationDataDisplayController>
    {
        private readonly string _title = ResourceService.GetString("ConversationDataDisplayViewContentTitle");
        private ConversationViewModel _conversationViewModel;
        protected readonly MessageConversationWindow ConversationWindow;

        public ConversationDataDisplayViewContent()
        {
            Title = _title;
            Icon = Properties.Resources.Document.ToImageSource();
            ConversationWindow = new MessageConversationWindow();
            Content = ConversationWindow;
        }

        /// <summary>
        /// Each call builds a new view model and makes it the window's DataContext, which is what
        /// GetModels and ModeType read.
        /// </summary>
        public void BindContext(ConversationModel conversation)
        {
            _conversationViewModel = new ConversationViewModel(conversation);
            _conversationViewModel.PrintConversationHandler += Print;
            _conversationViewModel.PrintPreviewConversationHandler += PrintPreview;
            ConversationWindow.DataContext = _conversationViewModel;
        }

        public IEnumerable<Data.Models.Model> GetModels()
        {
            return ((ConversationViewModel)ConversationWindow.DataContext).Models;
        }

        /// <summary>
        /// Returns the runtime type of the bound view model's Converser. With no context bound, the
        /// cast gives null and the member access fails.
        /// </summary>
        public Type ModeType
        {
            get { return ((ConversationViewModel)(ConversationWindow.DataContext)).Converser.GetType(); }
        }

        /// <summary>
        /// Has the EventHandler shape so it can subscribe to the view model's print event; sender
        /// and args are not used.
        /// </summary>
        public void Print(object sender, EventArgs args)
        {
            PrintingHelper.Print(ConversationWindow);
        }

        public void PrintPreview(object sender, EventArgs args)
        {
            PrintingHelper.ShowPrintPreview(ConversationWindow);
        }

        /// <summary>
        /// Clears DataContext before disposing the view model so the window stops binding to a
        /// disposed object. Skips the view model when BindContext was never called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ConversationWindow.DataContext = null;
                if (_conversationViewModel != null)
                {
                    // Handlers are removed before Dispose so the released view model holds no
                    // reference back to this view.
                    _conversationViewModel.PrintConversationHandler -= Print;
                    _conversationViewModel.PrintPreviewConversationHandler -= PrintPreview;
                    _conversationViewModel.Dispose();
                    _conversationViewModel = null;
                }
            }

            base.Dispose(disposing);
        }
    }
}
