/*
 * Prism event whose payload is a SearchResultEventArgs for opening a global search result.
 */
using Microsoft.Practices.Prism.Events;
using WPFComponents.GlobalSearchBox;

namespace WPFComponents.Services.Events.GlobalSearsh
{
    public class OpenGlobalSearchResultEvent : CompositePresentationEvent<SearchResultEventArgs>
    {
    }
}
