using Data.Models.ContactModels;
using WPFComponents.ModelPresenter;
using Xunit;

namespace WPFComponents.Tests
{
    public class MultiFieldVMTests
    {
        [Fact]
        public void AnEditedValueOfAMultiValuedFieldIsShownAfterRefresh()
        {
            var account = new UserAccount();
            account.Notes.Add("first");
            account.Notes.Add("second");
            var notes = new MultiFieldVM("Notes", account.Notes);

            account.Notes[0].Value = "changed";
            notes.Refresh();

            Assert.Equal("changed\nsecond", notes.InstanceValue);
        }
    }
}
