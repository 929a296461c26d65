using System.Collections.Generic;
using Data.Fields;
using Utils.Types;

namespace Data.Models.LocationModels
{
    /// <summary>
    /// A trip: the locations passed, in order, from StartTime to EndTime. Journeys are grouped by
    /// Source.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("Source")]
    public class Journey : Model, ISupportTimeLine
    {
        public Field<string> Name { get; protected set; }
        public Field<TimeStamp> StartTime { get; protected set; }
        public Field<TimeStamp> EndTime { get; protected set; }
        public MultiModelField<Location> WayPoints { get; protected set; }
        public Field<string> Source { get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("StartTime", StartTime);
            yield return new KeyValuePair<string, IField>("EndTime", EndTime);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("WayPoints", WayPoints);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("StartTime", StartTime);
            yield return new KeyValuePair<string, IField>("EndTime", EndTime);
            yield return new KeyValuePair<string, IField>("WayPoints", WayPoints);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        /// <summary>
        /// The way points that have a time.
        /// </summary>
        public IEnumerable<TimeLineModel> TimeLineItems
        {
            get
            {
                foreach (Location location in WayPoints)
                {
                    if (location.IsTimeModel)
                        yield return location;
                }
            }
        }

        public override string __repr__()
        {
            return ToString();
        }
    }
}
