namespace Services.Db.Queries
{
    using System.Data;

    /// <summary>
    /// Selects the ids of one section's rows in the order they were written.
    /// </summary>
    public class GetConfigSection : AbstractQuery
    {
        private readonly string _sectionName;

        public GetConfigSection(string sectionName)
        {
            _sectionName = sectionName;
        }

        protected override string SqlQuery
        {
            get { return "SELECT id FROM settings WHERE Section = @Section ORDER BY ConfigOrder"; }
        }

        protected override void AddParameters(IDbCommand command)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = "@Section";
            parameter.Value = _sectionName;
            command.Parameters.Add(parameter);
        }
    }
}
