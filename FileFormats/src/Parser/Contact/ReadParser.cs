/*
 * Reads phone-book contacts from two formats, chosen by file extension. Text .pbk files are split
 * into lines, and each line into comma-separated, optionally quoted values, giving a name and up
 * to six numbers typed by position. Binary .pbb files begin with a signature, a version string and
 * a 16-bit checksum over the rest. Once the checksum holds, a contact count is followed by records
 * of name, source byte, phone entries and text entries, whose layout depends on the version. Both
 * paths produce ContactDataInfo objects holding names, entry lists and a source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System.ComponentModel;

using Services.Logger;
using Services.Trace;

namespace Parser.Contact
{
    /// <summary>
    /// Header strings of .pbb files, each ending in CR LF. All three version strings have the same
    /// length, so reading the length of one reads any of them.
    /// </summary>
    public class PhoneBookVer
    {
        public static readonly string PbkFileSignature   = "CELLPBK\r\n";
        public static readonly string PbkFileVer_b100  = "b1.00\r\n";
        public static readonly string PbkFileVer_b200  = "b2.00\r\n";
        public static readonly string PbkFileVer_b201  = "b2.01\r\n";
    }

    public class ContactDataInfo
    {
        #region data
        
        public string FirstName;
        public string LastName;
        #endregion
        #region properties
        public BindingList<Entry> PhoneNums { get; set; }
        public BindingList<Entry> TextFields { get; set; }
        /// <summary>
        /// Joins both names with a space, or returns whichever one is present; with both empty it
        /// returns the empty last name.
        /// </summary>
        public string FullName
        {
            get
            {
                if (String.IsNullOrEmpty(FirstName))
                    return LastName;
                else if (String.IsNullOrEmpty(LastName))
                    return FirstName;

                // after phone's sorting this name is used for viewing purposes only
                return FirstName + " " + LastName;
            }
        }

        public EntrySource EntrySource { get; set; }
        #endregion
        #region ctors
        public ContactDataInfo() 
        {
            EntrySource = EntrySource.Unknown;
            FirstName = String.Empty;
            LastName = String.Empty;
            PhoneNums = new BindingList<Entry>();
            TextFields = new BindingList<Entry>();
        }
        
        /// <summary>
        /// Copies the names and source and builds a new Entry for each phone and text entry, so the
        /// lists are not shared with the source contact. A null argument leaves the defaults.
        /// </summary>
        public ContactDataInfo(ContactDataInfo contact) : this()
        {            
            if (null == contact)
                return;

            if (!String.IsNullOrEmpty(contact.FirstName))
                FirstName = (string)contact.FirstName.Clone();

            if (!String.IsNullOrEmpty(contact.LastName))
                LastName = (string)contact.LastName.Clone();

            EntrySource = contact.EntrySource;

            for(int i = 0, count = contact.PhoneNums.Count; i < count; i++)
                PhoneNums.Add(new Entry(contact.PhoneNums[i]));
            
            for (int i = 0, count = contact.TextFields.Count; i < count; i++)
                TextFields.Add(new Entry(contact.TextFields[i]));
        }
        
        public ContactDataInfo(string _FirstName, string _LastName)
            : this()
        {
            FirstName = _FirstName;
            LastName  = _LastName;
        }
        
        /// <summary>
        /// Keeps the given numbers list itself rather than a copy, so later changes to that list
        /// show up in this contact.
        /// </summary>
        public ContactDataInfo(BindingList<Entry> numbers, string firstName, string lastName)
            : this()
        {
            FirstName = firstName;
            LastName  = lastName;
            PhoneNums = numbers;
        }
       
        /// <summary>
        /// Null lists are replaced by empty ones.
        /// </summary>
        public ContactDataInfo(BindingList<Entry> numbers, BindingList<Entry> texts, string firstName, string lastName, EntrySource source)
            : this()
        {
            FirstName = firstName;
            LastName  = lastName;
            PhoneNums = (null != numbers) ? numbers : new BindingList<Entry>();
            TextFields = (null != texts) ? texts : new BindingList<Entry>();
            EntrySource = source;
        }
        #endregion
        #region interface
        /// <summary>
        /// With false, the order is last name then first name, as in Smith John; if only one name
        /// is present, it is returned alone.
        /// </summary>
        public string GetFullName(bool _bFirstNameFirst)
        {
            if (_bFirstNameFirst)
                return FullName;

            if (String.IsNullOrEmpty(LastName))
                return FirstName;
            else if (String.IsNullOrEmpty(FirstName))
                return LastName;

            return LastName + " " + FirstName;
        }
        #endregion
    }

    public class ReadParser : BaseParser
    {
        #region Static variables
        /// <summary>
        /// Matches three cases: an unquoted value and its comma, only at the very start of the
        /// text; a quoted value followed by a comma, anywhere; or a quoted value that closes the
        /// text. Regex.Split puts the captured groups into its output, and Singleline lets a quoted
        /// value span line breaks.
        /// </summary>
        static readonly Regex DataChunkRegex = new Regex(@"^(.*?)" +      //  Single value, in group 1
                                                            ",{1}" +
                                                        "|" +           //  OR
                                                            "\"{1}" +   //  Value surrounded by quotation marks, in group 2
                                                            "(.*?)" +
                                                            "\"{1}" +
                                                            ",{1}" +
                                                        "|" +           //  OR
                                                            "\"{1}" +   //  Last value, surrounded by quotation marks, in group 3
                                                            "(.*?)" +
                                                            "\"$" 
                                                        , RegexOptions.IgnoreCase | RegexOptions.Singleline);

        static readonly Regex EmptyLineRegex = new Regex(@"^\s*$");
        static readonly Regex NewLineRegex   = new Regex(NewLinePattern);
        static char[] SpaceChar = new char[] { ' ' };
        #endregion
        /// <summary>
        /// (from a provided file, to a provided list of contact data) 
        /// </summary>
        public static IList<ContactDataInfo> ItemsRead(Data.Files.Node file)
        {
            List<ContactDataInfo> items = new List<ContactDataInfo>();            
            ItemsRead(file, (IList<ContactDataInfo>)items);
            return items;
        }
        /// <summary>
        /// Dispatches on the extension, ignoring case. Any other extension, a missing data range or
        /// an exception returns false. Exceptions are traced, and contacts already added stay in
        /// the list.
        /// </summary>
        public static bool ItemsRead(Data.Files.Node file, IList<ContactDataInfo> items)
        {
            BinaryReader oBrdr = null;
            try
            {
                string sFileExtension = Path.GetExtension(file.Name);
                if (0 == String.Compare(sFileExtension, @".pbk", true))
                    return ImportDataPBK(file, items);
                else if (0 == String.Compare(sFileExtension, @".pbb", true))
                {
                    Data.Memory.MemoryRange oMemoryRange = file.Data;
                    if (null == oMemoryRange)
                        return false;

                    // The reader must start at offset zero because the signature check expects the
                    // header there.
                    oMemoryRange.Seek((long)0, SeekOrigin.Begin);
                    oBrdr = new BinaryReader(oMemoryRange);
                    if (null == oBrdr)
                        return false;

                    return ImportDataPBB(oBrdr, items);
                }
                
                return false;
            }
            catch(Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, @"CM/ RM", @"Message:" + "\r\n" + ex.Message + "\r\n" + "StackTrace:" + "\r\n" + ex.StackTrace);
            }
            finally
            {
                // Closing the reader also closes the MemoryRange stream it wraps.
                if (null != oBrdr)
                {
                    oBrdr.Close();
                    oBrdr = null;
                }
            }
            return false;
        }
        #region .pbk
        private static bool ImportDataPBK(Data.Files.Node file, IList<ContactDataInfo> items)
        {
            string sFileData = String.Empty;
            // Text is decoded with Encoding.Default. Empty text means no contacts and still counts
            // as success.
            sFileData = BaseParser.GetStringFromNode(file, Encoding.Default);
            if (String.IsNullOrEmpty(sFileData))
                return true;

            return ProcessContactData(NewLineRegex.Split(sFileData), items);
        }

        /// <summary>
        /// Each line is parsed in its own try block, so a bad line is logged and skipped while the
        /// others still load. Any non-null list returns true.
        /// </summary>
        private static bool ProcessContactData(IList<string> dataList, IList<ContactDataInfo> items)
        {
            if (null == dataList)
                return false;
            
            for (int iEntryIndex = 0, iEntryCount = dataList.Count; iEntryIndex < iEntryCount; iEntryIndex++)
			{
                try
                {
                    ContactDataInfo oContactData = null;
                    if (!String.IsNullOrEmpty(dataList[iEntryIndex]) && ProcessEntry(dataList[iEntryIndex], out oContactData) && null != oContactData)
                        items.Add(oContactData);
                }
                catch (Exception ex)
                {
                    ServiceLog.Error(String.Format("CM/ RM: Message:\r\n{0}\r\nStackTrace:\r\n{1}",
                                                             ex.Message, ex.StackTrace));
                }
			}
            return true;
        }

        
        /// <summary>
        /// Example: 1,"John Smith","5551234" splits into 1, John Smith and 5551234. That gives
        /// first name John, last name Smith and one number of the first legacy type. Position 0 is
        /// ignored, position 1 is the name and positions 2 to 7 are numbers. Because empty pieces
        /// are dropped, positions count only non-empty values.
        /// </summary>
        private static bool ProcessEntry(string entryData, out ContactDataInfo di)
        {
            di = null;
            List<string> subChunks = DataChunkRegex.Split(entryData).Aggregate(
                                                          new List<string>(),
                                                           (lst, curr) =>
                                                           {
                                                               if (!String.IsNullOrEmpty(curr) && !EmptyLineRegex.IsMatch(curr))
                                                                   lst.Add(curr);
                                                               return lst;
                                                           }
            );

            if (subChunks.Count == 0)
                return false;

            string sFirstName;
            string sLastName;

            SplitName(subChunks[1], out sFirstName, out sLastName);

            BindingList<Entry> phoneList;
            ReadPhoneNumbers(subChunks, 2, 8, out phoneList);

            // a name or at least one number is the minimum
            if (!String.IsNullOrEmpty(sFirstName) || !String.IsNullOrEmpty(sLastName) || (null != phoneList && 0 < phoneList.Count))
            {
                di = new ContactDataInfo(phoneList, sFirstName, sLastName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes at most six values, from start up to but not including end. The counter, not the
        /// value, picks the legacy number type: the value at start gets type 0, the next gets type
        /// 1, and so on. Always returns true.
        /// </summary>
        private static bool ReadPhoneNumbers(IList<string> subChunks, int start, int end, out BindingList<Entry> entryList)
        {
            entryList = new BindingList<Entry>();
            for (uint i = 0; start < end && start < subChunks.Count && i < 6; start++, i++)
            {
                if (!String.IsNullOrEmpty(subChunks[start]))
                    entryList.Add(new Entry(FileFormats.DALRARIO.TypesDB.Instance[(FileFormats.DALRARIO.LegacyNumberTypes)i], subChunks[start]));
            }

            return true;
        }
        #endregion
        #region .pbb
        /// <summary>
        /// Layout: signature, version, a 16-bit checksum, then a 32-bit contact count and the
        /// records. The checksum is the sum of every byte after it, kept in 16 bits: bytes 0x01 and
        /// 0xFF sum to 0x0100, and larger totals wrap around. A mismatch rejects the whole file
        /// before any contact is read.
        /// </summary>
        private static bool ImportDataPBB(BinaryReader _BReader, IList<ContactDataInfo> items)
        {
            if (null == _BReader || null == items)
                return false;

            // ReadChars decodes with the reader's encoding, UTF-8 by default, and the comparison
            // ignores case.
            string sSignature = new string(_BReader.ReadChars(PhoneBookVer.PbkFileSignature.Length));
            if (String.IsNullOrEmpty(sSignature) || 0 != String.Compare(sSignature.ToString(), PhoneBookVer.PbkFileSignature, true))
                return false;

            FileFormats.DALRARIO.PhoneBookFormat oPhoneBookFormat = GetPhoneBookFormat(new string(_BReader.ReadChars(PhoneBookVer.PbkFileVer_b201.Length)));
            if (FileFormats.DALRARIO.PhoneBookFormat.Invalid == oPhoneBookFormat)
                return false;

            uint uHeaderCRC16 = _BReader.ReadUInt16();

            // init buffer
            ushort uBufferCRC16 = 0;
            long   iStartPos    = _BReader.BaseStream.Position;
            long   iLen         = _BReader.BaseStream.Length - iStartPos; // remaining data after Format

            // iterate buffer
            for (long i = 0; i < iLen; ++i)
                uBufferCRC16 += Convert.ToUInt16(_BReader.ReadByte());

            // Integrity Check
            if (uHeaderCRC16 != uBufferCRC16)
                return false;
            
            // if no error, we can read the Buffer
            _BReader.BaseStream.Position = iStartPos;
            // Rewinding to just after the checksum makes the count the first value read. Rejected
            // records are not added, but reading goes on from wherever they stopped.
            uint uContactNum = _BReader.ReadUInt32();
            ContactDataInfo oContactData;
            for (uint i = 0; i < uContactNum; i++)
            {
                if (ProcessEntry(_BReader, oPhoneBookFormat, out oContactData) && null != oContactData)
                    items.Add(oContactData);
            }
            return true;
        }
        /// <summary>
        /// Fields are read strictly in order: name, source byte, two skipped bytes, phone entries,
        /// text entries. An unreadable name or a bad source byte stops at that point, leaving the
        /// reader in the middle of the record. A record with no names and no entries is read fully
        /// but not returned.
        /// </summary>
        private static bool ProcessEntry(BinaryReader _BReader, FileFormats.DALRARIO.PhoneBookFormat _PhoneBookFormat, out ContactDataInfo _ContactData)
        {
            _ContactData = null;

            string sFirstName;
            string sLastName;
            if (!ReadEntryName(_BReader, _PhoneBookFormat, out sFirstName, out sLastName))
                return false;

            EntrySource esourceType;
            if (!ReadEntrySource(_BReader, out esourceType))
                return false;

            // adv. info.  [byte x 0] - repeat 2
            _BReader.ReadUInt16();

            BindingList<Entry> phoneList;
            if (!ReadPhoneNumbers(_BReader, _PhoneBookFormat, out phoneList))
                return false;

            BindingList<Entry> textFieldList;
            if (!ReadTextFields(_BReader, _PhoneBookFormat, out textFieldList))
                return false;

            // avoid empty entries
            if (0 == phoneList.Count && 0 == textFieldList.Count && String.IsNullOrEmpty(sFirstName) && String.IsNullOrEmpty(sLastName))
                return false;

            _ContactData = new ContactDataInfo(
                 phoneList,
                 textFieldList,
                 sFirstName,
                 sLastName,
                 esourceType);

            return true;
        }
        /// <summary>
        /// A 16-bit count is followed by that many pairs, each a type id and a zero-terminated
        /// string. When a string has no terminator, the entry keeps the value the Entry constructor
        /// gave it. Always returns true.
        /// </summary>
        private static bool ReadPhoneNumbers(BinaryReader _BReader, FileFormats.DALRARIO.PhoneBookFormat _PhoneBookFormat, out BindingList<Entry> _PhoneNumbersList)
        {
            _PhoneNumbersList = new BindingList<Entry>();
            for (ushort iPhoneNumbersNum = _BReader.ReadUInt16(), i = 0; i < iPhoneNumbersNum; i++)
            {
                Entry oItem = new Entry(GetBinaryBinaryValue(_BReader, _PhoneBookFormat, false));
                
                string sPhoneNumber;
                if (ReadString(_BReader, out sPhoneNumber))
                    oItem.Value = sPhoneNumber;
                
                _PhoneNumbersList.Add(oItem);
            }
            return true;
        }
        
        /// <summary>
        /// Same layout as the phone numbers, but the type lookup is told these are extra fields.
        /// </summary>
        private static bool ReadTextFields(BinaryReader _BReader, FileFormats.DALRARIO.PhoneBookFormat _PhoneBookFormat, out BindingList<Entry> _TextFieldsList)
        {
            _TextFieldsList = new BindingList<Entry>();
            for (ushort iTextFieldsNum = _BReader.ReadUInt16(), i = 0; i < iTextFieldsNum; i++)
            {
                Entry oItem = new Entry(GetBinaryBinaryValue(_BReader, _PhoneBookFormat, true));

                string sTextField;
                if (ReadString(_BReader, out sTextField))
                    oItem.Value = sTextField;

                _TextFieldsList.Add(oItem);
            }
            return true;
        }   
      
        /// <summary>
        /// Format values above 3 store a 32-bit type id. Lower values store one byte, which is
        /// looked up together with the extra-field flag.
        /// </summary>
        private static FileFormats.DALRARIO.FieldType GetBinaryBinaryValue(BinaryReader _BReader, FileFormats.DALRARIO.PhoneBookFormat _PhoneBookFormat, bool _bIsExtraField)
        {
            if (3 < (int)_PhoneBookFormat)
                return FileFormats.DALRARIO.TypesDB.Instance[_BReader.ReadUInt32()];

            return FileFormats.DALRARIO.TypesDB.Instance[_BReader.ReadByte(), _bIsExtraField];
        }

        /// <summary>
        /// Bytes 0, 1 and 2 become that source, and 0xFF becomes Unknown. Any other byte, such as
        /// 5, returns false with Invalid, and the caller then drops the record.
        /// </summary>
        private static bool ReadEntrySource(BinaryReader _BReader, out EntrySource _ESource)
        {
            _ESource = EntrySource.Invalid;
            
            byte uESource = _BReader.ReadByte();
            // 0, 1, 2, FF
            if (((-1 > Convert.ToInt32(uESource))
                || (2 < Convert.ToInt32(uESource))) 
                && (0xFF != uESource)) 
            {
                return false;
            }

            _ESource = (0xFF != uESource) ? (EntrySource)uESource : EntrySource.Unknown;
            return true;
        }   
        /// <summary>
        /// Format values below 3 store a single name string, which is split at its first space; the
        /// others store first and last name as two strings.
        /// </summary>
        private static bool ReadEntryName(BinaryReader _BReader, FileFormats.DALRARIO.PhoneBookFormat _PhoneBookFormat, out string _FirstName, out string _LastName)
        {
            _FirstName = _LastName = String.Empty;

            if (!ReadString(_BReader, out _FirstName))
                return false;

            if (3 > (int)_PhoneBookFormat)
            {
                SplitName(_FirstName, out _FirstName, out _LastName);
            }
            else
                if (!ReadString(_BReader, out _LastName))
                    return false;

            return true;
        }
        /// <summary>
        /// Reads UTF-16 little-endian code units two bytes at a time, appending each until a 00 00
        /// unit. Returns false if no terminator turns up within as many reads as the stream has
        /// bytes.
        /// </summary>
        private static bool ReadString(BinaryReader _BReader, out string _Value)
        {
            _Value = String.Empty;
                                                    
            long iC = _BReader.BaseStream.Length;
            for (long i = 0; i < iC; i++)
            {
                byte[] oData = _BReader.ReadBytes(2);
                if (null == oData)
                    return false;
                // if 00 00 is found, no more string in buffer.
                if (0 == oData[0] && 0 == oData[1])
                    return true;

                _Value += Encoding.Unicode.GetString(oData);
            }

            return false;
        }
        #endregion
        
        /// <summary>
        /// The version text must match including its trailing CR LF, ignoring case; anything else
        /// is Invalid.
        /// </summary>
        private static FileFormats.DALRARIO.PhoneBookFormat GetPhoneBookFormat(string _Format)
        {
            if (String.IsNullOrEmpty(_Format))
                return FileFormats.DALRARIO.PhoneBookFormat.Invalid;

            if (0 == String.Compare(_Format, PhoneBookVer.PbkFileVer_b100, true))
                return FileFormats.DALRARIO.PhoneBookFormat.Binary100;

            if (0 == String.Compare(_Format, PhoneBookVer.PbkFileVer_b200, true))
                return FileFormats.DALRARIO.PhoneBookFormat.Binary200;

            if (0 == String.Compare(_Format, PhoneBookVer.PbkFileVer_b201, true))
                return FileFormats.DALRARIO.PhoneBookFormat.Binary201;

            return FileFormats.DALRARIO.PhoneBookFormat.Invalid;
        }

        /// <summary>
        /// Splits at the first space only: "Ann Marie Lee" gives Ann and Marie Lee. A name without
        /// spaces stays whole in the first name, and empty input leaves both names empty.
        /// </summary>
        public static void SplitName(string _FullName, out string _FirstName, out string _LastName)
        {
            _FirstName = _LastName = String.Empty;
            if (String.IsNullOrEmpty(_FullName))
                return;

            // return full name within _FirstName.
            _FirstName = _FullName;

            if (_FullName.Contains(" "))
            {
                string[] oData = _FullName.Split(SpaceChar, 2);
                _FirstName = oData[0];
                _LastName = oData[1];
            }
        }
    }
}
