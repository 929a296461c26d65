/*
 * Defines the Prism event published when translations change. Its arguments carry two lists of
 * ids, Owners and Others, and each constructor copies the given sequences into new lists.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace Services.Translation
{
    public class TranslationChangedEvent : CompositePresentationEvent<TranslationChangedEventArgs>
    {
    }

    public class TranslationChangedEventArgs
    {
        /// <summary>
        /// Used when ids can't be told apart: Owners stays empty and every id goes into Others.
        /// </summary>
        public TranslationChangedEventArgs(IEnumerable<Guid> ids)
        {
            Owners = new List<Guid>();
            Others = new List<Guid>(ids);
        }

        public TranslationChangedEventArgs(IEnumerable<Guid> owners, IEnumerable<Guid> others)
        {
            Owners = new List<Guid>(owners);
            Others = new List<Guid>(others);
        }

        public List<Guid> Owners { get; private set; }
        public List<Guid> Others { get; private set; }
    }
}
