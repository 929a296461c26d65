using System;
using System.Collections.Generic;
using System.Data;

namespace Services.Db.Interfaces
{
    /// <summary>
    /// Queries db for a list of id's according to given IDbCommand.
    /// </summary>
    public interface IQuery
    {
        /// <summary>
        /// Executes the query
        /// </summary>
        /// <param name="command"> Command from to to execute. Could be null or empty.</param>
        /// <returns>Collection of found id's</returns>
        IEnumerable<Guid> Query(IDbCommand command);
    }
}
