using System;
using System.IO;
using System.Collections.Generic;

namespace FileFormats.DALRARIO {
	/// <summary>
	/// This enum defines PhoneBook file formats version 1.0 and 1.1
	/// 
	/// Binary 1.0 is very first version of the Phone Book presenatation format.
	/// This is a "plain" data stream. There are more
	/// pointers to different "types" of data, most valueble of which is 
	/// Name/Numbers stream. This format is NOT an "alignment" format, and uses
	/// same data pesistence approach as version 1.1:
	/// Array of LongValues
	/// Array of ShortValues
	/// Array of PhonesValues
	/// size_t for + 4 bytes for every String value (Length followed by Value bytes) 
	/// Identifier service stream
	/// 4 bytes CRC
	/// 
	/// Binary 1.1 (code name PBRTUCSBPIU) - is the format used by former version 
	/// 1.x and 2.w of PhoneBook. Due to lack of correct Serialize/Deserialize for 
	/// string classes this format was built using main data stream and optional 
	/// "weak pointers" with indexes stored insted of actual pointers to different 
	/// data structures.
	/// On 64-bit architecture we get:
	/// Array of LongValues - 8 bytes per entry
	/// Array of ShortValues - 4 bytes per entry
	/// Array of PhonesValues - 2 bytes per entry
	/// size_t for + 2 bytes for every String value (Length followed by Value bytes) 
	///  + Some weak pointers..
	/// Identifier service stream
	/// 4 bytes CRC and 4 bytes for data stream length - to allow encryption of 
	///                      whole file.
	/// 
	/// This format is large due to internal alignments to allow 64-bit environment 
	/// to provide as much speed as possible while working with the data. Data
	/// "Serialization/Deserialization" IS different in compare to Binary100, and 
	/// totally diffrent when an strings are concerned. The only "pHole" for 
	/// hackers out there is THE CRC IS NOT PROVIDING *ANY* PROTECTION...
	/// 
	/// Binary 2.0-2.4/3.0 formats - are the same that was used by w2k/2003 PhoneBook
	/// which was serialized in plain stream one by one. Every field significancy 
	/// comes from "field seperator" which is "-1". Due to CPB and PhoneCallCenter
	/// spacification the format has been "aligned" according to that requirements.
	/// 
	/// Format defined for CPB and PhoneCallCenter:
	/// 
	/// -------------------------------- FILE Structure ---------------------------------
	/// | Signature HDR |              Data Stream              | Decryption Key + 4 bytes
	/// ---------------------------------------------------------------------------------
	/// 
	/// Signature HDR: 	 MAGIC STRING	 VERSION	 NULL 
	/// ----------------------------------------------
	/// size in bytes	 	32		 4		 1
	/// 
	/// *Note:  NULL attribute is not respected in Version 2.0, as it's always ZERO!
	///         also 2.0 key is not "DecryptionKey" but main program "ENCRY.DLL" itself...
	///
	/// USED In: OLD CPB (version 1.1 & version 2.0)
	/// 
	/// The actual data stream is divided as described in the followng:
	/// 
	/// * PhoneBookEntry = Name(String), Notes(String), WebPage(String), EMailAddress(String), PhonesList
	/// * CallCenter = Name(String), CompanyName(String), PhonesList, WebPage(String), Notes(String)
	/// * IdentifiedData = Name(String), CompanyName(String), Notes(String), WebPage(String), 
	///                    EMailAddress(String), PhonesList, Address(String)
	/// 
	/// when, struct PhonesList{ Count(Short), ArryOfShorts[Count] }
	/// 
	/// When retrieving from stream we should use ZERO at offset 0 as "First number in Phones List" 
	/// Then read ArrayOfShorts[Count] and start serializing objects (names).
	/// 
	/// When serializing objects we must write into stream ZERO as "first number in phones list"
	/// Then serialize each number of this object into Stream as WORD or cast to Int16.
	/// All Numbers by themselves, as well as "Count" of numbers are stored in the same array
	/// that holds ONLY valid "draw positions" of the numbers which requires extra offset parameter
	/// to be provided by the call to GetNumberByIndex(int _nIndex) function.
	///
	/// Note that data is ALWAYS "exact" - i.e. if there is only TWO objects of 1000 objects
	/// list, that have only ONE "phone number" each, there will be 1002 objects in "Phones List"
	/// array and Uninterpretable object will have Count = 2, indexes will point to 1 and 2, "exactly"
	/// as long as two objects are the FIRST objects in total list.
	/// 
	/// Binary_2.0 - format is very close to Binary_1.1, but it does not have "weak referencies" and
	/// all fields processed strictly one by one. "Deserialization" code instantiates appropriate
	/// object and depending of the "type" of the field, assigns Object.field to
	/// new instance of the object. 
	/// 
	/// In order to provide extendable format, "new" fields could identify themselves by name. Such
	/// "named" fields are: CompanyName, Address, NamePAddress, option fields etc.
	/// Doing so, Identified - service can "skip" such named field and provide rest of the data to
	/// the front end. This is done in this way - service does always "ask" for NAME field first,
	/// then tries to "interpret" another field..
	/// Format_Name: field_id (equals to -1), value_1, value_2, ..., value_n, delimiter (equals to NULL)
	/// 
	/// In this format we do still use not Key/Signature/Flaggs or CRC to provide any protection.
	/// The plain idea about "additional services" is that, File DECODED by service, is passed
	/// by "green light" to the Application that use service, with no verification of signature or 
	/// CRC value at all! Later versions might use one of it.
	/// </summary>
	public enum PhoneBookFormat : int {
		/// <summary>
		/// Invalid is -1 so it never equals a real format. The rest count up from Binary100 = 0,
		/// giving OldPbkMngr 1, OldGreekPbkMngr 2, Binary200 3 and Binary201 4.
		/// </summary>
		Invalid = -1,
		/// <summary>
		/// phonebook.dat 1.0 binary format (data stream only)
		/// </summary>
		Binary100 = 0,

		/// <summary>
		/// central_phonebook.pb 1.0 format (plain text)
		/// </summary>
		OldPbkMngr,

		/// <summary>
		/// central_phonebook.pb 1.0 format with Greek language (plain text)
		/// </summary>
		OldGreekPbkMngr,

		/// <summary>
		/// phonebook.dat 1.1 binary format (with two service streams)
		/// </summary>
		Binary200,

		/// <summary>
		/// phonebook.dat 2.0-2.4/3.0 binary format (with key & CRC).
		/// </summary>
		Binary201,

		// ============================================================
		// this one should be the last one in list 
		// and points to the last format in this enum
		// to maximize it's value properly...
		MaxSupported = Binary201
	}	// enum PhoneBookFormat

}	// end namespace 
