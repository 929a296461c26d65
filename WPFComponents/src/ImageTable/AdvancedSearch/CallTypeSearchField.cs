/*
 * Enum search field for call types whose GetText shows each value through the call type converter,
 * replacing the base class's text.
 */
using Data.Models.TelephonyModels;

namespace WPFComponents.ImageTable.AdvancedSearch
{
    public class CallTypeSearchField : EnumSearchField<CallType>
    {
        public CallTypeSearchField(int index, string name, string title) : base(index, name, title)
        {
        }

        public override string GetText(CallType callType)
        {
            return CallTypeToStringConverter.Convert(callType);
        }
    }
}
