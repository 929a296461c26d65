/*
 * Gives a parameter a settable name and a read-only runtime type.
 */
using System;

namespace Logic.Chains
{
    public interface IParam 
    {
        string Name { get; set; }

        Type Type { get; }
    }
}
