/*
 * Holds one map marker that gathers one or more location items at a single point. Each added item
 * is put into Locations and moves Location. A flicker requested before a MapItemContainer is
 * attached is remembered and run once a container arrives through Container.
 */
namespace Common.MapLibrary.ViewModels
{
    using Common.MapLibrary.Controls;

    using LorroTix;

    using System.Collections.ObjectModel;
    using System.Windows;

    public class LocationItemViewModel : NotifyPropertyChangedBase
    {
        #region [  Ctors  ]
        internal LocationItemViewModel(object locationItem, Point point)
            : this()
        {
            Initialize(locationItem, point);
        }

        public LocationItemViewModel()
        {
            _locations = new ObservableCollection<object>();
        }
        #endregion
        
        #region [  Fields  ]
        #region [  Private  ]
        private Point _location;
        private readonly ObservableCollection<object> _locations;
        /// <summary>
        /// Set when Flicker is called with no container, and cleared when Container receives a
        /// non-null container and flickers it.
        /// </summary>
        private bool _pendingFlicker;
        #endregion
        #endregion

        #region [  Properties  ]
        #region [  Public  ]
        /// <summary>
        /// Assigning through _container stores the container without the pending-flicker check that
        /// the Container setter runs.
        /// </summary>
        public MapItemContainer _container { get; set; }

        /// <summary>
        /// Each read returns a new read-only wrapper over the same list, so items added later still
        /// show through it.
        /// </summary>
        public ReadOnlyObservableCollection<object> Locations { get { return new ReadOnlyObservableCollection<object>(_locations); } }

        public Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                if (_location != value)
                {
                    _location = value;
                    RaisePropertyChanged("Location");
                }
            }
        }

        internal MapItemContainer Container
        {
            get
            {
                return _container;
            }

            set
            {
                _container = value;

                // A null container leaves the pending flag set, so the flicker waits for the next
                // non-null assignment.
                if (_container != null && _pendingFlicker)
                {
                    _pendingFlicker = false;
                    _container.Flicker();
                }
            }
        }
        #endregion
        #endregion

        #region [  Methods  ]
        #region [  Public  ]
        public void Initialize(object locationItem, Point point)
        {
            // Clearing first makes the count one after the add, so Location jumps straight to
            // point instead of averaging with the old position.
            _locations.Clear();
            AddLocation(locationItem, point);
        }

        public void AddLocation(object locationItem, Point point)
        {
            _locations.Add(locationItem);

            // The first item sets Location to its own point. Each later
            // item moves the marker to the midpoint of the current position and the new point, so
            // older items count for less. For example, (0,0), (4,0), (8,0) gives (2,0) and then
            // (5,0), not their mean (4,0).
            if (_locations.Count == 1)
            {
                Location = point;
            }
            else
            {
                Location = new Point((Location.X + point.X) / 2, (Location.Y + point.Y) / 2);
            }
        }       
        #endregion

        #region [  Internal  ]
        internal void Flicker()
        {
            if (Container != null)
            {
                Container.Flicker();
            }
            else
            {
                _pendingFlicker = true;
            }
        }
        #endregion
        #endregion
    }
}
