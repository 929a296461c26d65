/*
 * Note is an outer timeline model for a note with a title, body, summary, source, creation and
 * modification times, an optional coordinate and street address, and attachments. GetFields
 * reports every field after the base ones, while GetUniqueFields reports only the two times, the
 * title and the body. The timeline methods map timeline slots to the Modification and Body fields
 * and their values, and defer other slots to the base class. The longitude and latitude properties
 * read through the attached Position model, and IsLocationValid depends on both.
 */
using Data.Fields;
using Data.Memory;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Services;
using System.Collections.Generic;
using System.Linq;
using Utils;
using Utils.Types;

namespace Data.Models
{
    [Model(false)]
    [CategorizeByProperties("Source")]
    public class Note : TimeLineModel, ILocation, IIdentifiable
    {
        public Field<string> Title { get; protected set; }
        public Field<string> Body { get; protected set; }
        public Field<string> Summary { get; protected set; }
        public Field<string> Source { get; protected set; }
        public SingleModelField<Coordinate> Position { get; protected set; }
        public SingleModelField<StreetAddress> Address { get; protected set; }
        public MultiModelField<Attachment> Attachments{ get; protected set; }
        public Field<TimeStamp> Creation { get; protected set; }
        public Field<TimeStamp> Modification { get; protected set; }
        public Field<string> PositionAddress { get; protected set; }

        public double? PositionLongitude 
        {
            get
            {
                // Null when no Coordinate is attached; otherwise whatever the coordinate's
                // Longitude field holds.
                return Position.Value == null ? (double?)null : Position.Value.Longitude.Value;
            }
        }

        public double? PositionLatitude
        {
            get
            {
                return Position.Value == null ? (double?)null : Position.Value.Latitude.Value;
            }
        }

        public bool IsLocationValid
        {
            // A location counts as valid only when a Coordinate is attached and both its longitude
            // and its latitude hold values.
            get { return PositionLongitude != null && PositionLatitude != null; }
        }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Creation", Creation);
            yield return new KeyValuePair<string, IField>("Modification", Modification);
            yield return new KeyValuePair<string, IField>("Title", Title);
            yield return new KeyValuePair<string, IField>("Body", Body);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            yield return new KeyValuePair<string, IField>("Title", Title);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("Summary", Summary);
            yield return new KeyValuePair<string, IField>("Creation", Creation);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Position", Position);
            yield return new KeyValuePair<string, IField>("PositionAddress", PositionAddress);
            yield return new KeyValuePair<string, IField>("Address", Address);
            yield return new KeyValuePair<string, IField>("Attachments", Attachments);
            yield return new KeyValuePair<string, IField>("Modification", Modification);
        }

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    // The modification time, not the creation time, places a note on the timeline,
                    // and Body supplies its table description.
                    return "Modification";
                case TimeLineFields.TableDescription:
                    return "Body";
            }
            // Slots not handled above, including GraphicDescription for the field name, fall to
            // the base class.
            return base.GetTimeLineField(field);
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return Modification.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return Body.Value;
                case TimeLineFields.Direction:
                    // A note has no direction or parties, so Direction is always Unknown and Party
                    // is null.
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    return null;
                case TimeLineFields.Attachments:
                    // An empty new list is returned when there are no attachments, so this slot
                    // never yields null.
                    return Attachments.HasContent ? Attachments.ToList() : new List<Attachment>();
                case TimeLineFields.Position:
                    // Position and PositionAddress are returned as the string forms of their
                    // fields.
                    return Position.ToString();
                case TimeLineFields.PositionAddress:
                    return PositionAddress.ToString();
            }
            return base.GetTimeLineFieldValue(field);
        }

        public override string __repr__()
        {
            // The Python representation is the same text as ToString.
            return ToString();
        }
    }
}
