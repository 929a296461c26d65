/*
 * Message direction values; Unknown is zero, so it is the default.
 */
namespace WPFComponents.ModelPresenter
{
    public enum ConversationMessageDirection
    {
        Unknown,
        Incoming,
        Outgoing
    }
}
