using System;
using System.IO;
using FileFormats.DALRARIO;
using Xunit;

namespace FileFormats.Tests
{
    public class DalrarioTests
    {
        [Fact]
        public void StreamValuesWrittenByTheStoreReadBackInOrder()
        {
            var stream = new MemoryStream();
            SafeUtils.WriteStringToStream(stream, "Ann Lee");
            SafeUtils.WriteUINTToStream(stream, 258);
            SafeUtils.WriteStringToStream(stream, string.Empty);
            stream.WriteByte(0x41);

            stream.Position = 0;
            Assert.Equal("Ann Lee", SafeUtils.RestoreStringFromStream(stream));
            Assert.Equal(258u, SafeUtils.RestoreUINTFromStream(stream));
            Assert.Equal(string.Empty, SafeUtils.RestoreStringFromStream(stream));
            // A lone trailing byte is no character.
            Assert.Equal(string.Empty, SafeUtils.RestoreStringFromStream(stream));

            Assert.Equal(31u, SafeUtils.SmartParseUInt("0X1F"));
            Assert.Equal(5u, SafeUtils.SmartParseUInt("0b101"));
            Assert.Equal(-1, SafeUtils.SmartParseInt("0xffffffff"));
        }

        [Fact]
        public void FindFilePrefersTheExactNameAndFallsBackOnlyAsFarAsTheMatchLevelAllows()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var exts = new[] { ".pbb", ".pbk" };

            File.WriteAllText(Path.Combine(dir, "phonebook_old.pbk"), "");
            File.WriteAllText(Path.Combine(dir, "other.pbb"), "");
            // No file is named exactly: a loose match takes a file holding the name, None takes none.
            Assert.Equal(Path.Combine(dir, "phonebook_old.pbk"), ExFiles.FindFile(dir, "phonebook", exts, FileMatch.LooseMatch));
            Assert.Equal(string.Empty, ExFiles.FindFile(dir, "phonebook", exts, FileMatch.None));
            Assert.Equal(string.Empty, ExFiles.FindFile(dir, "contacts", exts, FileMatch.LooseMatch));
            // The exact level goes on to any file with a listed extension.
            Assert.Equal(Path.Combine(dir, "other.pbb"), ExFiles.FindFile(dir, "contacts", exts, FileMatch.ExectMatch));

            File.WriteAllText(Path.Combine(dir, "PhoneBook.PBK"), "");
            Assert.Equal(Path.Combine(dir, "PhoneBook.PBK"), ExFiles.FindFile(dir, "PhoneBook", exts, FileMatch.None));
        }

        [Fact]
        public void AFileNoOneHoldsIsNotLockedAndStaysInPlace()
        {
            string path = Path.GetTempFileName();
            Assert.False(ExFiles.IsFileLocked(path));
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void StoredFieldCodesMapToFieldTypesWithTheirDefaults()
        {
            Assert.Equal(FieldType.nMobile, TypesDB.Instance[2, false]);
            Assert.Equal(FieldType.nGeneral, TypesDB.Instance[9, false]);
            Assert.Equal(FieldType.sWeb, TypesDB.Instance[3, true]);
            Assert.Equal(FieldType.sNotes, TypesDB.Instance[9, true]);
            Assert.Equal(FieldType.nMobile | FieldType.nHome, TypesDB.Instance[0x22u]);
            Assert.Equal(FieldType.sNotes, TypesDB.Instance[0x10000000u]);
            Assert.Equal(FieldType.nFaxHome, TypesDB.Instance[LegacyNumberTypes.Legacy_Fax]);
        }
    }
}
