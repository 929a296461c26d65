/*
 * Defines the table layout for Chat records. Participants and Messages are collections, so their
 * display text comes from custom value formatters that pass the fields to ChatVM's formatting
 * methods. Rows are made taller so the message text has room. Both formatters accept null and
 * reject any other field type.
 */
using Common.Resources;
using Data.Fields;
using Data.Models;
using Layouts;
using WPFComponents.ConversationView;
using ViewModels;

namespace WPFComponents.DataBinding.Models.Layouts
{
    [TableLayout(typeof(Chat))]
    class ChatTableLayout : AbstractTableLayout
    {
        public ChatTableLayout()
        {
            // Rows are 100 high, taller than the calendar's 70, to fit the formatted message text.
            RowHeight = 100;
            // Id has no Width and keeps the default. Source is the only column flagged
            // HideIfEmpty.
            Columns.AddRange(new[]
            {
                new ColumnLayout
                    {
                        Name = "Id",
                        Caption = ResourceService.GetString("GlobalIdentifier"),
                        Type = ColumnType.String,
                    },
                new ColumnLayout
                    {
                        Name = "Participants",
                        Caption = ResourceService.GetString("ChatParticipants"),
                        Type = ColumnType.String,
                        ValueFormatter = FormatParticipants,
                        Width = 200
                    },
                new ColumnLayout
                    {
                        Name = "StartTime",
                        Caption = ResourceService.GetString("ChatStartTime"),
                        Type = ColumnType.String,
                        Width = 160

                    },
                new ColumnLayout
                    {
                        Name = "LastActivity",
                        Caption = ResourceService.GetString("ChatLastActivity"),
                        Type = ColumnType.String,
                        Width = 160
                    },
                new ColumnLayout
                    {
                        Name = "Messages",
                        Caption = ResourceService.GetString("ChatMessages"),
                        Type = ColumnType.String,
                        ValueFormatter = FormatMessages,
                        Width = 300
                    },
                    new ColumnLayout
                    {
                        Name = "Source",
                        Caption = ResourceService.GetString("GlobalSource"),
                        Type = ColumnType.String,
                        HideIfEmpty = true
                    }
            });
        }

        /// <summary>
        /// Matches the ValueFormatter signature. It writes only text. The multivalue index and the
        /// image key are left unchanged.
        /// </summary>
        private static void FormatParticipants(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            // A null value returns early, so text keeps whatever value the caller passed in.
            if (value == null) { return; }
            // Any non-null value other than MultiModelField<Party> throws an ArgumentException,
            // naming the actual runtime type.
            if (!(value is MultiModelField<Party>))
                throw new System.ArgumentException(
                    string.Format("Can't format object '{0}' because it is not a MultiModelField<Party>",
                                  value.GetType().Name), "value");
            var field = (MultiModelField<Party>) value;
            text = ChatVM.FormatParticipants(field);
        }

        /// <summary>
        /// Same contract as FormatParticipants, but for MultiModelField&lt;InstantMessage&gt;. The
        /// conversion to text is done by ChatVM.FormatMessages.
        /// </summary>
        private static void FormatMessages(object value, int multivalueindex, ref string text, ref string imagekey)
        {
            if (value == null) { return; }
            if (!(value is MultiModelField<InstantMessage>))
                throw new System.ArgumentException(
                    string.Format("Can't format object '{0}' because it is not a MultiModelField<InstantMessage>",
                                  value.GetType().Name), "value");
            var field = (MultiModelField<InstantMessage>)value;
            text = ChatVM.FormatMessages(field);
        }
        private static void ElementClicked(object obj)
        {
            var row = obj as ModelRow;
            if (row != null)
            {
                var chat = row.Model as Chat;
                if (chat != null)
                {
                    var wnd = new ConversationWindow(new Conversation(chat));
                    wnd.ShowDialog();
                }
            }
        }
    }
}
