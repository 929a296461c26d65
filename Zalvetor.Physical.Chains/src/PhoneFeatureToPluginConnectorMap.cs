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
            // PluginId must match PluginMap's PhoneFeatures key. Cascade.SaveUpdate saves a
            // connector's plugin and feature with it, but deleting a connector leaves them.
            mapping.References(c => c.Plugin).Column("PluginId").Fetch.Join().Cascade.SaveUpdate();
            mapping.References(c => c.Feature).Column("SupportedFeatureId").Fetch.Join().Cascade.SaveUpdate();
        }
    }
}
