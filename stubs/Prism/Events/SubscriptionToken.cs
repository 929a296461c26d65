// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Names one subscription to an event, so that it can be asked about or ended later. Tokens are
    /// compared by reference.
    /// </summary>
    public sealed class SubscriptionToken
    {
    }
}
