/*
 * Describes a browser cookie as a timeline model with its name, value, domain, path and three
 * timestamps. GetUniqueFields and GetFields both cover all seven of its own fields; GetFields puts
 * the base class's fields first. On the timeline a cookie is placed by CreationTime and described
 * by Domain. Its direction is always Unknown and it has no parties.
 */
using System.Collections.Generic;
using Data.Fields;
using Utils.Types;
using Data.ModelAttributes;

namespace Data.Models
{
    [Model(false)]
    public class Cookie : TimeLineModel
    {
        #region Model Fields and Properties

        public Field<string> Name { get; protected set; }
        public Field<string> Value { get; protected set; }
        public Field<string> Domain { get; protected set; }
        public Field<string> Path { get; protected set; }
        public Field<TimeStamp> CreationTime { get; protected set; }
        public Field<TimeStamp> LastAccessTime { get; protected set; }
        public Field<TimeStamp> Expiry { get; protected set; }

        #endregion

        #region Model entry methods

        /// <summary>
        /// Every field declared here is in this set, in a different order from GetFields.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("CreationTime", CreationTime);
            yield return new KeyValuePair<string, IField>("LastAccessTime", LastAccessTime);
            yield return new KeyValuePair<string, IField>("Expiry", Expiry);
            yield return new KeyValuePair<string, IField>("Path", Path);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Domain", Domain);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (KeyValuePair<string, IField> f in base.GetFields())
                yield return f;
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Domain", Domain);
            yield return new KeyValuePair<string, IField>("Path", Path);
            yield return new KeyValuePair<string, IField>("CreationTime", CreationTime);
            yield return new KeyValuePair<string, IField>("LastAccessTime", LastAccessTime);
            yield return new KeyValuePair<string, IField>("Expiry", Expiry);
        }

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                // These names must match the keys yielded by GetFields.
                case TimeLineFields.TimeStamp: return "CreationTime";
                case TimeLineFields.TableDescription: return "Domain";
                default: return base.GetTimeLineField(field);
            }
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp: return CreationTime.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription: return Domain.Value;
                case TimeLineFields.Direction: return TimeLineDirections.Unknown.ToString();
                // Returns null rather than an empty list, so callers reading parties must handle
                // null.
                case TimeLineFields.Party: return null;
            }
            // Slots not handled above fall back to the base implementation.
            return base.GetTimeLineFieldValue(field);
        }

        #endregion

    }
}
