using System;
using System.Collections.Generic;
using System.Data;
using Services.Db.Interfaces;

namespace Services.Db
{
    /// <summary>
    /// A query whose SQL selects item ids in its first column. It runs on the command it is given
    /// and leaves that command's connection and transaction as they are.
    /// </summary>
    public abstract class AbstractQuery : IQuery
    {
        protected abstract string SqlQuery { get; }

        /// <summary>
        /// Adds the values that the SQL names as parameters; none by default.
        /// </summary>
        protected virtual void AddParameters(IDbCommand command)
        {
        }

        /// <summary>
        /// The ids are read in full before returning, so the command may be reused or closed.
        /// </summary>
        public IEnumerable<Guid> Query(IDbCommand command)
        {
            command.CommandText = SqlQuery;
            command.Parameters.Clear();
            AddParameters(command);

            var ids = new List<Guid>();
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    ids.Add(new Guid((byte[])reader.GetValue(0)));
                }
            }

            return ids;
        }
    }
}
