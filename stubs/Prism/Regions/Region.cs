// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// A region in which any number of its views may be active at once. Views keep the order in
    /// which they were added.
    /// </summary>
    public class Region : IRegion
    {
        private readonly ObservableCollection<object> _views = new ObservableCollection<object>();
        private readonly ObservableCollection<object> _activeViews = new ObservableCollection<object>();
        private readonly Dictionary<string, object> _namedViews = new Dictionary<string, object>();

        public Region()
        {
            Views = new ViewsCollection(_views);
            ActiveViews = new ViewsCollection(_activeViews);
            Behaviors = new RegionBehaviorCollection(this);
        }

        public string Name { get; set; }

        public IRegionManager RegionManager { get; set; }

        public IViewsCollection Views { get; private set; }

        public IViewsCollection ActiveViews { get; private set; }

        public IRegionBehaviorCollection Behaviors { get; private set; }

        public IRegionManager Add(object view)
        {
            return Add(view, null);
        }

        /// <summary>
        /// A view can be in the region once, and a name can be given to one view only.
        /// </summary>
        public virtual IRegionManager Add(object view, string viewName)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (_views.Contains(view))
                throw new InvalidOperationException("The view is already in the region.");
            if (viewName != null)
            {
                if (_namedViews.ContainsKey(viewName))
                    throw new InvalidOperationException("The region already has a view named '" + viewName + "'.");
                _namedViews.Add(viewName, view);
            }
            _views.Add(view);
            return RegionManager;
        }

        /// <summary>
        /// Deactivates the view first, then takes it out of the region.
        /// </summary>
        public virtual void Remove(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The view is not in the region.", "view");
            _activeViews.Remove(view);
            _views.Remove(view);
            foreach (var pair in _namedViews)
            {
                if (pair.Value == view)
                {
                    _namedViews.Remove(pair.Key);
                    break;
                }
            }
        }

        public virtual void Activate(object view)
        {
            if (!_views.Contains(view))
                throw new ArgumentException("The view is not in the region.", "view");
            if (!_activeViews.Contains(view))
                _activeViews.Add(view);
        }

        /// <summary>
        /// Does nothing for a view that is not active.
        /// </summary>
        public virtual void Deactivate(object view)
        {
            _activeViews.Remove(view);
        }
    }
}
