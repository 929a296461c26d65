/*
 * Describes an element that may or may not be a chain, with identity, contract, runtime type and
 * property change notifications.
 */
using System;
using System.ComponentModel;

using Services.Db;

namespace Logic.Chains
{
    public interface IChainElement : INotifyPropertyChanged, IDbItem
    {
        Guid Id { get; set; }

        string Name { get; set; }

        Contract Contract { get; }

        Type Type { get; }

        string Description { get; set; }

        bool IsChain { get; }

        bool IsBuiltIn { get; }
    }
}
