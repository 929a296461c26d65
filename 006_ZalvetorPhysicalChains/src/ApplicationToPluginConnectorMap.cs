/*
 * Maps a connector row joining a plugin to a supported application through two joined, fully
 * cascading references.
 */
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
            // PluginMap's inverse collections key on PluginId, so this reference writes the link.
            mapping.References(c => c.Plugin).Column("PluginId").Fetch.Join().Cascade.All();
            mapping.References(c => c.Application).Column("SupportedApplicationId").Fetch.Join().Cascade.All();
        }
    }
}
