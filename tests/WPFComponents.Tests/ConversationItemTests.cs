using Data.Models;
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
    }
}
