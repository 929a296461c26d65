/*
 * Turns rows of the settings table into Config objects keyed by their Id. AbstractReader builds
 * and runs the queries; this class supplies the table name and maps the five named columns of each
 * row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Services.Db;
using Services.Db.Interfaces;

namespace Services.Configuration.Readers
{
    class ConfigReader : AbstractReader<Config>
    {
        #region Constructors

        public ConfigReader(IDbCommand command, IDbContext context) : base(command, context)
        {
        }

        #endregion

        protected override KeyValuePair<Guid, Config> ReadElement(IDataReader dataReader)
        {
            var config = new Config
                             {
                                 Id = DbHelpers.GetGuid(dataReader, "Id"),
                                 Section = DbHelpers.GetString(dataReader, "Section"),
                                 ElementKey = DbHelpers.GetString(dataReader, "ElementKey"),
                                 ElementValue = DbHelpers.GetString(dataReader, "ElementValue"),
                                 ConfigletId = DbHelpers.GetGuid(dataReader, "ConfigletId")
                             };
            // The row's own Id becomes the pair key, so base lookups by Guid match against this
            // column.
            return new KeyValuePair<Guid, Config>(config.Id, config);
        }

        protected override string TableName
        {
            get { return "settings"; }
        }
    }
}
