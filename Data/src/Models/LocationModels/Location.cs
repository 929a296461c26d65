using System.Collections.Generic;
using Data.Fields;
using Data.Models.ContactModels;
using Services;
using Utils.Types;

namespace Data.Models.LocationModels
{
    /// <summary>
    /// A place the device was at or knew of: a position with its time, name and address, and what
    /// kind of fix it was. Locations are grouped by Category.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("Category")]
    public class Location : TimeLineModel, ILocation, IIdentifiable
    {
        public Location()
        {
        }

        /// <summary>
        /// A location at the given position.
        /// </summary>
        public Location(Coordinate position)
        {
            Position.Value = position;
        }

        public Field<string> Name { get; protected set; }
        public Field<string> Description { get; protected set; }
        public Field<TimeStamp> TimeStamp { get; protected set; }
        public SingleModelField<Coordinate> Position { get; protected set; }
        public SingleModelField<StreetAddress> Address { get; protected set; }
        public Field<string> Type { get; protected set; }
        public Field<string> Category { get; protected set; }
        public Field<string> Precision { get; protected set; }
        public Field<string> Confidence { get; protected set; }
        [IgnoreCompare]
        public Field<string> Map { get; protected set; }
        public Field<string> PositionAddress { get; protected set; }
        public Field<string> Source { get; protected set; }

        public double? PositionLongitude
        {
            get { return Position.Value == null ? (double?)null : Position.Value.Longitude.Value; }
        }

        public double? PositionLatitude
        {
            get { return Position.Value == null ? (double?)null : Position.Value.Latitude.Value; }
        }

        public bool IsLocationValid
        {
            get { return PositionLongitude != null && PositionLatitude != null; }
        }

        /// <summary>
        /// Time, position, name and address identify a location; how it was classified does not.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Position", Position);
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Address", Address);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Description", Description);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Position", Position);
            yield return new KeyValuePair<string, IField>("Address", Address);
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Precision", Precision);
            yield return new KeyValuePair<string, IField>("Confidence", Confidence);
            yield return new KeyValuePair<string, IField>("Map", Map);
            yield return new KeyValuePair<string, IField>("PositionAddress", PositionAddress);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Name";
            }
            return base.GetTimeLineField(field);
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return Name.HasContent ? Name.Value : Description.Value;
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    return null;
                case TimeLineFields.Position:
                    return Position.ToString();
                case TimeLineFields.PositionAddress:
                    return PositionAddress.ToString();
            }
            return base.GetTimeLineFieldValue(field);
        }

        public override string __repr__()
        {
            return ToString();
        }
    }
}
