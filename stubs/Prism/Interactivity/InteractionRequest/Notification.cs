// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// What an interaction request shows the user: a title and some content.
    /// </summary>
    public class Notification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }
}
