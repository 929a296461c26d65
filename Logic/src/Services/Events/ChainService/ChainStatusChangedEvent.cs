/*
 * A Prism composite event whose payload is plain EventArgs; it adds no members.
 */
using System;
using Logic.Services.Chain;
using Microsoft.Practices.Prism.Events;

namespace Logic.Services.Events.ChainService
{
    public class ChainStatusChangedEvent : CompositePresentationEvent<EventArgs>
    {
    }
}
