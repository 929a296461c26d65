/*
 * Models a file shared between parties on a timeline, with a caption, source, type, time stamp,
 * content node, an owner, responders and comments that are instant messages. GetFields lists all
 * eight after the base fields, and the timeline methods map the timestamp and description slots to
 * TimeStamp and Caption. The party slot gathers identifiers from the owner and from the senders
 * and recipients of every comment.
 */
using System;
using System.Collections.Generic;
using Data.Fields;
using Utils.Types;

namespace Data.Models
{
    public class SharedFile : TimeLineModel
    {
        #region Fields

        public Field<string> Caption
        {
            get;
            protected set;
        }

        public Field<string> Source
        {
            get;
            protected set;
        }

        public Field<FileType> Type
        {
            get;
            protected set;
        }

        public Field<TimeStamp> TimeStamp
        {
            get;
            protected set;
        }

        public NodeField Content
        {
            get;
            protected set;
        }

        public SingleModelField<Party> Owner
        {
            get;
            protected set;
        }

        public MultiModelField<Party> Responders
        {
            get;
            protected set;
        }

        public MultiModelField<InstantMessage> Comments
        {
            get;
            protected set;
        }

        #endregion


        #region Model properties

        /// <summary>
        /// Get the fields of this model
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            yield return new KeyValuePair<string, IField>("Caption", Caption);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Content", Content);
            yield return new KeyValuePair<string, IField>("Owner", Owner);
            yield return new KeyValuePair<string, IField>("Responders", Responders);
            yield return new KeyValuePair<string, IField>("Comments", Comments);
        }

        /// <summary>
        /// Return the time line property of this model( for choosing specific property for the time lin - description for example )
        /// </summary>
        /// <param name="field"></param>
        /// <returns>The property for the time line</returns>
        public override string GetTimeLineField(TimeLineFields field)
        {
            // The names returned here match keys yielded by GetFields, which lets a comparer find
            // the timestamp field by name. Only the table description is mapped to Caption; other
            // slots fall through to the base.
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Caption";
                default:
                    return base.GetTimeLineField(field);
            }
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return this.TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return this.Caption.Value;
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // Builds a list of identifiers in order: the owner first, then each comment's
                    // sender and its recipients. Duplicates are kept, so an owner A with one
                    // comment from B to A and C yields A, B, A, C.
                    List<string> parties = new List<string>();

                    // Only a missing owner is skipped here. Unlike the checks on comments, an
                    // owner whose identifier is empty still adds that value.
                    if (Owner.Value != null)
                    {
                        parties.Add(Owner.Value.Identifier.Value);
                    }

                    foreach (InstantMessage comment in Comments)
                    {
                        // A sender is added only if one is present and its identifier is neither
                        // null nor empty.
                        if (comment.From.Value != null && !string.IsNullOrEmpty(comment.From.Value.Identifier.Value))
                        {
                            parties.Add(comment.From.Value.Identifier.Value);
                        }

                        foreach (Party p in comment.To)
                        {
                            if (!string.IsNullOrEmpty(p.Identifier.Value))
                            {
                                parties.Add(p.Identifier.Value);
                            }
                        }
                    }

                    // This slot returns a List<string>, while the other slots return single
                    // values. With no owner and no comments, the list is empty rather than null.
                    return parties;
                default:
                    return base.GetTimeLineFieldValue(field);
            }
        }

        /// <summary>
        /// A string representation of the shared file for debugging purposes
        /// </summary>
        /// <returns>A string representation of the shared file</returns>
        public override string __repr__()
        {
            return this.ToString();
        }

        #endregion


        #region Serialization

        /// <summary>
        /// Get the fields unique to this model used for identifying the model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Caption, source, type and time stamp together identify the shared file. Owner,
            // content and comments play no part in matching.
            yield return new KeyValuePair<string, IField>("Caption", Caption);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
        }

        #endregion
    }
}
