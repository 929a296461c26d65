using System;
using System.IO;
using System.Linq;
using System.Text;
using Data.Files;
using Data.Memory;
using FileFormats.DALRARIO;
using Parser.Calendar;
using Parser.CallLog;
using Parser.Contact;
using Parser.Context;
using Parser.SMS;
using Utils.Streams;
using Xunit;
using FieldType = FileFormats.DALRARIO.FieldType;

namespace FileFormats.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// A file node holding the bytes, in a "backup" folder of a file system.
        /// </summary>
        private static Node File(string name, byte[] bytes)
        {
            var fs = new FileSystem("fs");
            var folder = new Node("backup", NodeType.Directory);
            fs.Children.Add(folder);
            var file = new Node(name, NodeType.File) { Data = new MemoryRange(new Chunk(new MemoryStream(bytes), 0, bytes.Length)) };
            folder.Children.Add(file);
            return file;
        }

        private static Node TextFile(string name, params string[] lines)
        {
            return File(name, Encoding.Unicode.GetBytes(string.Join("\r\n", lines) + "\r\n"));
        }

        [Fact]
        public void SmsExportGivesOneMessagePerNumberedEntryWithItsIcon()
        {
            var file = TextFile("messages.sms",
                "Exported messages",
                "#1",
                "Number=+15551234",
                "Name=Alice",
                "Body(7)=Hi\r\nBob",
                "Date=200102",
                "Time=153000",
                "Type=1",
                "Folder=2",
                "Status=3",
                "#2",
                "Number=5550000",
                "Type=0",
                "Status=2",
                "#3",
                "Folder=3",
                "Status=4");

            var items = Parser.SMS.ReadParser.ItemsRead(file);

            Assert.Equal(3, items.Count);
            var sent = items[0];
            Assert.Equal("+15551234", sent.Number);
            Assert.Equal("Alice", sent.Name);
            Assert.Equal("Hi\r\nBob", sent.Message);
            Assert.Equal(new DateTime(2020, 1, 2, 15, 30, 0), sent.DateTime);
            Assert.Equal(FolderType.Sent, sent.Folder);
            Assert.Equal(SMSIcon.Outgoing, sent.eIcon);
            Assert.Null(items[1].DateTime);
            Assert.Equal(SMSIcon.UnreadIncoming, items[1].eIcon);
            Assert.Equal(SMSIcon.UnprocessedDraft, items[2].eIcon);
        }

        [Fact]
        public void CallLogEntriesTakeTheirTypeDurationAndTime()
        {
            var file = TextFile("calls.clog",
                "#1",
                "Name=Bob",
                "Number=5550100",
                "Type=1",
                "Duration=012530",
                "Date=20120305",
                "Time=143000",
                "#2",
                "Number=5550101",
                "Duration=000000");

            var items = Parser.CallLog.ReadParser.ItemsRead(file);

            Assert.Equal(2, items.Count);
            Assert.Equal("Bob", items[0].Name);
            Assert.Equal(CallType.Incoming, items[0].Type);
            Assert.Equal(new TimeSpan(1, 25, 30), items[0].Duration);
            Assert.Equal(new DateTime(2012, 3, 5, 14, 30, 0), items[0].DateTime);
            // Unset fields keep their defaults, and a zero duration counts as none.
            Assert.Equal(CallType.Missed, items[1].Type);
            Assert.Null(items[1].Duration);
            Assert.Null(items[1].DateTime);
        }

        [Fact]
        public void CalendarEntriesPairFieldIdsWithValuesAndShiftDatesByTheFileOffset()
        {
            var file = TextFile("calendar.cal",
                "GmtOffset=60",
                "Entry #1",
                "EventType=1",
                "FieldType=1",
                "Value=Dentist",
                "Value=Main street",
                "FieldType=2",
                "FieldType=256",
                "Value=05-03-2012, 14:30:00",
                "Entry #2",
                "FieldType=1",
                "Value=Pay bills",
                "EventType=4",
                "FieldType=4194304",
                "Value=7");

            var items = Parser.Calendar.ReadParser.ItemsRead(file);

            Assert.Equal(2, items.Count);
            var appointment = items[0];
            Assert.Equal(EventType.Calendar, appointment.Type);
            Assert.Equal("Dentist", appointment.Subject);
            Assert.Equal("Main street", appointment.Location);
            Assert.Equal(new DateTime(2012, 3, 5, 15, 30, 0), appointment.EventStart);
            var task = items[1];
            Assert.Equal(EventType.Task, task.Type);
            Assert.Equal("Pay bills", task.Subject);
            // Priorities outside 1 to 3 become normal.
            Assert.Equal(Priority.Normal, task.Priority);
        }

        [Fact]
        public void ACalendarWithoutAnOffsetLineIsNotShiftedByTheOffsetOfAnEarlierFile()
        {
            Parser.Calendar.ReadParser.ItemsRead(TextFile("first.cal", "GmtOffset=60", "Entry #1", "EventType=1"));
            var items = Parser.Calendar.ReadParser.ItemsRead(TextFile("second.cal",
                "Entry #1", "EventType=1", "FieldType=256", "Value=05-03-2012, 14:30:00"));

            Assert.Equal(new DateTime(2012, 3, 5, 14, 30, 0), items.Single().EventStart);
        }

        [Fact]
        public void PbkLinesGiveAContactWithItsNameSplitAndNumbersTypedByPosition()
        {
            var file = File("contacts.pbk", Encoding.ASCII.GetBytes("1,\"Ann Marie Lee\",\"555-0100\",\"555-0101\"\r\n\r\n2,\"\",\"\"\r\n"));

            var items = Parser.Contact.ReadParser.ItemsRead(file);

            var ann = items.Single();
            Assert.Equal("Ann", ann.FirstName);
            Assert.Equal("Marie Lee", ann.LastName);
            Assert.Equal(new[] { new Entry(FieldType.nGeneral, "555-0100"), new Entry(FieldType.nHome, "555-0101") }, ann.PhoneNums);
        }

        private static void WriteUnicode(BinaryWriter writer, string text)
        {
            writer.Write(Encoding.Unicode.GetBytes(text));
            writer.Write((ushort)0);
        }

        /// <summary>
        /// A b2.01 phone book: signature, version, a 16-bit sum of the bytes after it, the count,
        /// then each contact's names, source, two spare bytes, numbers and text fields.
        /// </summary>
        private static byte[] MakePbb()
        {
            var body = new MemoryStream();
            var writer = new BinaryWriter(body);
            writer.Write(1u);
            WriteUnicode(writer, "Ann");
            WriteUnicode(writer, "Lee");
            writer.Write((byte)1);
            writer.Write((ushort)0);
            writer.Write((ushort)1);
            writer.Write((uint)FieldType.nMobile);
            WriteUnicode(writer, "0501234567");
            writer.Write((ushort)1);
            writer.Write((uint)FieldType.sEmail);
            WriteUnicode(writer, "ann@example.com");
            byte[] data = body.ToArray();

            var file = new MemoryStream();
            var header = Encoding.ASCII.GetBytes(PhoneBookVer.PbkFileSignature + PhoneBookVer.PbkFileVer_b201);
            file.Write(header, 0, header.Length);
            new BinaryWriter(file).Write((ushort)data.Sum(b => b));
            file.Write(data, 0, data.Length);
            return file.ToArray();
        }

        [Fact]
        public void PbbPhoneBookIsReadWhenItsChecksumHolds()
        {
            var ann = Parser.Contact.ReadParser.ItemsRead(File("contacts.pbb", MakePbb())).Single();
            Assert.Equal("Ann Lee", ann.FullName);
            Assert.Equal(EntrySource.SIM, ann.EntrySource);
            Assert.Equal(new[] { new Entry(FieldType.nMobile, "0501234567") }, ann.PhoneNums);
            Assert.Equal(new[] { new Entry(FieldType.sEmail, "ann@example.com") }, ann.TextFields);

            byte[] damaged = MakePbb();
            damaged[damaged.Length - 3] ^= 1;
            var items = new System.Collections.Generic.List<ContactDataInfo>();
            Assert.False(Parser.Contact.ReadParser.ItemsRead(File("contacts.pbb", damaged), items));
            Assert.Empty(items);
            Assert.False(Parser.Contact.ReadParser.ItemsRead(File("contacts.vcf", MakePbb()), items));
        }

        [Fact]
        public void MmsExportFillsPartiesBodyAttachmentsAndDatesFromSubEntries()
        {
            var file = TextFile("messages.mms",
                "VERSION_NUMBER=1",
                "#1",
                "Subject=Holiday",
                "Folder=1",
                "Deleted=1",
                "From=<Name, 5>Alice<Number, 8>55512345",
                "To=<Email, 13>bob@mail.test",
                "To=<Name, 5>Carol",
                "Body=<Text, 11>See photos!",
                "Attachment=<Location, 9>photo.jpg<Title, 5>Beach",
                "Attachment=<Location, 13>../secret.db",
                "Date=<Date, 10>05/03/2012<Time, 8>14:30:00<Gmt, 3>120");

            var mms = Parser.Context.ReadParser.ItemsRead(file).Single();

            Assert.Equal("Holiday", mms.Subject);
            Assert.Equal("Inbox", mms.FolderName);
            Assert.True(mms.Deleted);
            Assert.Equal("Alice <, 55512345>", mms.From.Single().ToString());
            Assert.Equal(new[] { "<bob@mail.test>", "Carol <>" }, mms.To.Select(c => c.ToString()));
            Assert.Equal("See photos!", mms.Body.Text);
            Assert.Equal(eAttType.Text, mms.Body.Type);
            Assert.Equal(Path.Combine("/backup", "photo.jpg"), mms.Attachment[0].Location);
            Assert.Equal("photo.jpg", mms.Attachment[0].Name);
            Assert.Equal("Beach", mms.Attachment[0].Title);
            // A location leading out of the export's folder is dropped.
            Assert.Null(mms.Attachment[1].Location);
            Assert.Equal(new DateTime(2012, 3, 5, 16, 30, 0), mms.Date);

            var items = new System.Collections.Generic.List<MMsDataInfo>();
            Assert.False(Parser.Context.ReadParser.ItemsRead(TextFile("old.mms", "VERSION_NUMBER=2", "#1", "Subject=x"), items));
            Assert.Empty(items);
        }

        [Fact]
        public void MmsKeysInAnotherCaseStillGiveTheirPartiesAndDates()
        {
            var mms = Parser.Context.ReadParser.ItemsRead(TextFile("messages.mms",
                "VERSION_NUMBER=1",
                "#1",
                "to=<Name, 5>Carol",
                "date=<Date, 10>05/03/2012<Time, 8>14:30:00")).Single();

            Assert.Equal("Carol <>", mms.To.Single().ToString());
            Assert.Equal(new DateTime(2012, 3, 5, 14, 30, 0), mms.Date);
        }
    }
}
