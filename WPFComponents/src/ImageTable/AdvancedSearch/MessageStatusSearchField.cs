/*
 * Specializes the enum search field for MessageStatus and overrides GetText so each status is
 * shown as the text EnumToStringConverter.ConvertToString produces.
 */
using Data.Models;
using WPFComponents.Utils.Converters;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class MessageStatusSearchField : EnumSearchField<MessageStatus>
    {
        public MessageStatusSearchField(int index, string name, string title) : base(index, name, title)
        {
        }

        public override string GetText(MessageStatus obj)
        {
            return EnumToStringConverter.ConvertToString(obj);
        }
    }
}
