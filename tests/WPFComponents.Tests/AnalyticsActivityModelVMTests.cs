using Data.Models;
using Data.Models.ContactModels;
using WPFComponents.ModelPresenter;
using Xunit;

namespace WPFComponents.Tests
{
    public class AnalyticsActivityModelVMTests
    {
        [Fact]
        public void AnMmsMatchesTheContactWhoseNumberIsWrittenWithSeparators()
        {
            var contact = new Contact();
            contact.Entries.Add(new PhoneNumber("+972 54-123-4567"));
            var activity = new AnalyticsActivityModelVM(contact);
            var mms = new MMS();
            mms.From.Value = new Party("972541234567", PartyRole.From);

            Assert.True(activity.Matches(mms));
        }
    }
}
