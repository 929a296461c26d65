namespace Common.MapLibrary.Controls
{
    using Common.MapLibrary.ViewModels;

    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Map of location markers: its items are LocationItemViewModels, each shown in a
    /// MapItemContainer, and Center is the point the map is centred on. FlyToCommand centres on a
    /// Point; FlyToItemCommand centres on the marker that holds the given item (or on the marker
    /// itself) and makes it flicker. Both are routed, so they reach a map on the route of the
    /// element they are sent from.
    /// </summary>
    public class MapControl : ItemsControl
    {
        #region [  Fields  ]
        public static readonly RoutedUICommand FlyToCommand =
            new RoutedUICommand("Fly to", "FlyTo", typeof(MapControl));

        public static readonly RoutedUICommand FlyToItemCommand =
            new RoutedUICommand("Fly to item", "FlyToItem", typeof(MapControl));

        public static readonly DependencyProperty CenterProperty =
            DependencyProperty.Register("Center", typeof(Point), typeof(MapControl),
                new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        #endregion

        #region [  Ctors  ]
        static MapControl()
        {
            CommandManager.RegisterClassCommandBinding(typeof(MapControl),
                new CommandBinding(FlyToCommand, FlyToCommandExecute, FlyToCommandCanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MapControl),
                new CommandBinding(FlyToItemCommand, FlyToItemCommandExecute, FlyToItemCommandCanExecute));
        }
        #endregion

        #region [  Properties  ]
        public Point Center
        {
            get { return (Point)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }
        #endregion

        #region [  Methods  ]
        #region [  Protected  ]
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MapItemContainer();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MapItemContainer;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var locationItem = item as LocationItemViewModel;
            if (locationItem != null)
            {
                locationItem.Container = element as MapItemContainer;
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            var locationItem = item as LocationItemViewModel;
            if (locationItem != null && locationItem.Container == element)
            {
                locationItem.Container = null;
            }

            base.ClearContainerForItemOverride(element, item);
        }
        #endregion

        #region [  Private  ]
        private static void FlyToCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = e.Parameter is Point;
        }

        private static void FlyToCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            ((MapControl)sender).Center = (Point)e.Parameter;
        }

        private static void FlyToItemCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((MapControl)sender).FindLocationItem(e.Parameter) != null;
        }

        private static void FlyToItemCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            var map = (MapControl)sender;
            var locationItem = map.FindLocationItem(e.Parameter);
            if (locationItem != null)
            {
                map.Center = locationItem.Location;
                locationItem.Flicker();
            }
        }

        private LocationItemViewModel FindLocationItem(object item)
        {
            if (item == null)
            {
                return null;
            }

            return Items.OfType<LocationItemViewModel>()
                .FirstOrDefault(locationItem => ReferenceEquals(locationItem, item) || locationItem.Locations.Contains(item));
        }
        #endregion
        #endregion
    }
}
