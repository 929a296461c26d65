using System;
using Data;
using Data.Files;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Data.Models.TelephonyModels;
using Data.Store;
using Microsoft.Practices.Prism.Events;
using Services.Licensing;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;

// The licence service and the event aggregator live in the static service registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ContactsXref.Tests
{
    public class ContactsXrefTests
    {
        private static DataStore NewStore()
        {
            if (ServiceManager.Get<IEventAggregator>() == null)
                ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
            return new ProjectState(Guid.NewGuid()).DataStore;
        }

        private static Contact NewContact(string name, DeletedState deleted, params ContactEntry[] entries)
        {
            var contact = new Contact { Deleted = deleted };
            contact.Name.Value = name;
            foreach (var entry in entries)
                contact.Entries.Add(entry);
            return contact;
        }

        private static Call NewCall(params string[] identifiers)
        {
            var call = new Call();
            foreach (var identifier in identifiers)
                call.Parties.Add(new Party(identifier, PartyRole.From));
            return call;
        }

        [Fact]
        public void RunIsRefusedUnderTheReaderLicenceAndTouchesNoRecord()
        {
            ServiceManager.Register<ILicenseService>(() => ReaderLicenseService.Instance);
            var store = NewStore();
            store.Models.Add(NewContact("Alice", DeletedState.Intact, new PhoneNumber("5551234567")));
            var call = NewCall("5551234567");
            store.Models.Add(call);

            var plugin = new ContactsXrefPlugin();
            plugin.Init(store, null, null);

            Assert.Throws<PluginFeatureNotAllowedException>(() => plugin.Run());
            Assert.Null(call.Parties[0].Name.Value);
        }

        [Fact]
        public void PartiesGetTheNameOfTheContactWhoseNumberEmailOrUserIdTheyCarry()
        {
            var store = NewStore();
            store.Models.AddRange(new Model[]
            {
                NewContact("Alice", DeletedState.Intact, new PhoneNumber("+49 (30) 1234-567"), new EmailAddress("Alice@Mail.test")),
                NewContact("Bob", DeletedState.Intact, new UserID("bob99"), new EmailAddress("15550001111@sms.test")),
            });
            var call = NewCall("030 1234567", "alice@mail.test ", "bob99", "5550001111", "nobody");
            var named = NewCall("0301234567");
            named.Parties[0].Name.Value = "Boss";
            store.Models.AddRange(new Model[] { call, named });

            var xref = new ContactsCrossReference();
            xref.BuildContactsCollections(store.Models.GetCollection<Contact>());
            xref.FindCallsCrossRefs(store.Models.GetCollection<Call>());

            var parties = call.Parties;
            // A local number finds the full one that ends with it; emails ignore case and spaces;
            // a number is also found in the email address that starts with it.
            Assert.Equal(new[] { "Alice", "Alice", "Bob", "Bob", null }, new[] { parties[0].Name.Value, parties[1].Name.Value, parties[2].Name.Value, parties[3].Name.Value, parties[4].Name.Value });
            Assert.True(parties[0].Name.IsInferred);
            Assert.Equal("Boss", named.Parties[0].Name.Value);
            Assert.False(named.Parties[0].Name.IsInferred);
        }

        [Fact]
        public void TheLongestMatchingNumberWinsAndAnIntactContactBeatsADeletedOne()
        {
            var xref = new ContactsCrossReference();
            xref.BuildContactsCollections(new[]
            {
                NewContact("Local", DeletedState.Intact, new PhoneNumber("555-1234")),
                NewContact("Full", DeletedState.Intact, new PhoneNumber("415 555 1234")),
                NewContact("Old", DeletedState.Deleted, new EmailAddress("carol@mail.test")),
                NewContact("Carol", DeletedState.Intact, new EmailAddress("carol@mail.test")),
            });
            var sms = new SMS();
            sms.Parties.Add(new Party("+1 415 555 1234", PartyRole.From));
            sms.Parties.Add(new Party("555 1234", PartyRole.To));
            sms.Parties.Add(new Party("carol@mail.test", PartyRole.To));
            sms.Parties.Add(new Party("12", PartyRole.To));

            xref.FindSMSCrossRefs(new[] { sms });

            Assert.Equal("Full", sms.Parties[0].Name.Value);
            Assert.Equal("Local", sms.Parties[1].Name.Value);
            Assert.Equal("Carol", sms.Parties[2].Name.Value);
            // Numbers shorter than four digits are never looked up.
            Assert.Null(sms.Parties[3].Name.Value);
        }

        [Fact]
        public void OnAnEqualOverlapTheNumberWithFewerExtraDigitsWins()
        {
            var xref = new ContactsCrossReference();
            xref.BuildContactsCollections(new[]
            {
                NewContact("Far", DeletedState.Intact, new PhoneNumber("12 555 1234")),
                NewContact("Near", DeletedState.Intact, new PhoneNumber("9 555 1234")),
            });
            var sms = new SMS();
            sms.Parties.Add(new Party("555 1234", PartyRole.From));

            xref.FindSMSCrossRefs(new[] { sms });

            Assert.Equal("Near", sms.Parties[0].Name.Value);
        }

        [Fact]
        public void CallsAndCellTowersAreNamedFromTheirMobileCountryAndNetworkCodes()
        {
            var store = NewStore();
            Func<string, string, Call> call = (mcc, mnc) =>
            {
                var c = new Call();
                c.CountryCode.Value = mcc;
                c.NetworkCode.Value = mnc;
                return c;
            };
            var known = call("202", "01");
            var countryOnly = call("202", "999");
            var named = call("202", "01");
            named.NetworkName.Value = "Home network";
            var unknown = call("x", "01");
            var tower = new Location();
            tower.Category.Value = "Cell-Tower";
            tower.Description.Value = "Serving cell MCC=202 MNC=5 LAC=17";
            var place = new Location();
            place.Category.Value = "Visit";
            place.Description.Value = "MCC=202 MNC=5";
            store.Models.AddRange(new Model[] { known, countryOnly, named, unknown, tower, place });

            var xref = new MccMncCrossReference();
            xref.FindCallMccMncCrossRefs(store.Models.GetCollection<Call>());
            xref.FindCellTowerMccMnc(store.Models.GetCollection<Location>());

            Assert.Equal("Cosmote (Greece)", known.NetworkName.Value);
            Assert.True(known.NetworkName.IsInferred);
            Assert.Equal("Unknown network (Greece)", countryOnly.NetworkName.Value);
            Assert.Equal("Home network", named.NetworkName.Value);
            Assert.Null(unknown.NetworkName.Value);
            Assert.Equal("Vodafone (Greece)", tower.Name.Value);
            Assert.True(tower.Name.IsInferred);
            Assert.Null(place.Name.Value);
        }

        [Fact]
        public void UnnamedWifiLocationsTakeTheSsidOfTheNetworkWithTheirMacAddress()
        {
            Func<string, string, DeletedState, WirelessNetwork> network = (bssid, ssid, deleted) =>
            {
                var wn = new WirelessNetwork { Deleted = deleted };
                wn.BSSId.Value = bssid;
                wn.SSId.Value = ssid;
                return wn;
            };
            Func<string, string, Location> location = (category, description) =>
            {
                var l = new Location();
                l.Category.Value = category;
                l.Description.Value = description;
                return l;
            };
            var xref = new MacAddressCrossReference();
            xref.CollectMacAddresses(new[]
            {
                network("00:11:22:aa:bb:cc", "OldName", DeletedState.Deleted),
                network("001122AABBCC", "HomeNet", DeletedState.Intact),
                network("de-ad-be-ef-00-01", null, DeletedState.Intact),
                network("DE:AD:BE:EF:00:01", "Cafe", DeletedState.Intact),
            });
            var home = location("WLAN hotspot", "BSSID 00-11-22-AA-BB-CC seen");
            var cafe = location("WiFi", "deadbeef0001");
            var cell = location("Cell tower", "00:11:22:aa:bb:cc");

            xref.FindLocationCrossRefs(new[] { home, cafe, cell });

            Assert.Equal("HomeNet", home.Name.Value);
            Assert.True(home.Name.IsInferred);
            Assert.Equal("Cafe", cafe.Name.Value);
            Assert.Null(cell.Name.Value);
        }
    }
}
