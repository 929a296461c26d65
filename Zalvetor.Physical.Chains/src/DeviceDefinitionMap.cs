/*
 * Maps a device's decoding-method links as one inverse collection with a non-null key.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class DeviceDefinitionMap : IAutoMappingOverride<DeviceDefinition>
    {
        public void Override(AutoMapping<DeviceDefinition> mapping)
        {

        // DeviceId is written by DeviceDecodingMethodConnectorMap; Cascade.All deletes the links
        // with the device.
        mapping.HasMany(c => c.DecodingMethods).KeyColumn("DeviceId").Not.KeyNullable().Cascade.All().LazyLoad().Inverse().Fetch.Join();
        }
    }
}
