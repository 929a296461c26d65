using System.Linq;
using Data.Models;
using WPFComponents.MessageConversationView;
using WPFComponents.ModelPresenter;
using Xunit;

namespace WPFComponents.Tests
{
    public class ConversationItemTests
    {
        [Fact]
        public void AnSmsThatIsStillSendingIsShownAsOutgoing()
        {
            var sms = new SMS();
            sms.Status.Value = MessageStatus.Sending;
            var item = new ConversationItem(sms);

            item.SetRelativeDirection(item);

            Assert.Equal(ConversationMessageDirection.Outgoing, item.Direction);
        }

        [Fact]
        public void FindingAnSmsConversationByNumberLeavesTheSendersFormattedNumberAsItWas()
        {
            var sms = new SMS();
            sms.Parties.Add(new Party("+1 (555) 123", PartyRole.From));

            var conversation = new[] { sms }.GetConversationWith(sms, m => m.Parties, ComparePartyBy.Identifier, true).ToList();

            Assert.Same(sms, conversation.Single());
            Assert.Equal("+1 (555) 123", sms.Parties.Single().Identifier.Value);
        }
    }
}
