/*
 * Maps the connector row joining a plugin to a supported phone feature, both references joined on
 * load and fully cascading.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class PhoneFeatureToPluginConnectorMap : IAutoMappingOverride<SupportedPhoneFeaturePluginConnector>
    {

        public void Override(AutoMapping<SupportedPhoneFeaturePluginConnector> mapping)
        {
            // PluginId is the column PluginMap's PhoneFeatures collection keys on.
            mapping.References(c => c.Plugin).Column("PluginId").Fetch.Join().Cascade.All();
            mapping.References(c => c.Feature).Column("SupportedFeatureId").Fetch.Join().Cascade.All();
        }
    }
}
