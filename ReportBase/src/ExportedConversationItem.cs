using System;
using Data.Fields;
using Data.Models;

namespace ReportBase
{
    /// <summary>
    /// Who sent a reported message of a conversation as seen from the device's owner.
    /// </summary>
    public enum ExportedConversationItemDirection
    {
        Unknown,
        Incoming,
        Outgoing
    }

    /// <summary>
    /// One message of a conversation as a conversation report lists it: the message, the
    /// participant who wrote it (ParticipantIndex numbers the participants from 1, 0 for none) and
    /// the participant's picture, if any.
    /// </summary>
    public class ExportedConversationItem
    {
        public ExportedConversationItem(Model data, Party participant, ExportedConversationItemDirection direction, int participantIndex, DataField profileImage = null)
        {
            Data = data;
            Participant = participant;
            Direction = direction;
            ParticipantIndex = participantIndex;
            ProfileImage = profileImage;
        }

        public Model Data { get; private set; }

        public Type ModelType
        {
            get { return Data.GetType(); }
        }

        public Party Participant { get; private set; }

        public ExportedConversationItemDirection Direction { get; private set; }

        public int ParticipantIndex { get; private set; }

        public DataField ProfileImage { get; private set; }
    }
}
