using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Data.Models.LocationModels;
using WPFComponents.ModelPresenter;

namespace WPFComponents.Utils.Extensions
{
    /// <summary>
    /// The map point of a row: X is the longitude and Y the latitude of the row's location, and
    /// (0, 0) stands for a row with no usable position.
    /// </summary>
    public class PointExtractor
    {
        public Point GetLocation(ModelVM modelVm)
        {
            var location = modelVm == null ? null : modelVm.Data as ILocation;
            if (location == null || !location.IsLocationValid)
            {
                return new Point(0, 0);
            }
            return new Point(location.PositionLongitude.Value, location.PositionLatitude.Value);
        }

        /// <summary>
        /// The points of the rows for the map, each with the rows at it, in the order first met;
        /// rows with no position have none.
        /// </summary>
        public IEnumerable<IGrouping<Point, ModelVM>> GetMapPoints(IEnumerable<ModelVM> rows)
        {
            return rows.GroupBy(GetLocation).Where(g => g.Key != new Point(0, 0));
        }
    }
}
