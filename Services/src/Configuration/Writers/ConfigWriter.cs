using System.Collections.Generic;
using System.Data;
using Services.Db;
using Services.Db.Interfaces;

namespace Services.Configuration.Writers
{
    /// <summary>
    /// Writes Config rows to the settings table; ConfigOrder keeps the order they were written in,
    /// which GetConfigSection reads them back by.
    /// </summary>
    class ConfigWriter : AbstractWriter<Config>
    {
        #region Constructors

        public ConfigWriter(IDbCommand command, IDbContext context) : base(command, context)
        {
        }

        #endregion

        protected override IEnumerable<IDbDataParameter> GetParameters(Config item, int idx)
        {
            return new[]
                       {
                           GetParameter("@Id", item.Id.ToByteArray()),
                           GetParameter("@Section", item.Section),
                           GetParameter("@ElementKey", item.ElementKey),
                           GetParameter("@ElementValue", item.ElementValue),
                           GetParameter("@ConfigletId", item.ConfigletId.ToByteArray()),
                           GetParameter("@ConfigOrder", idx)
                       };
        }

        protected override string TableName
        {
            get { return "settings"; }
        }
    }
}
