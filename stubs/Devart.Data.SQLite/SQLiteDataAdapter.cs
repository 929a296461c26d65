// Stand-in, written for this project, for Devart's SQLiteDataAdapter: fills a DataSet from its
// SelectCommand, a SQLiteCommand, through DbDataAdapter.
using System.Data.Common;

namespace Devart.Data.SQLite
{
    public class SQLiteDataAdapter : DbDataAdapter
    {
    }
}
