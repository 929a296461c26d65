/*
 * Models a mail message as a timeline entry with folder, status, parties, subject, body, time,
 * priority, attachments and source. GetUniqueFields picks seven of these, and GetFields yields the
 * base fields first and then all twelve. GetTimeLineFieldValue takes the time and the body
 * directly, works out the direction from the folder name's prefix, and builds the party text from
 * the From, To, Cc and Bcc parties that have content. Email extends the message with an Account
 * field and is categorized by account and folder.
 */
using System;
using Data.Fields;
using System.Collections.Generic;
using System.Collections;
using Utils.Collections;
using System.Linq;
using Utils;
using System.Net.Mail;
using Data.ModelAttributes;
using Utils.Types;
using Common.Resources;

namespace Data.Models
{
    public class MailMessage : TimeLineModel, IMessage
    {
        /// <summary>
        /// Folder where email data was found
        /// </summary>
        public Field<string> Folder { get; protected set; }

        /// <summary>
        /// Message Status (Sent, Offline, Read, etc.)
        /// </summary>
        public Field<MessageStatus> Status { get; protected set; }
        
        /// <summary>
        /// Sender
        /// </summary>
        [ReportConverter("Data.DataConverters.V31To35FieldConverters.ConvertStringToParty,Data")]
        public SingleModelField<Party> From { get; protected set; }

        /// <summary>
        /// Recipients
        /// </summary>
        [ReportConverter("Data.DataConverters.V31To35FieldConverters.ConvertStringToParty,Data")]
        public MultiModelField<Party> To { get; protected set; }

        /// <summary>
        /// Carbon Copy Recipients
        /// </summary>
        [ReportConverter("Data.DataConverters.V31To35FieldConverters.ConvertStringToParty,Data")]
        public MultiModelField<Party> Cc { get; protected set; }

        /// <summary>
        /// Blind Carbon Copy Recipients
        /// </summary>
        [ReportConverter("Data.DataConverters.V31To35FieldConverters.ConvertStringToParty,Data")]
        public MultiModelField<Party> Bcc { get; protected set; }

        /// <summary>
        /// Message Subject
        /// </summary>
        public Field<string> Subject { get; set; }

        /// <summary>
        /// Message Body
        /// </summary>
        public Field<string> Body { get; protected set; }

        /// <summary>
        /// Time when the mail was sent
        /// </summary>
        public Field<TimeStamp> TimeStamp { get; protected set; }

        /// <summary>
        /// Message Priority
        /// </summary>
        public Field<MailPriority> Priority { get; protected set; }

        /// <summary>
        /// Attachemnts contained in the message
        /// </summary>
        public MultiModelField<Attachment> Attachments { get; protected set; }

        /// <summary>
        /// A string field, unrelated to DataField's memory-range Source.
        /// </summary>
        public Field<string> Source { get; protected set; }

        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Folder, Status, Priority, Attachments and Source are left out of the unique set.
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Subject", Subject);
            yield return new KeyValuePair<string, IField>("From", From);
            yield return new KeyValuePair<string, IField>("To", To);
            yield return new KeyValuePair<string, IField>("Cc", Cc);
            yield return new KeyValuePair<string, IField>("Bcc", Bcc);
            yield return new KeyValuePair<string, IField>("Body", Body);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Folder", Folder);
            yield return new KeyValuePair<string, IField>("Status", Status);
            yield return new KeyValuePair<string, IField>("From", From);
            yield return new KeyValuePair<string, IField>("To", To);
            yield return new KeyValuePair<string, IField>("Cc", Cc);
            yield return new KeyValuePair<string, IField>("Bcc", Bcc);
            yield return new KeyValuePair<string, IField>("Subject", Subject);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Priority", Priority);
            yield return new KeyValuePair<string, IField>("Attachments", Attachments);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        static Func<Party, bool> partyHasContent = p => p.HasContent;
        /// <summary>
        /// The identifier and the name are joined by a space only when the identifier has content:
        /// "a@b" with "Ann" gives "a@b Ann", and an empty identifier gives just "Ann".
        /// </summary>
        static Func<Party, string> partyText = (i) => string.Format("{0}{1}{2}", i.Identifier, i.Identifier.HasContent ? " " : "", i.Name);

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp: return "TimeStamp";
                // Names the same Body field whose value is returned for both descriptions.
                case TimeLineFields.TableDescription: return "Body";
                default: return base.GetTimeLineField(field);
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
                    return this.Body.Value;

                case TimeLineFields.Direction:
                    // A missing folder or folder value gives Unknown before any prefix test runs.
                    if (Folder == null || Folder.Value == null)
                        return TimeLineDirections.Unknown.ToString();

                    // StartsWith is case-sensitive, so "Inbox/Work" gives Incoming but "inbox"
                    // falls through to Unknown; "Sent Items" gives Outgoing.
                    if (Folder.Value.StartsWith("Inbox"))
                        return TimeLineDirections.Incoming.ToString();
                    if (Folder.Value.StartsWith("Outgoing") || Folder.Value.StartsWith("Outbox") || Folder.Value.StartsWith("Sent"))
                        return TimeLineDirections.Outgoing.ToString();
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // One entry per role that has content; the From line uses the same layout as
                    // partyText, with the localized "GlobalFrom" label.
                    var partIds = new List<string>();
                    if(From.HasContent)
                        partIds.Add(string.Format("{0}: {1}{2}{3}", ResourceService.GetString("GlobalFrom"), From.Value.Identifier, From.Value.Identifier.HasContent ? " " : "", From.Value.Name));

                    if (To.HasContent)
                    {
                        // Parties are read recursively, those without content are dropped, and the
                        // rest are formatted and later joined with newlines into one entry.
                        var tos = To.GetValues<Party>(true).Where(partyHasContent).Select(partyText).ToList();

                        // The header is added only if a party survives the filter, so a To field
                        // whose parties are all empty adds nothing.
                        if (tos.Count > 0)
                            partIds.Add(string.Format("{0}: {1}", ResourceService.GetString("GlobalTo"), string.Join("\n", tos)));
                    }

                    if (Cc.HasContent)
                    {
                        var ccs = Cc.GetValues<Party>(true).Where(partyHasContent).Select(partyText).ToList();

                        if (ccs.Count > 0)
                            partIds.Add(string.Format("Cc: {0}", string.Join("\n", ccs)));
                    }

                    if (Bcc.HasContent)
                    {
                        var bccs = Bcc.GetValues<Party>(true).Where(partyHasContent).Select(partyText).ToList();

                        if (bccs.Count > 0)
                            partIds.Add(string.Format("Bcc: {0}", string.Join("\n", bccs)));
                    }

                    // Returns a List of strings, not one string; it is empty when no party has
                    // content.
                    return partIds;
                case TimeLineFields.Attachments:
                    // Returns a new list in both cases: a copy of the attachments, or an empty
                    // list.
                    return this.Attachments.Count > 0 ? this.Attachments.ToList() : new List<Attachment>();
                default: return base.GetTimeLineFieldValue(field);
            }
        }

        public override string __repr__()
        {
            return this.ToString();
        }
    }

    /// <summary>
    /// Categorized by Account and Folder; it adds Account after all MailMessage fields and keeps
    /// the inherited unique set.
    /// </summary>
    [Model(false), CategorizeByProperties("Account,Folder")]
    public class Email : MailMessage
    {
        public Field<string> Account { get; protected set; }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("Account", Account);
        }
    }
}
