/*
 * Tunes FluentNHibernate automapping for the application, feature and holder entities by naming
 * foreign key columns and setting eager join fetching and cascade rules. Each one-to-many
 * collection is inverse, so its key column is written by a child-side reference mapped to the same
 * column name. The override classes hold no state.
 */
using System;
using FluentNHibernate.Mapping;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;


namespace Zalvetor.Physical.Chains
{
    public class ApplicationDefinitionMap : IAutoMappingOverride<ApplicationDefinition>
    {
        public void Override(AutoMapping<ApplicationDefinition> mapping)
        {
            // Inverse leaves writing ApplicationId to the child's own reference on that column.
            // AllDeleteOrphan saves and deletes children along with the application, and also
            // deletes a child once it is removed from the collection.
            mapping.HasMany(c => c.Features).KeyColumn("ApplicationId").Fetch.Join().Cascade.AllDeleteOrphan().Inverse();
            mapping.HasMany(c => c.ApplicationUsers).KeyColumn("ApplicationId").Fetch.Join().Cascade.AllDeleteOrphan().Inverse();
        }
    }

    public class FeatureDefinitionMap : IAutoMappingOverride<FeatureDefinition>
    {
        public void Override(AutoMapping<FeatureDefinition> mapping)
        {
            mapping.HasMany(c => c.ApplicationDefinitions).KeyColumn("FeatureId").Fetch.Join().Cascade.AllDeleteOrphan().Inverse();
        }
    }

    public class AppicationFeatureDefinitionMap : IAutoMappingOverride<ApplicationFeatureDefinition>
    {
        public void Override(AutoMapping<ApplicationFeatureDefinition> mapping)
        {
            // SaveUpdate means that saving this row also saves a new or changed feature, but
            // deleting the row leaves the feature and the application in place.
            mapping.References(c => c.FeatureDefinition).Column("FeatureId").Fetch.Join().Cascade.SaveUpdate();

            mapping.References(c => c.ApplicationDefinition).Column("ApplicationId").Fetch.Join().Cascade.SaveUpdate();
        }
    }
 
    public class OwnedFeatureDefinitionMap : IAutoMappingOverride<OwnedFeatureDefinition>
    {
        public void Override(AutoMapping<OwnedFeatureDefinition> mapping)
        {
            mapping.References(c => c.FeatureDefinition).Column("FeatureDefinitionId").Fetch.Join().Cascade.SaveUpdate();

            mapping.References(c => c.ApplicationHolderDefinition).Column("ApplicationHolderId").Fetch.Join().Cascade.SaveUpdate();
        }
    }

    public class ApplicationHolderDefinitionMap : IAutoMappingOverride<ApplicationHolderDefinition>
    {
        public void Override(AutoMapping<ApplicationHolderDefinition> mapping)
        {
            // Cascade.All includes delete, so deleting a holder also deletes the
            // ApplicationDefinition it references.
            mapping.References(c => c.ApplicationDefinition).Column("ApplicationId").Fetch.Join().Cascade.All();

            mapping.HasMany(c => c.Features).KeyColumn("ApplicationHolderId").Fetch.Join().Cascade.AllDeleteOrphan().Inverse();
        }
    }

    public class PluginApplicationHolderDefinitionMap : IAutoMappingOverride<PluginApplicationHolderDefinition>
    {
        public void Override(AutoMapping<PluginApplicationHolderDefinition> mapping)
        {
            mapping.References(c => c.PluginDefinition).Column("PluginId").Fetch.Join().Cascade.All();
        }
    }

    public class DecodingMethodApplicationHolderDefinitionMap : IAutoMappingOverride<DecodingMethodApplicationHolderDefinition>
    {
        public void Override(AutoMapping<DecodingMethodApplicationHolderDefinition> mapping)
        {
            // Saves and deletes of the holder carry through to the decoding method definition, as
            // in the plugin map.
            mapping.References(c => c.DecodingMethodDefinition).Column("DecodingMethodId").Fetch.Join().Cascade.All();
        }
    }
}
