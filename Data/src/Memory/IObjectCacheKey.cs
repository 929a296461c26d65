/*
 * Cache keys compare and hash themselves through these two methods.
 */
using System;

namespace Data.Memory
{
    public interface IObjectCacheKey
    {
        Boolean IsEqualKey(IObjectCacheKey other);
        Int32 CalcKeyHash();
    }
}
