/*
 * A Prism composite event carrying ChainStartedEventArgs, adding no members of its own.
 */
using Logic.Services.Chain;
using Microsoft.Practices.Prism.Events;

namespace Logic.Services.Events.ChainService
{
    public class ChainStartedEvent : CompositePresentationEvent<ChainStartedEventArgs>
    {
    }
}
