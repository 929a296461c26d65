namespace Data.Models
{
    using System.Collections.Generic;
    using Data.Fields;
    using Utils.Types;

    /// <summary>
    /// Describes a web browser bookmark.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("Source,Path")]
    public class WebBookmark : TimeLineModel
    {
        /// <summary>
        /// Gets the title of the visited web page referenced in the bookmark.
        /// </summary>
        public Field<string> Title { get; protected set; }

        /// <summary>
        /// Gets the URL of the web page referenced by the current bookmark.
        /// </summary>
        public Field<string> Url { get; protected set; }

        /// <summary>
        /// Gets the date and time when the web page referenced by the current bookmark was last visited.
        /// </summary>
        public Field<Utils.Types.TimeStamp> LastVisited { get; protected set; }

        /// <summary>
        /// Gets the number of times the referenced web page was visited.
        /// </summary>
        public Field<int> VisitCount { get; protected set; }

        /// <summary>
        /// Gets the path to the location of the bookmark.
        /// </summary>
        public Field<string> Path { get; protected set; }

        /// <summary>
        /// Gets the date and time when the bookmark was created.
        /// </summary>
        public Field<Utils.Types.TimeStamp> TimeStamp { get; protected set; }

        /// <summary>
        /// Gets the name of the source app that logged the bookmark.
        /// </summary>
        public Field<string> Source { get; protected set; }

        /// <summary>
        /// Supplies a list of this model's uniquely identifiable fields to the base model.
        ///             This record matching is used to collapse multiple instances of the same record from different node sources.
        /// </summary>
        /// <returns>
        /// The field/title collection of fields
        /// </returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Title, Path and Source are not in the match key, so bookmarks that differ only in
            // those collapse into one record.
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("LastVisited", LastVisited);
            yield return new KeyValuePair<string, IField>("Url", Url);
            yield return new KeyValuePair<string, IField>("VisitCount", VisitCount);
        }

        /// <summary>
        /// Gets all of the non-hidden fields from this model. This is used in reporting and selective column views.
        /// </summary>
        /// <returns>All publicly visible fields to the end user.</returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            // Base fields come first, so the bookmark columns always follow the shared ones.
            foreach (var f in base.GetFields())
            {
                yield return f;
            }

            // This display order differs from the matching order above, and neither depends on the
            // other.
            yield return new KeyValuePair<string, IField>("Title", Title);
            yield return new KeyValuePair<string, IField>("Url", Url);
            yield return new KeyValuePair<string, IField>("LastVisited", LastVisited);
            yield return new KeyValuePair<string, IField>("VisitCount", VisitCount);
            yield return new KeyValuePair<string, IField>("Path", Path);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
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
            switch (field)
            {
                // A bookmark is placed on the timeline by its creation time, TimeStamp, not by
                // LastVisited as VisitedPage is.
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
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
                    return TimeStamp.Value;
                case TimeLineFields.TableDescription:
                // Table and graphic views both show the title.
                case TimeLineFields.GraphicDescription:
                    return Title.Value;
                case TimeLineFields.Direction:
                    // Direction is the name string of Unknown, because a bookmark has no
                    // direction.
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // A bookmark has no party, so Party is null rather than an empty list.
                    return null;
                default:
                    return base.GetTimeLineFieldValue(field);
            }
        }
    }
}
