/*
 * Groups coordinates into grid cells. Each longitude and latitude is rounded to the nearest
 * multiple of the resolution's width and height, and coordinates that round to the same pair share
 * one LocationBucket. Enumerating the mapper yields those buckets in dictionary order. Each bucket
 * turns its cell position into pixel X/Y on a map of the given width and height, with longitude
 * −180..180 spread across the width and latitude −90..90 across the height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Data.Models.LocationModels;

namespace Reports.NewDocumentReport.Utils.Maps
{
    public class BucketMappper : IEnumerable<BucketMappper.LocationBucket>
    {
        protected readonly int _width;
        protected readonly int _height;
        protected readonly Size _resolution;
        /// <summary>
        /// Keyed by Position value equality, so every coordinate rounding to the same cell lands in
        /// one bucket.
        /// </summary>
        private readonly Dictionary<Position, LocationBucket> _buckets = new Dictionary<Position, LocationBucket>();

        public BucketMappper(int width, int height, Size resolution)
        {
            _width = width;
            _height = height;
            _resolution = resolution;
        }

        public void Add(Coordinate coordinate)
        {
            // Any exception while computing the position or storing the coordinate is swallowed,
            // so that coordinate is simply left out of the map.
            try
            {
                var position = GetPosition(coordinate);
                LocationBucket lb;
                if (!_buckets.TryGetValue(position, out lb))
                {
                    // A bucket is created only when the first coordinate for its cell arrives.
                    _buckets[position] = lb = new LocationBucket(position, _height, _width);
                }
                // LocationBucket is a HashSet, so a coordinate equal to one already in the cell is
                // not stored twice.
                lb.Add(coordinate);
            }
            catch (Exception)
            {
            }
        }

        public void AddRange(IEnumerable<Coordinate> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }

        private Position GetPosition(Coordinate coordinate)
        {
            // The resolution's Width applies to longitude and its Height to latitude.
            return new Position(Round(coordinate.Longitude.Value, _resolution.Width), Round(coordinate.Latitude.Value, _resolution.Height));
        }

        private double Round(double val, double resolution)
        {
            // E.g. val 10.3 and resolution 0.8333: steps is 12.36, rounded to 12, giving 10.0.
            // Math.Round sends exact halves to the even step.
            var steps = val/resolution;
            return Math.Round(steps)*(resolution);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<LocationBucket> GetEnumerator()
        {
            return _buckets.Values.GetEnumerator();
        }

        /// <summary>
        /// A set of coordinates sharing one rounded cell, with pixel coordinates derived from that
        /// cell.
        /// </summary>
        public class LocationBucket : HashSet<Coordinate>
        {
            private readonly double _mapHeight;
            private readonly double _mapWidth;

            internal LocationBucket(Position position, int mapHeight, int mapWidth)
            {
                _mapHeight = mapHeight;
                _mapWidth = mapWidth;
                Position = position;
            }

            internal Position Position { get; private set; }
            public int X
            {
                // E.g. width 900 and longitude 10.0 give 450 + 10 × 2.5 = 475.
                get { return (int)Math.Round(_mapWidth / 2 + Position.Long * (_mapWidth / 360)); }
            }
            public int Y
            {
                // Latitude is subtracted so north is up, e.g. height 450 and latitude 10.0 give
                // 225 − 10 × 2.5 = 200.
                get { return (int)Math.Round(_mapHeight / 2 - Position.Lat * (_mapHeight / 180)); }
            }
        }
        /// <summary>
        /// Equality and hash compare both doubles exactly, so two coordinates share a cell only
        /// when Round returns identical values for both.
        /// </summary>
        internal class Position : IEquatable<Position>
        {
            public Position(double lon, double lat)
            {
                Long = lon;
                Lat = lat;
            }

            public double Long { get; private set; }
            public double Lat { get; private set; }

            public bool Equals(Position other)
            {
                if (ReferenceEquals(null, other)) return false;
                if (ReferenceEquals(this, other)) return true;
                return other.Long.Equals(Long) && other.Lat.Equals(Lat);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != typeof(Position)) return false;
                return Equals((Position)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Multiplying by 397 before XOR keeps swapped pairs such as (1,2) and (2,1)
                    // from always colliding.
                    return (Long.GetHashCode() * 397) ^ Lat.GetHashCode();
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
