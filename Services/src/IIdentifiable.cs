/*
 * Contract for objects that expose a read-only Guid identifier.
 */
using System;

namespace Services
{
    public interface IIdentifiable
    {
        Guid Id { get; }
    }
}
