/*
 * Implemented by types whose entries the loader collects during its scan.
 */
using System.Collections.Generic;

namespace Zalvetor.Infrastructure.DataTemplatesInjection
{
    public interface IDataTemplatesHandler
    {
        IEnumerable<DataTemplateMetaData> GetDataTemplateDetails();
    }
}
