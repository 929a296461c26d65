using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using Data;
using Data.Files;
using Data.Memory;
using Data.Models;
using Data.Models.ContactModels;
using Data.Models.TelephonyModels;
using Data.Store;
using ICSharpCode.SharpZipLib.Zip;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Events;
using Services;
using Utils.Streams;
using Utils.Types;
using Xunit;
using Zalvetor.Common.Services.Infrastructure;
using ApplicationService = Services.Application.ApplicationService;
using MailAttachment = Data.Models.Attachment;

// The event aggregator, the report and application services live in the static registry.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ReportReader.Tests
{
    public class ReportReaderTests : IDisposable
    {
        private static readonly object _sync = new object();
        private static bool _ready;
        private readonly string _dir;

        /// <summary>
        /// The settings store (read for a packed report's defaults) lives in the user's application
        /// data folder, which Mono reads from XDG_CONFIG_HOME: a fresh temporary one per run.
        /// </summary>
        public ReportReaderTests()
        {
            lock (_sync)
            {
                if (!_ready)
                {
                    ProgramInstallation.Create();
                    ServiceManager.Register<IEventAggregator>(() => new EventAggregator());
                    ServiceManager.Register<ReportService>(() => new ReportService());
                    ServiceManager.Register<ApplicationService>(() => new ApplicationService(true));
                    _ready = true;
                }
            }
            _dir = Path.Combine(Path.GetTempPath(), "ReportReader.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        private static DataStore NewStore(string reportPath)
        {
            var project = new ProjectState(Guid.NewGuid());
            project.FilePath = reportPath;
            return project.DataStore;
        }

        private string WriteFile(string relativePath, string text)
        {
            string path = Path.Combine(_dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private static string ReadAll(Stream stream)
        {
            stream.Position = 0;
            return new StreamReader(stream, Encoding.ASCII).ReadToEnd();
        }

        #region the logical report (ReportReader)

        private const string LogicalReport = @"<reports>
  <report>
    <general_information>
      <selected_manufacture>Acme</selected_manufacture>
      <selected_model>Phone X</selected_model>
      <imei> 356938035643809 </imei>
      <usingclient>1</usingclient>
    </general_information>
    <contacts>
      <contact><name>Alice</name><memory>SIM</memory>
        <phone_number><value>+15550001</value><designation>Mobile</designation></phone_number>
        <extra_field><designation>Email Work</designation><value>alice@work.test</value></extra_field>
        <extra_field><designation>Notes</designation><value>met at work</value></extra_field>
      </contact>
    </contacts>
    <sms_messages>
      <sms_message><number>+15550001</number><name>Alice</name><text>see you</text><type>Outgoing</type><deleted>1</deleted>
        <timestamp>2011-07-25T10:48:00+02:00</timestamp><status>Sent</status></sms_message>
    </sms_messages>
    <call_logs>
      <missed_call><number>+15550002</number><timestamp>2011-07-25T11:00:00Z</timestamp><duration>N/A</duration></missed_call>
      <incoming_call><number>+15550001</number><name>Alice</name><timestamp>2011-07-25</timestamp><duration>00:01:30</duration></incoming_call>
    </call_logs>
    <mms_messages>
      <mms_message><subject>photo</subject><from><number>+15550001</number></from><to><email>me@home.test</email></to>
        <deleted>0</deleted><priority>High</priority>
        <attachments>
          <attachment><name>Photo 1.jpg</name><file>Media/Images/Camera/Photo 1.jpg</file></attachment>
          <attachment><name>N/A</name><file>N/A</file></attachment>
        </attachments>
        <body><preview>look at this</preview></body></mms_message>
    </mms_messages>
    <image><stored_name>img1.jpg</stored_name><name>Photo 1.jpg</name><path>Images:/Camera/Photo 1.jpg</path><memory>Phone</memory></image>
    <im_messages><conversation><source>Chat app</source>
      <im_message><from><name>Alice</name><number>+15550001</number></from><timestamp>2011-07-25T09:00:00Z</timestamp><deleted>1</deleted><body><preview>hi</preview></body></im_message>
      <im_message><to><name>Alice</name><number>+15550001</number></to><timestamp>2011-07-25T09:05:00Z</timestamp><deleted>0</deleted><body><preview>hello</preview></body></im_message>
    </conversation></im_messages>
  </report>
</reports>";

        private DataStore RunLogicalReport(string xml)
        {
            var store = NewStore(Path.Combine(_dir, "report.xml"));
            var bytes = Encoding.UTF8.GetBytes(xml);
            store.MemoryRanges.Add(new MemoryNode("XML", new[] { new Chunk(new MemoryStream(bytes), 0, bytes.Length) }));
            var plugin = new ReportReader();
            plugin.Init(store, null, null);
            plugin.Run();
            return store;
        }

        [Fact]
        public void ALogicalReportBecomesDeviceInfoRecordsAndTheMediaTreeItsMessagesPointAt()
        {
            WriteFile(Path.Combine("Images", "img1.jpg"), "JPEGDATA");

            var store = RunLogicalReport(LogicalReport);

            Assert.Equal("Phone X", store.ProjectState.Name);
            Assert.Equal("356938035643809", store.DeviceInfo["IMEI"]);
            Assert.Equal("Yes", store.DeviceInfo["Client Used for Extraction"]);
            Assert.Empty(store.MemoryRanges);

            var contact = store.Models.GetCollection<Contact>().Single();
            Assert.Equal("Alice", contact.Name.Value);
            Assert.Equal(new[] { "+15550001", "alice@work.test" }, contact.Entries.Select(e => e.Value.Value));
            Assert.Equal(new[] { "met at work" }, contact.Notes.Select(n => n.Value));

            var sms = store.Models.GetCollection<SMS>().Single();
            Assert.Equal(DeletedState.Deleted, sms.Deleted);
            Assert.Equal(MessageStatus.Sent, sms.Status.Value);
            Assert.Equal(PartyRole.To, sms.Parties.Single().Role.Value);
            Assert.Equal(new DateTimeOffset(2011, 7, 25, 10, 48, 0, TimeSpan.FromHours(2)), sms.TimeStamp.Value.Value);

            var calls = store.Models.GetCollection<Call>().ToList();
            var incoming = calls.Single(c => c.Type.Value == CallType.Incoming);
            var missed = calls.Single(c => c.Type.Value == CallType.Missed);
            Assert.Equal(TimeSpan.FromSeconds(90), incoming.Duration.Value);
            Assert.Equal(PartyRole.From, incoming.Parties.Single().Role.Value);
            Assert.Equal(new DateTime(2011, 7, 25), incoming.TimeStamp.Value.Value.DateTime);
            // "N/A" is no duration.
            Assert.Null(missed.Duration.Value);

            // The stored picture is renamed and moved under its device path in the Media tree; the
            // emptied Images folder is not kept.
            Assert.Equal(new[] { "Media" }, store.FileSystems.Select(f => f.Name));
            var photo = store.FileSystems["Media"].GetByPath("Images/Camera/Photo 1.jpg");
            Assert.Equal("Phone", photo.MetaData["Memory"]);

            var mms = store.Models.GetCollection<MMS>().Single();
            Assert.Equal(MailPriority.High, mms.Priority.Value);
            Assert.Equal("+15550001", mms.From.Value.Identifier.Value);
            Assert.Equal("me@home.test", mms.To.Single().Identifier.Value);
            Assert.Equal("look at this", mms.Body.Value);
            MailAttachment attachment = mms.Attachments.Single();
            Assert.Equal("Photo 1.jpg", attachment.Filename.Value);
            Assert.Equal("JPEGDATA", ReadAll(attachment.Data.Source));

            // One deleted and one intact message: the chat stays intact, with both participants once.
            var chat = store.Models.GetCollection<Chat>().Single();
            Assert.Equal(DeletedState.Intact, chat.Deleted);
            Assert.Equal(new[] { "+15550001" }, chat.Participants.Select(p => p.Identifier.Value));
            Assert.Equal(new[] { "hi", "hello" }, chat.Messages.Select(m => m.Body.Value));
            Assert.Equal(new DateTimeOffset(2011, 7, 25, 9, 5, 0, TimeSpan.Zero), chat.LastActivity.Value.Value);
        }

        [Fact]
        public void AnXmlRangeThatIsNotAReportsDocumentIsLeftAlone()
        {
            var store = RunLogicalReport("<other><contact><name>Alice</name></contact></other>");

            Assert.Single(store.MemoryRanges);
            Assert.Empty(store.Models.GetCollection<Contact>());
        }

        [Fact]
        public void AnUnlistedReportTypeABadDurationAndAControlCharacterStillLetTheReportBeReadWithItsWestOffsets()
        {
            var store = RunLogicalReport(@"<reports><report>
    <general_information><selected_model>Phone X</selected_model><report_type>usim</report_type></general_information>
    <sms_messages><sms_message><number>+15550001</number><text>ring&#x7;</text><type>Outgoing</type><timestamp>2011-07-25T10:48:00-05:30</timestamp></sms_message></sms_messages>
    <call_logs><incoming_call><number>+15550001</number><timestamp>2011-07-25</timestamp><duration>1 min</duration></incoming_call></call_logs>
  </report></reports>");

            Assert.Contains(store.ProjectState.ExtractionData, f => f.Value == "usim");
            var sms = store.Models.GetCollection<SMS>().Single();
            Assert.Equal("ring\a", sms.Body.Value);
            Assert.Equal(new DateTimeOffset(2011, 7, 25, 10, 48, 0, new TimeSpan(-5, -30, 0)), sms.TimeStamp.Value.Value);
            Assert.Null(store.Models.GetCollection<Call>().Single().Duration.Value);
        }

        #endregion

        #region the analyzer's XML report (PAReportReader)

        private static readonly Guid SmsId = Guid.NewGuid();
        private static readonly Guid PowerId = Guid.NewGuid();
        private static readonly Guid FileId = Guid.NewGuid();

        /// <summary>
        /// A report as the XML report writer lays it out: metadata sections, decoded models by
        /// type, tagged and carved files with their local copies, entity bookmarks.
        /// </summary>
        private static string AnalyzerReport(string version, string localPath)
        {
            return @"<?xml version=""1.0"" encoding=""utf-8""?>
<project id=""" + Guid.NewGuid() + @""" name=""Case 7"" reportVersion=""4.5.0.0"" containsGarbage=""True"" xmlns=""http://report.test/schema"">
  <metadata section=""Additional Fields"">
    <item name=""UFED_PA_Version""><![CDATA[" + version + @"]]></item>
    <item name=""Examiner""><![CDATA[legacy field, ignored]]></item>
  </metadata>
  <metadata section=""Extraction Data"">
    <item name=""Extraction Type""><![CDATA[Physical]]></item>
  </metadata>
  <metadata section=""Device Info"">
    <item name=""IMEI"" group=""Phone""><![CDATA[356938035643809]]></item>
    <item name=""Owner"" deleted=""true""><![CDATA[Bob]]></item>
  </metadata>
  <images><image key=""phone"" path=""phone.bin"" size=""10"" type=""File"" verify=""Ok"" /></images>
  <decodedData>
    <modelType type=""SMS"">
      <model type=""SMS"" id=""" + SmsId + @""" deleted_state=""Deleted"" decoding_confidence=""High"">
        <field name=""Body"" type=""String""><value type=""String""><![CDATA[see you at 5]]></value></field>
        <field name=""Status"" type=""MessageStatus""><value type=""MessageStatus""><![CDATA[Sent]]></value></field>
        <field name=""Folder"" type=""String""><empty /></field>
        <multiModelField name=""Parties"" type=""Party"">
          <model type=""Party"" id=""" + Guid.NewGuid() + @""" deleted_state=""Intact"" decoding_confidence=""High"">
            <field name=""Identifier"" type=""String""><value type=""String""><![CDATA[+15550001]]></value></field>
            <field name=""Role"" type=""PartyRole""><value type=""PartyRole""><![CDATA[From]]></value></field>
            <jumptargets name="""" />
          </model>
        </multiModelField>
        <jumptargets name=""""><targetid ismodel=""false"">" + FileId + @"</targetid></jumptargets>
      </model>
    </modelType>
    <modelType type=""PoweringEvent"">
      <model type=""PoweringEvent"" id=""" + PowerId + @""" deleted_state=""Intact"" decoding_confidence=""High"">
        <field name=""Element"" type=""PowerElementType""><value type=""PowerElementType""><![CDATA[Device]]></value></field>
        <field name=""Event"" type=""PowerEventType""><value type=""PowerEventType""><![CDATA[Off]]></value></field>
      </model>
    </modelType>
    <modelType type=""NoSuchModel"">
      <model type=""NoSuchModel"" id=""" + Guid.NewGuid() + @""" deleted_state=""Intact""><field name=""X"" type=""String""><value><![CDATA[x]]></value></field></model>
    </modelType>
  </decodedData>
  <taggedFiles>
    <file fs=""Phone"" path=""/DCIM/Camera/a.jpg"" size=""8"" id=""" + FileId + @""" embedded=""false"">
      <accessInfo><timestamp name=""CreationTime"">2014-03-02T08:00:00+01:00</timestamp><timestamp name=""ModifyTime"">2014-03-02T09:30:00</timestamp></accessInfo>
      <metadata section=""File"">
        <item name=""Local Path""><![CDATA[" + localPath + @"]]></item>
        <item name=""SHA256""><![CDATA[00]]></item>
        <item name=""Tags""><![CDATA[Image, Camera]]></item>
      </metadata>
      <metadata section=""MetaData""><item name=""Make"" group=""EXIF""><![CDATA[Acme]]></item></metadata>
      <sourcemodels><ownerid direction=""Incoming"">" + SmsId + @"</ownerid></sourcemodels>
      <jumptargets name="""" />
    </file>
    <file fs=""Phone"" size=""3"" embedded=""false"" />
  </taggedFiles>
  <carvedFiles>
    <file fs=""Images"" path=""/carved_1.jpg"" size=""0"" id=""" + Guid.NewGuid() + @""" deleted=""true"" embedded=""true"">
      <metadata section=""File""><item name=""Local Path""><![CDATA[" + localPath + @"]]></item><item name=""Tags""><![CDATA[Image]]></item></metadata>
    </file>
  </carvedFiles>
  <entityBookmarks>
    <entityBookmark name=""Key message"" id=""" + Guid.NewGuid() + @""" type=""EntityBookmark"">
      <field name=""BookmarkId"" type=""Int32""><value type=""Int32""><![CDATA[3]]></value></field>
      <field name=""EntityGuid"" type=""Guid""><value type=""Guid""><![CDATA[" + SmsId + @"]]></value></field>
      <field name=""Description"" type=""String""><value type=""String""><![CDATA[important]]></value></field>
      <field name=""CreationDate"" type=""TimeStamp""><value type=""TimeStamp"">2015-06-01T10:20:30+02:00</value></field>
    </entityBookmark>
  </entityBookmarks>
</project>";
        }

        private static PAReportReader RunAnalyzerReport(DataStore store)
        {
            var plugin = new PAReportReader();
            plugin.Init(store, null, null);
            plugin.Run();
            return plugin;
        }

        private static void AssertAnalyzerReportRead(DataStore store)
        {
            Assert.Equal("Case 7", store.ProjectState.Name);
            Assert.True(store.ProjectState.ContainsGarbage);
            Assert.Equal("Physical", store.ProjectState.ExtractionData["Extraction Type"]);
            Assert.Equal("Phone", store.DeviceInfo.Get("IMEI").Group);
            Assert.Equal(DeletedState.Deleted, store.DeviceInfo.Get("Owner").Deleted);
            // Legacy additional fields of a report newer than version 3 are not case information.
            Assert.Empty(store.ProjectState.CaseInformationFields);

            var sms = store.Models.GetCollection<SMS>().Single();
            Assert.Equal("see you at 5", sms.Body.Value);
            Assert.Equal(MessageStatus.Sent, sms.Status.Value);
            Assert.Equal(DeletedState.Deleted, sms.Deleted);
            Assert.Equal(DecodingConfidence.High, sms.DecodingConfidence);
            Assert.Null(sms.Folder.Value);
            var party = sms.Parties.Single();
            Assert.Equal("+15550001", party.Identifier.Value);
            Assert.Equal(PartyRole.From, party.Role.Value);

            var power = store.Models.GetCollection<PoweringEvent>().Single();
            Assert.Equal(PoweringEvent.PowerEventType.Off, power.Event.Value);
            Assert.Equal(PoweringEvent.PowerElementType.Device, power.Element.Value);

            // The file without a path is left out; the carved one joins the store's carved images.
            var phone = store.FileSystems["Phone"];
            var file = phone.GetByPath("DCIM/Camera/a.jpg");
            Assert.Equal(new[] { file }, phone.GetAllNodes(NodeType.File));
            Assert.Equal(FileId, file.Id);
            Assert.Equal(new[] { "Image", "Camera" }, file.Tags);
            Assert.Equal("Acme", file.MetaData.Get("Make", "EXIF").Value);
            Assert.Equal(new DateTimeOffset(2014, 3, 2, 8, 0, 0, TimeSpan.FromHours(1)), file.CreationTime.Value);
            Assert.Equal(TimeStamp.ValueFormat.NoOffset, file.ModifyTime.Format);
            Assert.Equal(new DateTime(2014, 3, 2, 9, 30, 0), file.ModifyTime.Value.DateTime);
            Assert.Equal("JPEGDATA", ReadAll(file.Data));
            Assert.Same(sms, file.SourceModels.Single().Owner);
            Assert.Equal(EventDirection.Incoming, file.SourceModels.Single().Direction);
            Assert.Equal(new IIdentifiable[] { file }, sms.JumpTargets);
            var carved = store.CarvedFileSystems["Images"].GetByPath("carved_1.jpg");
            Assert.True(carved.IsCarved);
            Assert.Equal(DeletedState.Deleted, carved.Deleted);
            // A zero-sized file gets no content.
            Assert.Null(carved.Data);

            var bookmark = store.ProjectState.EntityBookmarks.Single();
            Assert.Equal("Key message", bookmark.Name);
            Assert.Equal(3, bookmark.BookmarkId);
            Assert.Equal("important", bookmark.Description);
            Assert.Same(sms, bookmark.Entity);
            Assert.Equal(new DateTimeOffset(2015, 6, 1, 10, 20, 30, TimeSpan.FromHours(2)), bookmark.CreationDate.Value);
            Assert.True(ServiceManager.Get<ReportService>().EntityFavoritesManager.IsExcluded(sms.Id));
        }

        [Fact]
        public void AnXmlReportBesideItsFilesIsReadIntoModelsFilesAndBookmarks()
        {
            WriteFile(Path.Combine("files", "Image", "a.jpg"), "JPEGDATA");
            string report = WriteFile("report.xml", AnalyzerReport("1.0", "files/Image/a.jpg"));
            var store = NewStore(report);

            RunAnalyzerReport(store);

            AssertAnalyzerReportRead(store);
        }

        [Fact]
        public void AModelWithoutAnIdDoesNotStopTheReport()
        {
            string report = WriteFile("report.xml", AnalyzerReport("1.0", "files/Image/a.jpg").Replace(@"<model type=""Party"" id=""", @"<model type=""Party"" x="""));
            var store = NewStore(report);

            RunAnalyzerReport(store);

            Assert.Equal("+15550001", store.Models.GetCollection<SMS>().Single().Parties.Single().Identifier.Value);
        }

        [Fact]
        public void APackedReportIsReadWithItsFilesFromTheArchive()
        {
            string packed = Path.Combine(_dir, "case.ufdr");
            using (var zip = ZipFile.Create(packed))
            {
                zip.BeginUpdate();
                zip.Add(new BytesSource(Encoding.UTF8.GetBytes(AnalyzerReport("1.0", @"files\Image\a.jpg"))), "report.xml", CompressionMethod.Stored);
                zip.Add(new BytesSource(Encoding.ASCII.GetBytes("JPEGDATA")), "files/Image/a.jpg", CompressionMethod.Stored);
                zip.CommitUpdate();
            }
            var store = NewStore(packed);

            RunAnalyzerReport(store);

            AssertAnalyzerReportRead(store);
        }

        [Fact]
        public void AReportFromANewerVersionStopsTheReadingAndSaysSo()
        {
            string report = WriteFile("report.xml", AnalyzerReport("999.0", "files/Image/a.jpg"));
            var store = NewStore(report);

            var plugin = RunAnalyzerReport(store);

            Assert.True(plugin.IsCanceled);
            Assert.Equal(true, plugin.OutParameters["version_exception"]);
            Assert.Empty(store.Models.GetCollection<SMS>());
            Assert.Empty(store.FileSystems);
        }

        private class BytesSource : IStaticDataSource
        {
            private readonly byte[] _bytes;

            public BytesSource(byte[] bytes)
            {
                _bytes = bytes;
            }

            public Stream GetSource()
            {
                return new MemoryStream(_bytes);
            }
        }

        #endregion
    }
}
