// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// A notification that the user accepts or declines; whoever shows it sets
    /// <see cref="Confirmed"/> before the request's callback runs.
    /// </summary>
    public class Confirmation : Notification
    {
        public bool Confirmed { get; set; }
    }
}
