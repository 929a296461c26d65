using System.Collections.Generic;
using System.Linq;

namespace Zalvetor.Physical.Chains.Domain
{
    /// <summary>
    /// A plugin definition. 
    /// a plugin is an extension module that pushes the limits of the memory data extraction device.
    /// each plugin defines what phone features it supports and what application are its targets.
    /// </summary>
    public class PluginDefinition : Entity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginDefinition"/> class.
        /// </summary>
        protected PluginDefinition()
        {
            // Protected, so only subclasses create plugins. Every collection starts empty so the
            // Add methods work on an unsaved plugin.
            Parameters = new List<ParameterForPluginDefinition>();
            PhoneFeatures = new List<SupportedPhoneFeaturePluginConnector>();
            Applications = new List<SupportedApplicationPluginConnector>();
            PluginApplications = new List<PluginApplicationHolderDefinition>();
            ChainComponents = new List<ChainComponentOfTypePluginDefinition>();
        }

        /// <summary>
        /// Gets or sets the name of the plugin.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Gets or sets a textual description of the plugin.
        /// </summary>
        public virtual string Description { get; set; }

        /// <summary>
        /// Gets or sets the version of the plugin.
        /// </summary>
        public virtual string Version { get; set; }

        /// <summary>
        /// Gets or sets the plugin's author name.
        /// </summary>
        public virtual string Author { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plugin supports multi input dumps extraction.
        /// </summary>
        public virtual bool IsMultiInputDumps { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the plugin takes a long time to run.
        /// Used when profiling our system and trying to understand what takes long to complete.
        /// </summary>
        public virtual bool IsLongRun { get; set; }

        /// <summary>
        /// Gets or sets the parameters of this plugin.
        /// </summary>
        public virtual IList<ParameterForPluginDefinition> Parameters { get; set; }

        /// <summary>
        /// Gets the phone features that the current plugin supports.
        /// </summary>
        public virtual IList<SupportedPhoneFeaturePluginConnector> PhoneFeatures { get; set; }

        /// <summary>
        /// Gets the applications that the current plugin supports.
        /// </summary>
        public virtual IList<SupportedApplicationPluginConnector> Applications { get; set; }

        /// <summary>
        /// Gets or sets the application holders do not use in kry version.
        /// </summary>
        public virtual IList<PluginApplicationHolderDefinition> PluginApplications { get; set; }

        /// <summary>
        /// Gets a list of relevant chainComponents, that entar this plugin.
        /// </summary>
        public virtual IList<ChainComponentOfTypePluginDefinition> ChainComponents { get; set; }

        /// <summary>Adds a feature to the plugin.</summary>
        /// <param name="phoneFeature">The phone feature.</param>
        /// <param name="isDeletedSupported">Indicating how the plugin supports deleted data extraction</param>
        public virtual void AddPhoneFeature(SupportedPhoneFeatureDefinition phoneFeature, byte isDeletedSupported)
        {
            // There is no duplicate check, so adding the same feature twice gives two connectors.
            // Any byte value is stored unchecked.
            var entity = new SupportedPhoneFeaturePluginConnector
                        {
                            Feature = phoneFeature,
                            Plugin = this,
                            IsDeletedSupported = isDeletedSupported
                        };
            PhoneFeatures.Add(entity);
   
        }

        /// <summary>
        /// Remove a supported phone feature from plugin
        /// </summary>
        /// <param name="phoneFeature">The phone feature</param>
        public virtual void RemovePhoneFeature(SupportedPhoneFeatureDefinition phoneFeature)
        {
            // Features are matched with ==. Only the first matching connector is removed, and
            // nothing happens when none matches.
            SupportedPhoneFeaturePluginConnector entity
                = PhoneFeatures.FirstOrDefault(c => c.Feature == phoneFeature);

            if (entity != null)
            {
                // Both ends are nulled before removal so the detached connector keeps no link to
                // the plugin or the feature.
                entity.Feature = null;
                entity.Plugin = null;

                PhoneFeatures.Remove(entity);
            }
        }

        /// <summary>
        /// Add the application to the support plugin
        /// </summary>
        /// <param name="application">The application</param>
        /// <param name="isDeletedSupported">Indicating if the plugin support deleted data extraction</param>
        public virtual void AddApplication(SupportedApplicationDefinition application, byte isDeletedSupported)
        {
            // There is no duplicate check, so the same application added twice gives two
            // connectors. Any byte value is stored unchecked.
            var entity = new SupportedApplicationPluginConnector
                        {
                            Application = application,
                            Plugin = this,
                            IsDeletedSupported = isDeletedSupported
                        };

            Applications.Add(entity);
        }

        /// <summary>
        /// Removes applications from the supported application list
        /// </summary>
        /// <param name="application">The application</param>
        public virtual void RemoveApplication(SupportedApplicationDefinition application)
        {
           // Applications are matched with ==. Only the first matching connector is removed.
           SupportedApplicationPluginConnector entity
                = Applications.FirstOrDefault(c => c.Application== application);

            if (entity != null)
            {
                entity.Application= null;
                entity.Plugin = null;

                Applications.Remove(entity);
            }
        }

        /// <summary>
        /// Adds a parameter for this plugin.
        /// </summary>
        /// <param name="parameterDefinition">The definition of the parameter.</param>
        public virtual void AddParameter(ParameterForPluginDefinition parameterDefinition)
        {
            // The owner is overwritten even when the parameter is still listed under another
            // plugin, and there is no duplicate check, so the same object added twice appears
            // twice.
            parameterDefinition.PluginDefinition = this;
            Parameters.Add(parameterDefinition);
        }

        /// <summary>
        /// Removes a parameter from the plugin.
        /// </summary>
        /// <param name="parameterDefinition">The parameter.</param>
        /// <returns>the removed parameter</returns>
        public virtual ParameterDefinition RemoveParameter(ParameterForPluginDefinition parameterDefinition)
        {
            // Removes by reference, unlike the chain component's RemoveParameter, which matches by
            // Name. Returns null when the parameter is not in the list.
            ParameterForPluginDefinition result = Parameters.FirstOrDefault(c => c == parameterDefinition);
            if (result != null)
            {
                result.PluginDefinition = null;
                Parameters.Remove(result);
            }

            return result;
        }

        /// <summary>
        /// Adds the application to the list of the plugin's supported applications.
        /// </summary>
        /// <param name="applicationDefinition">The application.</param>
        /// <returns>new application instance </returns>
        public virtual PluginApplicationHolderDefinition AddApplication(ApplicationDefinition applicationDefinition)
        {
            // Creating the link is left to ApplicationDefinition.AddPlugin. A null argument throws
            // NullReferenceException here.
            return applicationDefinition.AddPlugin(this);
        }

        /// <summary>
        /// Removes the application from the list of the plugin's supported applications.
        /// </summary>
        /// <param name="applicationDefinition">The application.</param>
        /// <returns>removed application</returns>
        public virtual PluginApplicationHolderDefinition RemoveApplication(ApplicationDefinition applicationDefinition)
        {
            // Removing the link is left to ApplicationDefinition.RemovePlugin. A null argument
            // throws NullReferenceException here.
            return applicationDefinition.RemovePlugin(this);
        }

        /// <summary>
        /// GetHolding chains.
        /// </summary>
        /// <returns>returns enumerable of ChainDefinition of chains that hold this plugin</returns>
        public virtual IEnumerable<ChainDefinition> GetHoldingChains()
        {
            // Holds every chain already yielded, because one chain can hold this plugin through
            // several components or be reached through several parents.
            var result = new List<ChainDefinition>();
            // As an iterator, this runs on enumeration, not on call, so each enumeration walks the
            // components again.
            foreach (var chainComponent in ChainComponents)
            {
                // Components with no owner chain are skipped.
                if (chainComponent.OwnerChain != null && !result.Contains(chainComponent.OwnerChain))
                {
                    result.Add(chainComponent.OwnerChain);
                    // Each owner is yielded before its ancestors. Example: with the plugin in
                    // chain A and A inside chain B, the order is A then B.
                    yield return chainComponent.OwnerChain;

                    // Ancestors already yielded through another component are skipped by the check
                    // against result.
                    foreach (var chainDefinition in chainComponent.OwnerChain.GetHoldingChains())
                    {
                        if (!result.Contains(chainDefinition))
                        {
                            result.Add(chainDefinition);
                            yield return chainDefinition;
                        }
                    }
                }
            }
        }
    }
}
