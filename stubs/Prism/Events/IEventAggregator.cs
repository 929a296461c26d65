// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type, so that publishers and subscribers that do
    /// not know each other meet on it.
    /// </summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
