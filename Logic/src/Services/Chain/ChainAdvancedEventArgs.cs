/*
 * Carries a chain's Guid, its definition and a progress count for ChainAdvancedEvent, set only by
 * the constructor; ChainService's last publish per run sets Progress to the definition's element
 * count.
 */
using System;

namespace Logic.Services.Chain
{
    using Zalvetor.Physical.Chains.Domain;

    public class ChainAdvancedEventArgs : EventArgs
    {
        public ChainAdvancedEventArgs(Guid guid, ChainDefinition chain, int progress)
        {
            Guid = guid;
            Chain = chain;
            Progress = progress;
        }

        public Guid Guid { get; private set; }
        public ChainDefinition Chain { get; private set; }
        public int Progress { get; private set; }
    }
}
