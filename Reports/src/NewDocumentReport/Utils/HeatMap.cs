/*
 * Groups geographic coordinates into grid cells for drawing a heat map. HeatMap holds the
 * locations and builds a BucketMappper sized to the map the first time Mapper is read. The mapper
 * snaps each coordinate to the nearest multiple of the grid resolution and puts coordinates that
 * share a snapped point into one LocationBucket. Each bucket maps its snapped longitude and
 * latitude linearly to pixel X and Y: longitude -180 to 180 spans the width, and latitude 90 to
 * -90 spans the height from top to bottom.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Utils
{
    public class HeatMap
    {
        #region Constants

        public const int MAP_WIDTH = 900;
        public const int MAP_HEIGHT = 450;
        private const int PIXEL_SIZE = 3;
        /// <summary>
        /// Grid step in degrees; at the default width of 900 one step covers 0.8333 * 900 / 360,
        /// about 2.08 pixels.
        /// </summary>
        private const double VERTICAL_RESOLUTION = 0.8333333333333334;// Degrees per pixel
        private const double HORIZONTAL_RESOLUTION = 0.8333333333333334;// Degrees per pixel
        
        #endregion

        #region Fields

        /// <summary>
        /// Enumerated only when Mapper is first read, not at construction.
        /// </summary>
        private IEnumerable<Coordinate> _locations = new List<Coordinate>();
        private BucketMappper _mapper;
        #endregion

        #region Constructors

        public HeatMap(IEnumerable<Coordinate> locations)
        {
            _locations = locations;
        }

        public int MapWidth { get; set; }
        public int MapHeight { get; set; }

        public double VerticalResolution { get; set; }
        public double HorizontalResolution { get; set; }

        public BucketMappper Mapper
        {
            get
            {
                if (_mapper == null)
                {
                    // A zero MapWidth is replaced by MAP_WIDTH and a zero MapHeight by MAP_HEIGHT.
                    // The mapper is built once, so width, height and locations set after the first
                    // access are ignored.
                    _mapper = new BucketMappper(MapWidth == 0 ? MAP_WIDTH : MapWidth, MapHeight == 0 ? MAP_HEIGHT : MapHeight, new Size(VERTICAL_RESOLUTION, HORIZONTAL_RESOLUTION));
                    _mapper.AddRange(_locations);
                }

                return _mapper;
            }
        }

        #endregion
    }

    public class BucketMappper : IEnumerable<BucketMappper.LocationBucket>
    {
        /// <summary>
        /// Keyed by snapped position, so all coordinates that round to the same grid point share
        /// one bucket.
        /// </summary>
        private readonly Dictionary<Position, LocationBucket> _buckets = new Dictionary<Position, LocationBucket>();
        protected readonly int _width;
        protected readonly int _height;
        protected readonly Size _resolution;

        public BucketMappper(int width, int height, Size resolution)
        {
            _width = width;
            _height = height;
            _resolution = resolution;
        }

        /// <summary>
        /// Any exception while reading or bucketing the coordinate is swallowed, so that coordinate
        /// is dropped and later ones are still added.
        /// </summary>
        public void Add(Coordinate coordinate)
        {
            try
            {
                var position = this.GetPosition(coordinate);
                LocationBucket bucket;
                if (!_buckets.TryGetValue(position, out bucket))
                {
                    // A bucket is created for the first coordinate at a position and reused for
                    // every later one.
                    _buckets[position] = bucket = new LocationBucket(position, _height, _width);
                }

                bucket.Add(coordinate);
            }
            catch (Exception)
            {
            }
        }

        public void AddRange(IEnumerable<Coordinate> items)
        {
            foreach (var coordinate in items)
            {
                this.Add(coordinate);
            }
        }

        private Position GetPosition(Coordinate coordinate)
        {
            // Longitude is snapped with the resolution's Width and latitude with its Height;
            // HeatMap passes the same value for both.
            return new Position(this.Round(coordinate.Longitude.Value, _resolution.Width), Round(coordinate.Latitude.Value, _resolution.Height));
        }

        /// <summary>
        /// Snaps val to the nearest multiple of resolution. With 0.8333, 10.5 is 12.6 steps,
        /// rounded to 13, giving 10.8333; 48.1 is 57.72 steps, rounded to 58, giving 48.3333.
        /// Math.Round sends an exact half to the even step.
        /// </summary>
        private double Round(double val, double resolution)
        {
            var steps = val / resolution;
            return Math.Round(steps) * resolution;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Yields one bucket for each distinct snapped position, in dictionary order.
        /// </summary>
        public IEnumerator<LocationBucket> GetEnumerator()
        {
            return _buckets.Values.GetEnumerator();
        }

        #region Bucket

        /// <summary>
        /// Being a HashSet, it keeps each coordinate once under the coordinate's own equality, so
        /// Count is the number of distinct coordinates that fell in the cell.
        /// </summary>
        public class LocationBucket : HashSet<Coordinate>
        {
            private double _mapHeight = 0;
            private double _mapWidth = 0;
            
            internal LocationBucket(Position position, int mapHeight, int mapWidth)
            {
                _mapHeight = mapHeight;
                _mapWidth = mapWidth;
                this.Position = position;
            }

            internal Position Position { get; private set; }

            /// <summary>
            /// On a map 900 wide, a snapped longitude of 10.8333 gives 450 + 10.8333 * 2.5 =
            /// 477.08, so X is 477.
            /// </summary>
            public int X
            {
                get
                {
                    return (int)Math.Round(_mapWidth / 2 + Position.Long * (_mapWidth / 360));
                }
            }

            /// <summary>
            /// Latitude grows upward while Y grows downward. On a map 450 high, a latitude of
            /// 48.3333 gives 225 - 48.3333 * 2.5 = 104.17, so Y is 104.
            /// </summary>
            public int Y
            {
                get
                {
                    return (int) Math.Round(_mapHeight/2 - Position.Lat*(_mapHeight/180));
                }
            }
        }

        #endregion

        /// <summary>
        /// Value equality on the snapped doubles lets Position serve as a dictionary key. Every
        /// position comes from the same Round arithmetic, so the same step count always produces
        /// the same doubles.
        /// </summary>
        internal class Position : IEquatable<Position>
        {
            public Position(double lon, double lat)
            {
                this.Long = lon;
                this.Lat = lat;
            }

            public double Long { get; private set; }
            public double Lat { get; private set; }

            public bool Equals(Position other)
            {
                if (ReferenceEquals(null, other))
                {
                    return false;
                }
                if (ReferenceEquals(this, other))
                {
                    return true;
                }
                return other.Long.Equals(this.Long) && other.Lat.Equals(this.Lat);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }
                if (obj.GetType() != typeof (Position))
                {
                    return false;
                }
                return Equals((Position) obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Mixes both hashes, and unchecked lets the multiplication wrap on overflow.
                    return (Long.GetHashCode()*397) ^ Lat.GetHashCode();
                }
            }

            public static bool operator ==(Position left, Position right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(Position left, Position right)
            {
                return !Equals(left, right);
            }
        }
    }
}
