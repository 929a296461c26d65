using System;
using System.Windows;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls.Ribbon;

namespace LorroTix.UI.Prism.Regions.RegionAdapters
{
    /// <summary>
    /// RegionAdapter that maps framework element that contais a <see cref="Ribbon"/> ConteolItem
    /// </summary>
    public class RibbonRegionAdapter : RegionAdapterBase<Ribbon>
    {
        /// <summary>
        /// Initializes a new instance of <see cref="RibbonRegionAdapter"/>.
        /// </summary>
        /// <param name="regionBehaviorFactory">The factory used to create the region behaviors to attach to the created regions.</param>
        public RibbonRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }

        /// <summary>
        /// Adapts a <see cref="Ribbon"/> to an <see cref="IRegion"/>.
        /// </summary>
        /// <param name="region">The new region being used.</param>
        /// <param name="regionTarget">The object to adapt.</param>
        protected override void Adapt(IRegion region, Ribbon regionTarget)
        {
        }

        /// <summary>
        /// Attach new behaviors.
        /// </summary>
        /// <param name="region">The new region being used.</param>
        /// <param name="regionTarget">The object to attach behaviors.</param>
        protected override void AttachBehaviors(IRegion region, Ribbon regionTarget)
        {
            // Checked before any use because the behavior is added to region.Behaviors on the next
            // lines.
            if (region == null) throw new ArgumentNullException("region");

            // Add the behavior that keeps the items sources of the items control and the region in synch
            var itemsSourceBehavior = new RibbonItemsSourceSyncBehavior { HostControl = regionTarget };
            // Added before the base behaviors are attached, so the sync behavior is registered
            // under its key when the others run.
            region.Behaviors.Add(RibbonItemsSourceSyncBehavior.BehaviorKey, itemsSourceBehavior);

            // The base call attaches the default Prism behaviors after the ribbon sync behavior is
            // in place.
            base.AttachBehaviors(region, regionTarget);
        }

        /// <summary>
        /// Creates a new <see cref="Region"/> for the <see cref="Ribbon"/>.
        /// </summary>
        /// <returns>A new <see cref="Region"/>.</returns>
        protected override IRegion CreateRegion()
        {
            // A plain Region is used, which allows several views to be active at once, one for
            // each tab.
            return new Region();
        }

        /// <summary>
        /// Identifies the ContextualTabName attached property.
        /// </summary>
        /// <remarks>
        /// This property is useful when you need to switch to a contextual <see cref="RibbonTab"/> 
        /// before removing it from the <see cref="Ribbon"/>. This is to make sure that the switch
        /// from one context to the next will happen uninterrupted.
        /// </remarks>
        public static readonly DependencyProperty ContextualTabNameProperty =
            DependencyProperty.RegisterAttached("ContextualTabName", typeof(string), typeof(RibbonItemsSourceSyncBehavior), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets the <see cref="ContextualTabNameProperty"/> attached property.
        /// </summary>
        /// <param name="obj">Object to get the attached property from.</param>
        /// <returns>The ContextualTabName of the object.</returns>
        [AttachedPropertyBrowsableForType(typeof(RibbonTab))]
        public static string GetContextualTabName(RibbonTab obj)
        {
            // The property was registered with RibbonItemsSourceSyncBehavior as its owner type,
            // but a value set on a tab is still read through here; returns null when none was set.
            return (string)obj.GetValue(ContextualTabNameProperty);
        }

        /// <summary>
        /// Setter for the <see cref="ContextualTabNameProperty"/> attached property.
        /// </summary>
        /// <param name="obj">Object to set the attached property to.</param>
        /// <param name="value">The new ContextualTabName property.</param>
        [AttachedPropertyBrowsableForType(typeof(RibbonTab))]
        public static void SetContextualTabName(RibbonTab obj, string value)
        {
            obj.SetValue(ContextualTabNameProperty, value);
        }
    }
}
