using System.Collections.Generic;
using System.Linq;
using Data.Models;

namespace ReportBase.ReportSet
{
    /// <summary>
    /// The messages of one conversation, with everyone who took part in it.
    /// </summary>
    public class ConversationSetGroup : SetGroup<ExportedConversationItem>
    {
        public ConversationSetGroup(string name, IEnumerable<ExportedConversationItem> items, IEnumerable<Party> participants)
            : base(name, items.ToList(), -1, 0)
        {
            Participants = participants.ToList();
        }

        public IEnumerable<Party> Participants { get; private set; }
    }
}
