// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// The thread on which a subscriber of a <see cref="CompositePresentationEvent{TPayload}"/> is called.
    /// </summary>
    public enum ThreadOption
    {
        /// <summary>At once, on the thread that publishes.</summary>
        PublisherThread,
        /// <summary>Queued on the WPF dispatcher of the thread that created the event or its aggregator.</summary>
        UIThread,
        /// <summary>Queued on a thread-pool thread.</summary>
        BackgroundThread
    }
}
