/*
 * An application keeps links on both sides to the plugins and decoding methods that use it, and to
 * the features it defines. Each user is wrapped in a holder that carries one
 * OwnedFeatureDefinition per application feature, starting at SupportLevelEnum.Unknown. Adding a
 * user seeds the holder's owned features from Features, and adding a feature adds an owned copy to
 * every existing holder. Removal methods null the back references before taking the object out of
 * the lists on both sides. The feature add and remove methods are iterators, so they change
 * nothing until their result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zalvetor.Physical.Chains.Domain
{
    public class ApplicationDefinition : Entity
    {
        public ApplicationDefinition()
        {
            Features = new List<ApplicationFeatureDefinition>();
            ApplicationUsers = new List<ApplicationHolderDefinition>();
        }

        public virtual string Name { get; set; }

        /// <summary>
        /// Filters ApplicationUsers to plugin holders and maps each one to its PluginDefinition.
        /// The query is lazy, so it reflects the list at the time of enumeration.
        /// </summary>
        public virtual IEnumerable<PluginDefinition> GetPluginsUsingTheApplication()
        {
            return ApplicationUsers.Where(c => c is PluginApplicationHolderDefinition).Cast<PluginApplicationHolderDefinition>().Select(c => c.PluginDefinition);
        }

        /// <summary>
        /// Same as the plugin query, but for decoding method holders.
        /// </summary>
        public virtual IEnumerable<DecodingMethodDefinition> GetDecodingMethosUsingTheApplication()
        {
            return ApplicationUsers.Where(c => c is DecodingMethodApplicationHolderDefinition).Cast<DecodingMethodApplicationHolderDefinition>().Select(c => c.DecodingMethodDefinition);
        }

        /// <summary>
        /// One entry per attached feature definition, kept unique by AddFeatureDefinition. Every
        /// holder in ApplicationUsers carries an owned copy of each one.
        /// </summary>
        public virtual IList<ApplicationFeatureDefinition> Features { get; set; }
        public virtual IList<ApplicationHolderDefinition> ApplicationUsers { get; set; }

        /// <summary>
        /// The duplicate check collects the PluginDefinition of every holder of every plugin
        /// already attached. Those holders point back at their own plugin, so a match means the
        /// plugin is already linked. In that case nothing changes and null is returned. Otherwise
        /// the new holder gets one Unknown-level owned feature per Features entry and is registered
        /// in both ApplicationUsers and the plugin's PluginApplications.
        /// </summary>
        public virtual PluginApplicationHolderDefinition AddPlugin(PluginDefinition pluginDefinition)
        {
            PluginApplicationHolderDefinition pluginApplicationHolderDefinition = null;
            var isPluginExist = GetPluginsUsingTheApplication().SelectMany(c => c.PluginApplications.Select(d => d.PluginDefinition)).FirstOrDefault(c => c == pluginDefinition);
            if (isPluginExist == null)
            {
                pluginApplicationHolderDefinition = new PluginApplicationHolderDefinition
                    {
                        ApplicationDefinition = this,
                        PluginDefinition = pluginDefinition
                    };
                foreach (ApplicationFeatureDefinition feature in Features)
                {
                    pluginApplicationHolderDefinition.Features.Add(new OwnedFeatureDefinition
                    {
                        ApplicationHolderDefinition = pluginApplicationHolderDefinition,
                        FeatureDefinition = feature.FeatureDefinition,
                        SupportedLevel = SupportLevelEnum.Unknown
                    });
                }
                ApplicationUsers.Add(pluginApplicationHolderDefinition);
                pluginDefinition.PluginApplications.Add(pluginApplicationHolderDefinition);
            }
            return pluginApplicationHolderDefinition;
        }

        /// <summary>
        /// Only the first holder for the plugin is removed. Returns null when the plugin is not
        /// attached.
        /// </summary>
        public virtual PluginApplicationHolderDefinition RemovePlugin(PluginDefinition pluginDefinition)
        {
            var removed = ApplicationUsers.Where(c => c is PluginApplicationHolderDefinition).Cast<PluginApplicationHolderDefinition>().FirstOrDefault(d => d.PluginDefinition == pluginDefinition);
            if (removed != null)
            {
                removed.ApplicationDefinition = null;
                removed.PluginDefinition = null;
                foreach (var feature in removed.Features)
                {
                    feature.FeatureDefinition = null;
                }
                ApplicationUsers.Remove(removed);
                // The argument is used here because removed.PluginDefinition was already set to
                // null above.
                pluginDefinition.PluginApplications.Remove(removed);
            }
            return removed;
        }

        /// <summary>
        /// Mirrors AddPlugin for decoding methods, returning null when the method is already
        /// linked. DecodingMethodDefinition.AddApplication delegates here, so both entry points
        /// keep the same lists in step.
        /// </summary>
        public virtual DecodingMethodApplicationHolderDefinition AddDecodingMethod(DecodingMethodDefinition decodingMethodDefinition)
        {
            DecodingMethodApplicationHolderDefinition decodingMethodApplicationHolderDefinition = null;
            var isDecodingMethodExist = GetDecodingMethosUsingTheApplication().SelectMany(c => c.Applications.Select(d => d.DecodingMethodDefinition)).FirstOrDefault(c => c == decodingMethodDefinition);
            if (isDecodingMethodExist == null)
            {
                decodingMethodApplicationHolderDefinition = new DecodingMethodApplicationHolderDefinition
                    {
                        ApplicationDefinition = this,
                        DecodingMethodDefinition = decodingMethodDefinition
                    };
                foreach (ApplicationFeatureDefinition feature in Features)
                {
                    decodingMethodApplicationHolderDefinition.Features.Add(new OwnedFeatureDefinition()
                    {
                        ApplicationHolderDefinition = decodingMethodApplicationHolderDefinition,
                        FeatureDefinition = feature.FeatureDefinition,
                        SupportedLevel = SupportLevelEnum.Unknown
                    });
                }
                ApplicationUsers.Add(decodingMethodApplicationHolderDefinition);
                decodingMethodDefinition.Applications.Add(decodingMethodApplicationHolderDefinition);
            }
            return decodingMethodApplicationHolderDefinition;
        }

        /// <summary>
        /// Mirrors RemovePlugin. The decoding method's Applications list is updated through the
        /// argument, since the holder's own link is cleared first.
        /// </summary>
        public virtual DecodingMethodApplicationHolderDefinition RemoveDecodingMethod(DecodingMethodDefinition decodingMethodDefinition)
        {
            var removed = ApplicationUsers.Where(c => c is DecodingMethodApplicationHolderDefinition).Cast<DecodingMethodApplicationHolderDefinition>().FirstOrDefault(d => d.DecodingMethodDefinition == decodingMethodDefinition);
            if (removed != null)
            {
                removed.ApplicationDefinition = null;
                removed.DecodingMethodDefinition = null;
                foreach (var feature in removed.Features)
                {
                    feature.FeatureDefinition = null;
                }
                ApplicationUsers.Remove(removed);
                decodingMethodDefinition.Applications.Remove(removed);
            }
            return removed;
        }

        /// <summary>
        /// Yields one new owned feature per holder, then the application feature. For example, with
        /// two holders a new feature yields three entities. If the feature is already attached,
        /// only the existing entry is yielded and nothing changes.
        /// </summary>
        public virtual IEnumerable<Entity> AddFeatureDefinition(FeatureDefinition featureDefinition)
        {
            var appFeature = Features.FirstOrDefault(c => c.FeatureDefinition == featureDefinition);

            if (appFeature == null)
            {
                appFeature = new ApplicationFeatureDefinition { FeatureDefinition = featureDefinition, ApplicationDefinition = this };
                foreach (var applicationHolderDefinition in ApplicationUsers)
                {
                    var ownedFeature = new OwnedFeatureDefinition
                    {
                        ApplicationHolderDefinition = applicationHolderDefinition,
                        FeatureDefinition = featureDefinition,
                        SupportedLevel = SupportLevelEnum.Unknown
                    };
                    applicationHolderDefinition.Features.Add(ownedFeature);
                    yield return ownedFeature;
                }
                // These run only after the holder loop has been fully enumerated. A caller that
                // stops early leaves holders with owned copies but the feature itself unrecorded.
                featureDefinition.ApplicationDefinitions.Add(appFeature);
                Features.Add(appFeature);
            }
            yield return appFeature;
        }

        /// <summary>
        /// Yields each owned copy it detaches, then the application feature entry. That final value
        /// is null when the feature was not attached.
        /// </summary>
        public virtual IEnumerable<Entity> RemoveFeatureDefinition(FeatureDefinition featureDefinition)
        {
            var appFeature = Features.FirstOrDefault(d => d.FeatureDefinition == featureDefinition);

            if (appFeature != null)
            {
                foreach (var applicationHolderDefinition in ApplicationUsers)
                {
                    // The loop iterates a snapshot because removing from the live list during
                    // foreach would break the enumerator.
                    var owned = new List<OwnedFeatureDefinition>(applicationHolderDefinition.Features);
                    foreach (var ownedFeatureDefinition in owned)
                    {
                        if (ownedFeatureDefinition.FeatureDefinition == featureDefinition)
                        {
                            ownedFeatureDefinition.FeatureDefinition = null;
                            ownedFeatureDefinition.ApplicationHolderDefinition = null;
                            applicationHolderDefinition.Features.Remove(ownedFeatureDefinition);
                            yield return ownedFeatureDefinition;
                        }
                    }
                }
                // The application-level entry is detached only after every holder's owned copy has
                // been removed.
                appFeature.ApplicationDefinition = null;
                appFeature.FeatureDefinition = null;
                Features.Remove(appFeature);
                featureDefinition.ApplicationDefinitions.Remove(appFeature);
                
            }
            yield return appFeature;
        }
    }

    /// <summary>
    /// Base for the link between an application and one of its users. It holds that user's owned
    /// feature records, and the subclasses add the user side.
    /// </summary>
    public class ApplicationHolderDefinition : Entity
    {
        public ApplicationHolderDefinition()
        {
            this.Features = new List<OwnedFeatureDefinition>();
        }

        public virtual ApplicationDefinition ApplicationDefinition { get; set; }
        public virtual IList<OwnedFeatureDefinition> Features { get; set; }
    }

    public class PluginApplicationHolderDefinition : ApplicationHolderDefinition
    {
        public virtual PluginDefinition PluginDefinition { get; set; }
    }

    public class DecodingMethodApplicationHolderDefinition : ApplicationHolderDefinition
    {
        public virtual DecodingMethodDefinition DecodingMethodDefinition { get; set; }
    }
}
