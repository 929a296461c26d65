using System;
using System.Linq;
using Data.Analytics;
using Data.EntityKey;
using Data.Files;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using Utils.Types;
using Xunit;

namespace Data.Tests
{
    public class EntityKeyTests
    {
        private static InstantMessage Im(string body, DeletedState deleted)
        {
            var im = new InstantMessage { Deleted = deleted };
            im.Body.Value = body;
            im.TimeStamp.Value = new TimeStamp(new DateTimeOffset(2021, 5, 1, 12, 0, 0, TimeSpan.Zero));
            im.From.Value = new Party("bob", PartyRole.From);
            return im;
        }

        [Fact]
        public void RecordsWithTheSameIdentityGetEqualKeysWhateverTheirOtherFields()
        {
            var a = Im("hello", DeletedState.Intact);
            var b = Im("hello", DeletedState.Intact);
            b.Status.Value = MessageStatus.Read;

            Assert.Equal(a.GetEntityKey(), b.GetEntityKey());
            Assert.True(b.EqualsByKey(a.GetEntityKey()));
            Assert.NotEqual(a.GetEntityKey(), Im("bye", DeletedState.Intact).GetEntityKey());
            Assert.False(Im("hello", DeletedState.Deleted).EqualsByKey(a.GetEntityKey()));
            Assert.Equal("From", a.GetEntityKey().InnerEntityKeys.Single().FieldName);
        }

        [Fact]
        public void AKeyStaysTheSameWhenTheTimeIsShownInAnotherZone()
        {
            var im = Im("hello", DeletedState.Intact);
            var key = im.GetEntityKey();
            im.TimeStamp.Value.ShiftToTimeZone(TimeZoneInfo.CreateCustomTimeZone("UTC+3", TimeSpan.FromHours(3), "UTC+3", "UTC+3"), false);
            Assert.Equal(key, im.GetEntityKey());
        }

        [Fact]
        public void NodeAndBookmarkKeysFollowTheNodeAndMurmurHashIsStable()
        {
            var fs = new FileSystem("fs");
            var file = new Node("a.txt", NodeType.File);
            fs.Children.Add(file);
            var same = new Node("a.txt", NodeType.File);
            new FileSystem("fs").Children.Add(same);

            Assert.Equal(file.GetEntityKey(), same.GetEntityKey());
            file.IsCarved = true;
            Assert.NotEqual(file.GetEntityKey(), same.GetEntityKey());

            var bookmark = new EntityBookmark { Entity = same, Name = "b" };
            Assert.Equal(same.GetEntityKey().HashCode, bookmark.GetEntityKey().HashCode);
            Assert.IsType<SessionEntityBookmarkType>(bookmark.GetEntityKey().Type);

            Assert.Equal(MurmurHash2.GetHashCode("[a.txt]"), MurmurHash2.GetHashCode("[a.txt]"));
            Assert.NotEqual(MurmurHash2.GetHashCode("[a.txt]"), MurmurHash2.GetHashCode("[a.txu]"));
            // The 32-bit MurmurHash2 of "abc" with seed 0.
            Assert.Equal(0x13577c9bu, new MurmurHash2().Hash(System.Text.Encoding.ASCII.GetBytes("abc"), 0));
        }
    }

    public class AnalyticsTests
    {
        private static Call CallWith(string number)
        {
            var call = new Call();
            call.Parties.Add(new Party(number, PartyRole.To));
            return call;
        }

        [Fact]
        public void EachContactGetsTheActivityOfItsNumbersAndTheRestStaysUnattributed()
        {
            AnalyticsHelper.PhoneDigitsFromEnd = 9;
            var store = TestStore.NewProject().DataStore;
            var contact = new Contact();
            contact.Name.Value = "Dana";
            contact.Entries.Add(new PhoneNumber("+972 54-123-4567"));
            var sms = new SMS();
            sms.Parties.Add(new Party("0541234567", PartyRole.From));
            store.Models.AddRange(new Model[] { contact, CallWith("054 123 4567"), CallWith("+972541234567"), CallWith("0509999999"), sms });

            AnalyticsHelper.CreateActivities(store);

            var dana = store.AnalyticsActivities.Single(a => a.Contact == contact);
            Assert.Equal(3, dana.PhoneCount);
            var stranger = store.AnalyticsActivities.Single(a => a.Contact == null);
            Assert.Equal(1, stranger.PhoneCount);
            Assert.Same(dana, store.AnalyticsActivities.First());
        }

        [Fact]
        public void PhonesCompareByTheirEndings()
        {
            AnalyticsHelper.PhoneDigitsFromEnd = 9;
            var comparer = new PhoneComparer();

            Assert.True(comparer.Equals("972541234567", "0541234567"));
            Assert.Equal(comparer.GetHashCode("972541234567"), comparer.GetHashCode("541234567"));
            Assert.False(comparer.Equals("0541234567", "0541234568"));
            Assert.False(comparer.Equals(null, "1"));
            Assert.True(comparer.Equals(null, null));
        }
    }
}
