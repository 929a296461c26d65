namespace Data.Models
{
    using System.Collections.Generic;
    using Data.Fields;
    using Utils.Types;

    /// <summary>
    /// Describes a visited page, such as in a web bookmark.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("Source")]
    public class VisitedPage : TimeLineModel
    {
        /// <summary>
        /// Gets the title of the visited web page, such as in a web bookmark.
        /// </summary>
        public Field<string> Title { get; protected set; }

        /// <summary>
        /// Gets the URL of the visited web page, such as in a web bookmark.
        /// </summary>
        public Field<string> Url { get; protected set; }

        /// <summary>
        /// Gets the date and time when the web page was last visited, such as in a web bookmark.
        /// </summary>
        public Field<Utils.Types.TimeStamp> LastVisited { get; protected set; }

        /// <summary>
        /// Gets the number of times the web page is visited, such as in a web bookmark.
        /// </summary>
        public Field<int> VisitCount { get; protected set; }

        /// <summary>
        /// Gets the name of the source app that logged the visited page.
        /// </summary>
        public Field<string> Source { get; protected set; }

        /// <summary>
        /// Supplies a list of this model's uniquely identifiable fields to the base model.
        /// This record matching is used to collapse multiple instances of the same record from different node sources.
        /// </summary>
        /// <returns>The field/title collection of fields</returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // All five fields form the match key. Two visits that differ only in visit count or
            // title stay separate records.
            yield return new KeyValuePair<string, IField>("LastVisited", LastVisited);
            yield return new KeyValuePair<string, IField>("Url", Url);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("VisitCount", VisitCount);
            yield return new KeyValuePair<string, IField>("Title", Title);
        }

        /// <summary>
        /// Gets all of the non-hidden fields from this model. This is used in reporting and selective column views.
        /// </summary>
        /// <returns>All publicly visible fields to the end user.</returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            // Base fields are yielded first, so the fields below always follow the shared ones in
            // reports and column views.
            foreach (var f in base.GetFields())
            {
                yield return f;
            }

            // This display order is independent of the matching order above, and changing one
            // leaves the other alone.
            yield return new KeyValuePair<string, IField>("Title", Title);
            yield return new KeyValuePair<string, IField>("Url", Url);
            yield return new KeyValuePair<string, IField>("LastVisited", LastVisited);
            yield return new KeyValuePair<string, IField>("VisitCount", VisitCount);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        /// <summary>
        /// Gets the name of the field of the current object representing the specified time line field.
        /// </summary>
        /// <param name="field">The time line field.</param>
        /// <returns>
        /// The name of the field of the current object representing time line field <paramref name="field"/> . 
        /// </returns>
        /// <remarks>
        /// Also specifies the time line field for which the current object guarantees a non-null value.
        /// </remarks>
        public override string GetTimeLineField(TimeLineFields field)
        {
            // The returned names must equal property names used in GetFields, and must stay in
            // step with the values that GetTimeLineFieldValue returns.
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    // A visited page is placed on the timeline by its last visit, the only time it
                    // carries.
                    return "LastVisited";
                case TimeLineFields.TableDescription:
                    return "Title";
                default:
                    return base.GetTimeLineField(field);
            }
        }

        /// <summary>
        /// Gets the value of the time line field.
        /// </summary>
        /// <param name="field">The time line field.</param>
        /// <returns>The value.</returns>
        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return LastVisited.Value;
                case TimeLineFields.TableDescription:
                // Table and graphic views both show the title.
                case TimeLineFields.GraphicDescription:
                    return Title.Value;
                case TimeLineFields.Direction:
                    // Direction is returned as the enum member's name string, not as the enum
                    // value.
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // A visited page has no party, so Party is null rather than an empty list.
                    return null;
                default:
                    return base.GetTimeLineFieldValue(field);
            }
        }


        public override string __repr__()
        {
            return ToString();
        }
    }
}
