/*
 * Builds a matcher from a database criteria range whose first row holds field names, which are
 * matched to the source range's header row. Each later row becomes an AndDatabaseCriteria with one
 * SingleDatabaseCriteria per non-empty cell. Those row objects are gathered in one
 * OrDatabaseCriteria, and Matches is then called with each source row index.
 */
namespace Office.Spreadsheet.StandardAddIn.Database {
  using System;
  using System.Collections.Generic;

  using Office.Spreadsheet.Extensibility;

  abstract class DatabaseCriteria {
    public static DatabaseCriteria Create(IRange source, IRange range) {
      var orCriteria = new OrDatabaseCriteria();

      var indexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
      for (int i = 0; i < source.ColumnSpan; i++) {
        var value = source[0, i].Value;
        if (value == null)
          continue;
        string s = value.ToString();
        // Blank source headers are not indexed. Of headers alike but for case, the first is kept,
        // as DataSource finds its field.
        if (!indexes.ContainsKey(s))
          indexes.Add(s, i);
      }

      // Row 0 of the criteria range is its header, so conditions start at row 1; a row with no
      // filled cells adds nothing.
      for (int i = 1; i < range.RowSpan; i++) {
        var andCriteria = new AndDatabaseCriteria();
        for (int j = 0; j < range.ColumnSpan; j++) {
          var value = range[i, j].Value;
          if (value == null)
            continue;
          // A criteria header absent from the source headers makes the dictionary lookup throw
          // KeyNotFoundException; the match ignores case, so "price" finds "Price".
          andCriteria.Criteria.Add(new SingleDatabaseCriteria(value.ToString(), indexes[range[0, j].Value.ToString()]));
        }
        if (andCriteria.Criteria.Count > 0)
          orCriteria.Criteria.Add(andCriteria);
      }

      return orCriteria;
    }

    public abstract bool Matches(IRange source, int rowIndex);
  }

  class SingleDatabaseCriteria : DatabaseCriteria {
    private readonly Criteria _criteria;
    /// <summary>
    /// Column offset within the source range, taken from the header loop's i.
    /// </summary>
    readonly int ColumnIndex;

    public SingleDatabaseCriteria(string value, int columnIndex) {
      _criteria = new Criteria(value);
      ColumnIndex = columnIndex;
    }

    public Criteria Criteria { get { return _criteria; } }

    public override bool Matches(IRange source, int rowIndex) {
      var value = source[rowIndex, ColumnIndex].Value;
      return Criteria.Matches(value);
    }
  }
}
