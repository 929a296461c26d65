/*
 * Geographic point with latitude, longitude, elevation and text fields. HasContent accepts only
 * non-zero coordinates within the degree bounds, while the nullable Position properties and
 * IsLocationValid check only that the field objects exist. ToString and ToDegrees use six decimals
 * in the invariant culture, and ToPoint puts latitude on X.
 */
using System.Collections.Generic;
using Data.Fields;
using System.Globalization;

namespace Data.Models.LocationModels
{
    /// <summary>
    /// A point identified by its Longitude and Latitude
    /// </summary>
    [Model(true)]
    public class Coordinate : Model, ILocation
    {
        /// <summary>
        /// Inclusive bounds used by HasContent: ±180 for longitude and ±90 for latitude.
        /// </summary>
        private const double MAX_LONGTITUDE = 180d;
        private const double MAX_LATITUDE = 90d;

        public Coordinate(double latitude, double longitude, double elevation) : this(latitude, longitude)
        {
            // Chaining sets longitude and latitude first; elevation is then added on top.
            this.Elevation.Value = elevation;
        }
        public Coordinate(double latitude, double longitude)
        {
            this.Longitude.Value = longitude;
            this.Latitude.Value = latitude;
        }
        public Coordinate()
        {
        }

        /// <summary>
        /// Longitude in degrees
        /// </summary>
        public Field<double> Longitude { get; protected set; }

        /// <summary>
        /// Latitude in degrees
        /// </summary>
        public Field<double> Latitude { get; protected set; }

        /// <summary>
        /// Elevation in meters
        /// </summary>
        public Field<double> Elevation { get; protected set; }
        public Field<string> Comment { get; protected set; }
        public Field<string> PositionAddress { get; protected set; }
        [IgnoreCompare]
        public Field<string> Map { get; protected set; }

        public override bool HasContent
        {
            get
            {
                // Zero on either axis counts as empty, so (0, 45) gives false, and so does (10,
                // 200) because 200 exceeds 180; (90, -180) gives true.
                return (Longitude.Value != 0) && 
                    (Latitude.Value != 0) &&
                    (Longitude.Value <= MAX_LONGTITUDE) && 
                    (Longitude.Value >= -MAX_LONGTITUDE) &&
                    (Latitude.Value <= MAX_LATITUDE) &&
                    (Latitude.Value >= -MAX_LATITUDE); 
            }
        }

        public double? PositionLongitude
        {
            // Null only when the field object is missing; a stored 0 is still returned as 0.
            get { return (Longitude == null ? null : new double?(Longitude.Value)); }
        }

        public double? PositionLatitude
        {
            get { return (Latitude == null ? null : new double?(Latitude.Value)); }
        }

        public bool IsLocationValid
        {
            // Checks only that both field objects exist, so it can be true where HasContent is
            // false, for example at (0, 0).
            get { return this.PositionLongitude != null && this.PositionLatitude != null; }
        }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Only the two coordinates form the unique set; elevation and the text fields are left
            // out.
            yield return new KeyValuePair<string, IField>("Longitude", Longitude);
            yield return new KeyValuePair<string, IField>("Latitude", Latitude);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach ( var f in base.GetFields() ) 
                yield return f;

            yield return new KeyValuePair<string, IField>("Longitude", Longitude);
            yield return new KeyValuePair<string, IField>("Latitude", Latitude);
            yield return new KeyValuePair<string, IField>("Elevation", Elevation);
            yield return new KeyValuePair<string, IField>("Comment", Comment);
            yield return new KeyValuePair<string, IField>("PositionAddress", PositionAddress);
            yield return new KeyValuePair<string, IField>("Map", Map);
        }

        public override string ToString()
        {
            // Latitude comes first: latitude 32.1 and longitude 34.8 give "(32.100000,
            // 34.800000)".
            return string.Format("({0}, {1})", ToDegrees(Latitude.Value), ToDegrees(Longitude.Value));
        }

        public static string ToDegrees(double d)
        {
            // The invariant culture keeps '.' as the decimal separator whatever the machine's
            // locale is.
            return string.Format(CultureInfo.InvariantCulture, "{0:0.000000}", d);
        }

        public System.Windows.Point ToPoint()
        {
            // X is latitude and Y is longitude.
            return new System.Windows.Point(Latitude.Value, Longitude.Value);
        }
    }
}
