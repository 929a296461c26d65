using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class DeviceDecodingMethodConnectorMap : IAutoMappingOverride<DeviceDecodingMethodConnector>
    {
        public void Override(AutoMapping<DeviceDecodingMethodConnector> mapping)
        {
            // These write the DeviceId and DecodingMethodId keys that the collections on both
            // sides read. Saving or updating a connector cascades to both ends.
            mapping.References(c => c.DeviceDefinition).Column("DeviceId").Fetch.Join().Cascade.SaveUpdate();
            mapping.References(c => c.DecodingMethodDefinition).Column("DecodingMethodId").Fetch.Join().Cascade.SaveUpdate();
        }
    }
}
