/*
 * Combines child criteria with a logical OR: a row matches as soon as any child matches it,
 * checked in list order.
 */
namespace Office.Spreadsheet.StandardAddIn.Database {
    using Office.Spreadsheet.Extensibility;
    using System.Collections.Generic;

    class OrDatabaseCriteria : DatabaseCriteria {

        private readonly List<DatabaseCriteria> _criteria = new List<DatabaseCriteria>();

        public List<DatabaseCriteria> Criteria {
            get { return _criteria; }
        }
        public override bool Matches(IRange source, int rowIndex) {
            foreach (DatabaseCriteria c in Criteria)
                if (c.Matches(source, rowIndex))
                    return true;
            // An empty list matches every row; a non-empty list with no matching child yields
            // false.
            return Criteria.Count == 0;
        }
    }
}
