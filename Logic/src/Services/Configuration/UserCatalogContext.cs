/*
 * Exposes CatalogContext's inherited _chainRepositoryDataManager field as a read-only property.
 */
using Zalvetor.Physical.Chains;

namespace Logic.Services.Configuration
{
	public class UserCatalogContext : CatalogContext
	{
		public ChainRepositoryService ChainRepositoryDataManager
        {
		    get { return _chainRepositoryDataManager; }
		}
	}
}
