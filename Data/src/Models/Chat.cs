/*
 * Models a chat conversation as a collection of instant messages plus a start time, last-activity
 * time, participants and source. Two helper methods fill gaps from the messages.
 * SetTimesByMessages derives StartTime and LastActivity from the earliest and latest message
 * timestamps. SetParticipantsByMessages adds each sender and recipient that is not yet in
 * Participants. For the timeline, the chat itself is not an entry; it exposes those of its
 * messages that report IsTimeModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Utils.Types;
using Data.ModelAttributes;

namespace Data.Models
{
    [Model(false)]
    [CategorizeByProperties("Source")]
    public class Chat : Model, ISupportTimeLine
    {
        #region Model Fields and Properties

        /// <summary>
        /// A collection of Instant Messages.
        /// </summary>
        public MultiModelField<InstantMessage> Messages
        {
            get;
            protected set;
        }

        /// <summary>
        /// An identifying value for the chat. 
        /// </summary>
        public Field<string> Id
        {
            get;
            protected set;
        }

        /// <summary>
        /// The time the chat was started.
        /// </summary>
        public Field<TimeStamp> StartTime
        {
            get;
            protected set;
        }

        /// <summary>
        /// The time of the last acivity of the chat.
        /// </summary>
        public Field<TimeStamp> LastActivity
        {
            get;
            protected set;
        }

        /// <summary>
        /// The list of people who participated in the Chat.
        /// </summary>
        [ReportConverter("Data.DataConverters.V31To35FieldConverters.ConvertStringToParty,Data")]
        public MultiModelField<Party> Participants
        {
            get;
            protected set;
        }

        /// <summary>
        /// Describes where the chat was extracted from.
        /// </summary>
        public Field<string> Source
        {
            get;
            protected set;
        }

        #endregion

        #region Model entry methods

        /// <summary>
        /// Id is not in this set, although Messages and Participants are.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("StartTime", StartTime);
            yield return new KeyValuePair<string, IField>("LastActivity", LastActivity);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Messages", Messages);
            yield return new KeyValuePair<string, IField>("Participants", Participants);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (KeyValuePair<string, IField> f in base.GetFields())
                yield return f;
            
            yield return new KeyValuePair<string, IField>("Messages", Messages);
            yield return new KeyValuePair<string, IField>("Id", Id);
            yield return new KeyValuePair<string, IField>("StartTime", StartTime);
            yield return new KeyValuePair<string, IField>("LastActivity", LastActivity);
            yield return new KeyValuePair<string, IField>("Participants", Participants);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        /// <summary>
        /// Set the StartTime and LastActivity of the Chat by checking the Messages property.
        /// </summary>
        public void SetTimesByMessages()
        {
            // Nothing changes when both times are already set or when there are no messages, even
            // if one time is still empty.
            if ((StartTime.HasContent && LastActivity.HasContent) || (Messages.Count == 0))
                return;

            // Null means no timestamped message has been seen yet.
            TimeStamp dateTimeEarliest = null;
            TimeStamp dateTimeLatest = null;

            foreach (InstantMessage message in this.Messages)
            {
                // Messages without a timestamp are skipped and cannot affect either time.
                if (message.TimeStamp.HasContent)
                {
                    if (!StartTime.HasContent)
                    {
                        if ((dateTimeEarliest == null) || (message.TimeStamp.Value.CompareTo(dateTimeEarliest) < 0))
                        {
                            dateTimeEarliest = message.TimeStamp.Value;
                        }
                    }

                    if (!LastActivity.HasContent)
                    {
                        if ((dateTimeLatest == null) || (message.TimeStamp.Value.CompareTo(dateTimeLatest) > 0))
                        {
                            dateTimeLatest = message.TimeStamp.Value;
                        }
                    }
                }
            }

            if (!StartTime.HasContent)
            {
                // A preset LastActivity earlier than every message becomes the start, which keeps
                // the start from falling after the last activity. Example: LastActivity 10:00 and
                // messages at 11:00 and 12:00 give StartTime 10:00.
                dateTimeEarliest = ((LastActivity.HasContent) && (LastActivity.Value.CompareTo(dateTimeEarliest) < 0)) ? LastActivity.Value : dateTimeEarliest;

                // With no timestamped messages StartTime stays empty.
                if (dateTimeEarliest != null)
                {
                    StartTime.Value = dateTimeEarliest;
                }
            }

            if (!LastActivity.HasContent)
            {
                // This runs after StartTime may have been set above, so it sees the new value.
                // Example: StartTime preset to 15:00 and messages at 11:00 and 12:00 give
                // LastActivity 15:00.
                dateTimeLatest = (StartTime.HasContent && (StartTime.Value.CompareTo(dateTimeLatest) > 0)) ? StartTime.Value : dateTimeLatest;

                if (dateTimeLatest != null)
                {
                    LastActivity.Value = dateTimeLatest;
                }
            }
        }

        public void SetParticipantsByMessages()
        {
            // Seeded with the identifiers already present, so existing participants are not added
            // again. Duplicates are detected only by Identifier value.
            List<string> participantIDs = new List<string>();

            foreach (Party participant in this.Participants)
            {
                // Null participant entries are ignored.
                if (participant != null)
                {
                    participantIDs.Add(participant.Identifier.Value);
                }
            }

            foreach (InstantMessage message in this.Messages)
            {
                if ((message.From.Value != null) && !participantIDs.Contains(message.From.Value.Identifier.Value))
                {
                    // A new general Party is built from the sender's identifier and name; the
                    // message's own Party object is not added.
                    this.Participants.Add(Party.MakeGeneral(message.From.Value.Identifier, message.From.Value.Name));
                    // Recording the identifier stops later messages from the same sender being
                    // added again. Example: two messages from A to B add A and B once each.
                    participantIDs.Add(message.From.Value.Identifier.Value);
                }

                // Recipients are handled the same way as senders, skipping null entries.
                foreach (Party participant in message.To)
                {
                    if ((participant != null) && (!participantIDs.Contains(participant.Identifier.Value)))
                    {
                        this.Participants.Add(Party.MakeGeneral(participant.Identifier, participant.Name));
                        participantIDs.Add(participant.Identifier.Value);
                    }
                }
            }
        }

        public override string __repr__()
        {
            return ToString();
        }

        #endregion

        #region ISupportTimeLine Members

        /// <summary>
        /// Evaluated lazily on each enumeration. A null Messages yields nothing.
        /// </summary>
        public IEnumerable<TimeLineModel> TimeLineItems
        {
            get
            {
                if (Messages != null)
                    foreach (Model m in Messages)
                    {
                        // The cast relies on every item being an InstantMessage, as the field's
                        // type parameter states.
                        InstantMessage im = (InstantMessage)m;
                        // Only messages flagged as time models appear on the timeline.
                        if (im.IsTimeModel)
                            yield return im;
                    }
            }
        }

        #endregion
    }
}
