/*
 * Describes how Chat models appear as table rows: a fixed row height of 100, six localized
 * columns, and two formatter callbacks that turn the multi-valued participant and message fields
 * into display text through ChatVM. A formatter leaves the cell text unchanged for a null value
 * and throws for any other field type. ElementClicked opens a modal conversation window for a
 * clicked row that holds a Chat.
 */
using Layouts;
using Layouts.ServiceProviders;
using System;
using WPFComponents.ConversationView;
using Common.Resources;
using Data.Fields;
using Plugins;
using Data.Models;
using ViewModels;

namespace Presentation.DataBinding.Models.Layouts
{
    [TableLayout(typeof(Chat))]
    internal class ChatTableLayout: AbstractTableLayout
    {
        public ChatTableLayout()
        {
            RowHeight = 100;
            // Participants and Messages use the formatters below instead of plain text, Source is
            // hidden when it is empty, and Id sets no Width, so it keeps ColumnLayout's default.
            Columns.AddRange(new ColumnLayout { Name = "Id", Caption = ResourceService.GetString("GlobalIdentifier"), Type = ColumnType.Text }, 
			new ColumnLayout { Name = "Participants", Caption = ResourceService.GetString("ChatParticipants"), Type = ColumnType.Text, ValueFormatter = FormatParticipants, Width = 200 },
			new ColumnLayout { Name = "StartTime", Caption = ResourceService.GetString("ChatStartTime"), Type = ColumnType.Text, Width=160 },
			new ColumnLayout { Name = "LastActivity", Caption = ResourceService.GetString("ChatLastActivity"), Type = ColumnType.Text, Width = 160 }, 
			new ColumnLayout { Name = "Messages", Caption = ResourceService.GetString("ChatMessages"), Type = ColumnType.Text, ValueFormatter = FormatMessages, Width = 300 }, 
			new ColumnLayout { Name = "Source", Caption = ResourceService.GetString("GlobalSource"), Type = ColumnType.Text, HideIfEmpty = true });
        }

		/// <summary>
		/// Only text is filled in; multivalueindex and imagekey are ignored, and a null value
		/// returns before text is touched.
		/// </summary>
		private static void FormatParticipants(object value, int multivalueindex, ref string text, ref string imagekey)
		{
			if (value == null)
			{
				return;
			}
			// Any value that is not a MultiModelField of Party throws instead of showing
			// raw text.
			if (!(value is MultiModelField<Party>))
			{
				throw new ArgumentException(string.Format(
				@"Can't format object '{0}' because it is not a MultiModelField<Party>", value.GetType().Name), "value");
			}
			MultiModelField<Party> participantsField = (MultiModelField<Party>)value;
			text = ChatVM.FormatParticipants(participantsField);
		}

		/// <summary>
		/// Follows the same contract as FormatParticipants, for the message list; its column is the
		/// widest at 300.
		/// </summary>
		private static void FormatMessages(object value, int multivalueindex, ref string text, ref string imagekey)
		{
			if (value == null)
			{
				return;
			}
			if (!(value is MultiModelField<InstantMessage>))
			{
				throw new ArgumentException(string.Format(
				@"Can't format object '{0}' because it is not a MultiModelField<InstantMessage>", value.GetType().Name), "value");
			}
			MultiModelField<InstantMessage> messagesField = (MultiModelField<InstantMessage>)value;
			text = ChatVM.FormatMessages(messagesField);
		}

        /// <summary>
        /// Anything other than a ModelRow carrying a Chat is ignored; ShowDialog blocks until the
        /// conversation window closes.
        /// </summary>
        private static void ElementClicked(object obj)
        {
			ModelRow modelRow = obj as ModelRow;
			if (modelRow != null)
			{
				Chat chat = modelRow.Model as Chat;
				if (chat != null)
				{
					var conversationWindow = new ConversationWindow(new Conversation(chat));
					conversationWindow.ShowDialog();
				}
			}
        }
    }
}
