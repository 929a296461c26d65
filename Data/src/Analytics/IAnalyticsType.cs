/*
 * Analytics items expose a Guid ID on top of entity-key identity.
 */
using System;
using Data.EntityKey;

namespace Data.Analytics
{
    public interface IAnalyticsType : IUniqueInfo
    {
        Guid ID { get; }
    }
}
