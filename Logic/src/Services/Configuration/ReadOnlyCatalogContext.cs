/*
 * Creates a chain repository service for a database file path and throws FileNotFoundException
 * when that file does not exist.
 */
using System.IO;
using Zalvetor.Physical.Chains;

namespace Logic.Services.Configuration
{
	public class ReadOnlyCatalogContext
	{
        public ChainRepositoryService ChainRepositoyService { get; private set; }

		public ReadOnlyCatalogContext(string dbPath)
		{
            ChainRepositoyService = new ChainRepositoryService(
                    string.Format("Data Source={0};Version=3;Password=DB_PASSWORD_PLACEHOLDER", dbPath),
                    false, false);

            if (!File.Exists(dbPath))
		    {
		        throw new FileNotFoundException("Can't connect to the db file", dbPath);
		    }
		}
	}
}
