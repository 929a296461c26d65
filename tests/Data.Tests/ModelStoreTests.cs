using System;
using System.Linq;
using Data.Files;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.LocationModels;
using Utils.Types;
using Xunit;

namespace Data.Tests
{
    public class ModelStoreTests
    {
        private static TimeStamp At(int hour)
        {
            return new TimeStamp(new DateTimeOffset(2020, 1, 1, hour, 0, 0, TimeSpan.Zero));
        }

        private static SMS Sms(int hour, string body)
        {
            var sms = new SMS();
            sms.TimeStamp.Value = At(hour);
            sms.Body.Value = body;
            sms.Parties.Add(Party.MakeFrom("555", null));
            return sms;
        }

        private static InstantMessage Im(int hour, string body)
        {
            var im = new InstantMessage();
            im.TimeStamp.Value = At(hour);
            im.Body.Value = body;
            im.From.Value = new Party("alice", PartyRole.From);
            return im;
        }

        [Fact]
        public void RecordsGoToOneCollectionPerTypeInTheirDefaultOrderAndCarvedOnesWaitInTempModels()
        {
            var store = TestStore.NewProject().DataStore;
            var carved = Sms(9, "carved");
            carved.CarveSource = new CarveSource("unallocated");

            store.Models.AddRange(new Model[] { Sms(8, "early"), Im(11, "late"), Sms(12, "late"), carved, Im(7, "early") });

            // SMS newest first, instant messages oldest first.
            Assert.Equal(new[] { "late", "early" }, store.Models.GetCollection<SMS>().Select(s => s.Body.Value));
            Assert.Equal(new[] { "early", "late" }, store.Models.GetCollection<InstantMessage>().Select(m => m.Body.Value));
            Assert.Same(carved, store.TempModels.GetCollection<SMS>().Single());
            Assert.Same(store.Models.GetCollection<SMS>(), store.Models.GetCollection<SMS>().First().ModelCollection);

            store.MergeTempModels();

            Assert.Equal(new[] { "late", "carved", "early" }, store.Models.GetCollection<SMS>().Select(s => s.Body.Value));
            Assert.Empty(store.TempModels.GetCollection<SMS>());
        }

        [Fact]
        public void MergerKeepsOneOfEqualRecordsAndRegisteredFunctionsDecideEquality()
        {
            var merger = new ModelListMerger();
            merger.UpdateModelEqualityFunction(typeof(SMS), ModelListMerger.EqualityFunctions.SMSEquality);
            merger.UpdateModelHashFunction(typeof(SMS), ModelListMerger.HashFunctions.SMSHash);

            var unique = merger.MergeLists(new Model[] { Sms(8, "a"), Sms(9, "b") }, new Model[] { Sms(8, "a"), Sms(8, "c") }).ToList();

            Assert.Equal(new[] { "a", "b", "c" }, unique.Cast<SMS>().Select(s => s.Body.Value).OrderBy(b => b));

            var mmsA = new MMS();
            mmsA.Body.Value = "pic";
            mmsA.TimeStamp.Value = At(1);
            var mmsB = new MMS();
            mmsB.Body.Value = "pic";
            mmsB.TimeStamp.Value = At(1);
            Assert.True(ModelListMerger.EqualityFunctions.MMSEquality(mmsA, mmsB));
            Assert.Equal(ModelListMerger.HashFunctions.MMSHash(mmsA), ModelListMerger.HashFunctions.MMSHash(mmsB));
            mmsB.Body.Value = "other";
            Assert.False(ModelListMerger.EqualityFunctions.MMSEquality(mmsA, mmsB));
        }

        [Fact]
        public void SearchFindsTheTermInFieldsAndInnerModelsAndHonoursItsOptions()
        {
            var im = Im(10, "Meet me at the Harbour tonight");
            im.To.Add(new Party("harbourmaster", PartyRole.To));

            var result = im.Search(new Utils.Search.SearchTerm("harbour"));

            Assert.Same(im, result.Item);
            Assert.Equal(new[] { "To", "Body" }, result.Matches.Select(m => m.FieldName).OrderByDescending(n => n));
            Assert.Empty(im.Search(new Utils.Search.SearchTerm("harbour", matchCase: true, wholeWord: true)).Matches.Where(m => m.FieldName == "To"));
            Assert.Empty(im.Search(new Utils.Search.SearchTerm("harbour", matchCase: true)).Matches.Where(m => m.FieldName == "Body"));
            Assert.Single(im.Search(new Utils.Search.SearchTerm("Harbour", wholeWord: true)).Matches);
        }

        [Fact]
        public void NewRecordsGiveTheirTimeLineFieldsAndDirection()
        {
            var im = Im(10, "hi");
            var attachment = new Attachment();
            attachment.Filename.Value = "photo.jpg";
            im.Attachment.Value = attachment;
            Assert.True(im.IsTimeModel);
            Assert.Equal("Incoming", im.GetTimeLineFieldValue(TimeLineFields.Direction));
            im.From.Value.Role.Value = PartyRole.To;
            Assert.Equal("Outgoing", im.GetTimeLineFieldValue(TimeLineFields.Direction));
            Assert.Single((System.Collections.IList)im.GetTimeLineFieldValue(TimeLineFields.Attachments));

            var place = new Location(new Coordinate(32.1, 34.8));
            Assert.True(place.IsLocationValid);
            Assert.False(place.IsTimeModel);

            var journey = new Journey();
            journey.WayPoints.Add(place);
            var timed = new Location(new Coordinate(32.2, 34.9));
            timed.TimeStamp.Value = At(3);
            journey.WayPoints.Add(timed);
            Assert.Equal(new TimeLineModel[] { timed }, journey.TimeLineItems);
        }
    }

    public class EnumNameTests
    {
        [Fact]
        public void JoinedNamesKeepTheValuesTheirOwnNames()
        {
            Assert.Equal(DeletedState.Intact, DeletedState.Alive);
            Assert.Equal("Intact", DeletedState.Intact.ToString());
            Assert.Equal("Unknown", DeletedState.None.ToString());
            Assert.Equal("From", PartyRole.Caller.ToString());
            Assert.Equal("General", PartyRole.Other.ToString());
            Assert.Equal("To", PartyRole.To.ToString());
            Assert.Equal("Default", MessageStatus.None.ToString());
            Assert.Equal("Verified", VerificationState.Ok.ToString());
            Assert.Equal("BadVerification", VerificationState.Tampered.ToString());
            Assert.Equal("NoSourceValues", VerificationState.OsNotCalculated.ToString());
            Assert.Equal("Directory", NodeType.Folder.ToString());
            Assert.Equal("File, Embedded", (NodeType.FILE | NodeType.Child).ToString());
            Assert.Equal("TimeStamp", TimeLineFields.TL_TimeStamp.ToString());
            Assert.Equal("Camera", Data.Store.ManualEvidenceType.photo.ToString());
            Assert.Equal("Incoming", EventDirection.In.ToString());
            Assert.Equal("UFED_Reader", Data.Reporting.ReportMetaData.Product.UFDRVerifier.ToString());
        }

        [Fact]
        public void TheStoreHasOneManualEvidenceListAndFileSystemPerKind()
        {
            var store = TestStore.NewProject().DataStore;

            Assert.Equal(4, store.ManualEvidence.Count);
            Assert.Same(store.ManualEvidence[Data.Store.ManualEvidenceType.Camera], store.ManualEvidence[Data.Store.ManualEvidenceType.photo]);
            Assert.Equal(new[] { "Camera", "Phone", "Physical", "Cloud" }, store.ManualEvidenceFileSystems.Select(f => f.Name));
        }
    }
}
