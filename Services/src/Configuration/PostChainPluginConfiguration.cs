/*
 * Defines the PostChainPlugins section. Its plugin list starts from built-in defaults and is
 * topped up after each load, so every default plugin is present by name. The defaults are two
 * fixed plugins, plus Analytics unless ApplicationService reports IsUFEDReader, and each default
 * has a fixed PlugId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Services.Application;

namespace Services.Configuration
{
    [ConfigurationSection("PostChainPlugins")]
    public class PostChainPluginsConfiguration : ConfigurationSection
    {
        public ConfigletCollection<PostChainPluginConfiglet> Plugins { get; private set; }

        public PostChainPluginsConfiguration()
        {
            Plugins = new ConfigletCollection<PostChainPluginConfiglet>(this);
            Plugins.AddRange(GetDefaults());
        }

        public override void InitializeProperties(bool forceLoadingFromDb)
        {
            // The base load may replace the list with stored items, which is why the defaults are
            // checked again afterwards.
            base.InitializeProperties(forceLoadingFromDb);
            int index = 0;
            // index counts a default's position whether or not it is present. For example, stored
            // [ContactsCrossReference, X] becomes [DataFilesHandler, ContactsCrossReference,
            // Analytics, X].
            foreach (PostChainPluginConfigletV2 defaultPlugin in GetDefaults())
            {
                // Matches by PlugName among V2 items only, so older items with no name never
                // satisfy a default.
                if (!Plugins.OfType<PostChainPluginConfigletV2>().Any(p => p.PlugName == defaultPlugin.PlugName))
                {
                    Plugins.Insert(index, defaultPlugin);
                }
                ++index;
            }
        }

        /// <summary>
        /// This is an iterator, so every call creates new instances and asks ApplicationService
        /// again.
        /// </summary>
        private static IEnumerable<PostChainPluginConfigletV2> GetDefaults()
        {
            yield return new PostChainPluginConfigletV2 { PlugName = "DataFilesHandler", IsEnabled = true, PlugId = Guid.Parse("e56745c5-10cb-44ff-a4c0-715c1202c04a") };
            yield return new PostChainPluginConfigletV2 { PlugName = "ContactsCrossReference", IsEnabled = true, PlugId = Guid.Parse("61d158a2-eba1-4f26-ac93-4c3700b12764") };
            //the ufedreader environment doesn't require the analytics functionality.
            if (!ServiceManager.Get<ApplicationService>().IsUFEDReader)
            {
                yield return new PostChainPluginConfigletV2 { PlugName = "Analytics", IsEnabled = true, PlugId = Guid.Parse("4b109073-b7b2-40f3-a29a-e3fb10c5e69e") };
            }
        }
    }

    public class PostChainPluginConfiglet : Configlet
    {
        [PropertySettings]
        public Guid PlugId { get; set; }

        /// <summary>
        /// Carries a default value of true.
        /// </summary>
        [PropertySettings(true)]
        public bool IsEnabled { get; set; }
    }
    public class PostChainPluginConfigletV2 : PostChainPluginConfiglet
    {
        [PropertySettings]
        public string PlugName { get; set; }
    }
}
