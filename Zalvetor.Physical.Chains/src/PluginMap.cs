/*
 * Maps a plugin's four inverse collections, all keyed on PluginId and filled by outer-join
 * fetching.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class PluginMap : IAutoMappingOverride<PluginDefinition>
    {
        public void Override(AutoMapping<PluginDefinition> mapping)
        {
            // AllDeleteOrphan deletes a parameter once it is removed from this collection; the
            // Cascade.All collections below delete members only when the plugin itself is deleted.
            mapping.HasMany(c => c.Parameters).KeyColumn("PluginId").Fetch.Join().Cascade.AllDeleteOrphan().Inverse();
            mapping.HasMany(c => c.PhoneFeatures).KeyColumn("PluginId").Fetch.Join().Cascade.All().Inverse();
            mapping.HasMany(c => c.Applications).KeyColumn("PluginId").Fetch.Join().Cascade.All().Inverse();
            mapping.HasMany(m => m.PluginApplications).KeyColumn("PluginId").Fetch.Join().Cascade.All().Inverse();

        }
    }
}
