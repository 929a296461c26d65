/*
 * Filters the data rows of a table range against criteria and returns one column's values as an
 * array. Header row 0 is used only to locate the column, by a case-insensitive match on each
 * header cell's text. Rows from 1 onward are each tested by a criteria object built from the
 * source and the criteria range, and matching values are yielded lazily, then copied into arrays.
 * The AND criteria combines several child criteria and matches a row only when every child does.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.StandardAddIn.Database {
    // Accepts a data table, i.e. a range with column headers in row 0
    internal class DataSource {

        public DataSource(IRange source) {
            Source = source;
        }
        private readonly IRange Source;

        /// <summary>
        /// A range holding only the header row has no data rows.
        /// </summary>
        public bool IsEmpty {
            get { return Source.RowSpan == 1; }
        }

        int GetColumnIndex(string columnName) {
            for (int i = 0; i < Source.ColumnSpan; i++) {
                object value = Source[0, i].Value;
                if (value != null && string.Compare(columnName, value.ToString(), true) == 0)
                    return i;
            }
            // Reached when no header equals the name ignoring case; with duplicate headers the
            // leftmost match is returned by the loop above.
            throw new NotSupportedException();
        }

        IEnumerable<double> QueryDoubleImp(string columnName, DatabaseCriteria criteria) {
            
            int columnIndex = GetColumnIndex(columnName);

            for (int i = 1; i < Source.RowSpan; ++i) {
                if (!criteria.Matches(Source, i)) continue;
                object value = Source[i, columnIndex].Value;
                // Only cells holding a double are yielded, so text, blanks and other values in the
                // column are skipped rather than counted.
                if (value is double) 
                    yield return (double)value;
            }
        }

        IEnumerable<object> QueryObjectImp(string columnName, DatabaseCriteria criteria) {
            
            int columnIndex = GetColumnIndex(columnName);

            for (int i = 1; i < Source.RowSpan; ++i) {

                if (!criteria.Matches(Source, i)) continue;

                object value = Source[i, columnIndex].Value;
                yield return value;
            }
        }

        public double[] QueryDoubles(string columnName, IRange criteria) {

            List<double> doubles = new List<double>(QueryDoubleImp(columnName, DatabaseCriteria.Create(Source,criteria)));
            double[] result = new double[doubles.Count];
            doubles.CopyTo(result);
            return result;
        }

        public object[] QueryObjects(string columnName, IRange criteria) {

            List<object> objects = new List<object>(QueryObjectImp(columnName, DatabaseCriteria.Create(Source, criteria)));
            object[] result = new object[objects.Count];
            objects.CopyTo(result);
            return result;
        }

    }

    internal class AndDatabaseCriteria : DatabaseCriteria {
        public List<DatabaseCriteria> Criteria {
            get { return _criteria; }
        }
        readonly List<DatabaseCriteria> _criteria = new List<DatabaseCriteria>();

        /// <summary>
        /// An empty list matches every row, since the loop never returns false.
        /// </summary>
        public override bool Matches(IRange source, int rowIndex) {
            foreach (var criteria in Criteria)
                if (!criteria.Matches(source, rowIndex))
                    return false;

            return true;
        }
    }
}
