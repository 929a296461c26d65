/*
 * Each public method is a spreadsheet database function. It wraps the database range in a new
 * DataSource, stops early when that source is empty, then queries the named field under the
 * criteria range and passes the matches to one aggregate. The numeric functions use QueryDoubles
 * and hand the doubles to StatisticalFunctions or MathFunctions. DCountA and DGet use QueryObjects
 * because they must see non-numeric entries as well. Nothing is shared between calls, since every
 * call builds its own DataSource.
 */
namespace Office.Spreadsheet.StandardAddIn
{
    using Office.Spreadsheet.Extensibility;
    using Office.Spreadsheet.StandardAddIn.Database;
    using System.Linq;

    /// <summary>
    /// Database functions: the field column is picked from the database range, rows are filtered by
    /// the criteria range, and the matches are aggregated.
    /// </summary>
    [AddInFunctions, AllowCellToRangeConversion]
    public class DatabaseFunctions
    {
        /// <summary>
        /// An empty database gives the VALUE error before any query runs; the same check opens
        /// every function in this class.
        /// </summary>
        public static object DAverage(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            // The matched doubles go straight to Average with no check of their count, so any
            // result for zero matches comes from Average itself.
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            return StatisticalFunctions.Average(queryDoubles);
        }

        public static object DCount(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // Only the entries that QueryDoubles yields are counted, whereas DCountA counts every
            // non-null object from QueryObjects.
            return StatisticalFunctions.Count(queryDoubles);
        }
        /// <summary>
        /// Counts every non-empty matching entry, not only numbers, through QueryObjects.
        /// </summary>
        public static object DCountA(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryObjects = dataSource.QueryObjects(field, criteria);
            // A null entry counts as empty, so matches of 5, "x" and null give a count of 2.
            return queryObjects.Count(o => o != null);
        }

        /// <summary>
        /// Exactly one match is required; zero or several give the NUM error.
        /// </summary>
        public static object DGet(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryObjects = dataSource.QueryObjects(field, criteria);
            // Duplicate matches are not merged: two matching rows holding the same value still
            // give Length 2 and the NUM error.
            if (queryObjects.Length != 1)
            {
                return Errors.NumError;
            }
            // The single match is returned as it stands, whether it is a number, text, a boolean
            // or an error value.
            return queryObjects[0];
        }
        public static object DMax(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // Max receives the same numeric match set that DMin passes to Min, so both see the
            // same rows.
            return StatisticalFunctions.Max(queryDoubles);
        }

        public static object DMin(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            return StatisticalFunctions.Min(queryDoubles);
        }

        public static object DProduct(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // The product and the sum come from MathFunctions, while the other numeric aggregates
            // here come from StatisticalFunctions.
            return MathFunctions.Product(queryDoubles);
        }
        /// <summary>
        /// Sample standard deviation; DStDevP below is the population form.
        /// </summary>
        public static object DStDev(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // StDev receives the raw match set, so how it treats too few matches is decided there.
            return StatisticalFunctions.StDev(queryDoubles);
        }
        public static object DStDevP(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // Population form of DStDev: the same matched doubles go to StDevP instead of StDev.
            return StatisticalFunctions.StDevP(queryDoubles);
        }
        public static object DSum(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // The matched doubles are added by MathFunctions.Sum, so any result for an empty match
            // set comes from there.
            return MathFunctions.Sum(queryDoubles);
        }

        /// <summary>
        /// Sample variance; DVarP below is the population form.
        /// </summary>
        public static object DVar(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // Var receives the raw match set, and its handling of a single match lies in Var.
            return StatisticalFunctions.Var(queryDoubles);
        }

        public static object DVarP(IRange database, string field, IRange criteria)
        {
            var dataSource = new DataSource(database);
            if (dataSource.IsEmpty)
            {
                return Errors.ValueError;
            }
            var queryDoubles = dataSource.QueryDoubles(field, criteria);
            // Population form of DVar: the same matched doubles go to VarP instead of Var.
            return StatisticalFunctions.VarP(queryDoubles);
        }
    }
}
