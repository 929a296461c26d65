using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class ApplicationToPluginConnectorMap : IAutoMappingOverride<SupportedApplicationPluginConnector>
    {

        public void Override(AutoMapping<SupportedApplicationPluginConnector> mapping)
        {
            // PluginId feeds PluginMap's PluginId-keyed collections. Cascade.SaveUpdate saves a
            // connector's plugin and application with it, but deleting a connector leaves them.
            mapping.References(c => c.Plugin).Column("PluginId").Fetch.Join().Cascade.SaveUpdate();
            mapping.References(c => c.Application).Column("SupportedApplicationId").Fetch.Join().Cascade.SaveUpdate();
        }
    }
}
