using System;

namespace Services.Db
{
    /// <summary>
    /// An item kept in a settings table; its Id is the row key.
    /// </summary>
    public interface IDbItem
    {
        Guid Id { get; }
    }
}
