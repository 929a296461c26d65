using System;

namespace FileFormats.DALRARIO
{
	/// <summary>
	/// Type of Value that has been stored and restored from binary format.
	/// Type is stored as "bit" set value so, there could be Number that is 
	/// both, Home and Fax number...
	/// 
	/// sXxxxx types stands for "String" types. They are stored in extra 
	/// structures appended after i.e. "Name" value in format "sXxxxx=Value"
	/// 
	/// Objects could have more than one "phone", "note",... value of the same or
	/// different type i.e. there could be and most cases are two phone number of
	/// same type (Mobile) or of different types (Mobile and Fax).
	/// 
	/// This type can be stored as few single bits (!0x000xxxxx) too so values only
	/// validated as (flag != 0). It's done that way to simplify front end search and
	/// alignment procedures.
	/// </summary>
	public enum FieldType
	{
		UnDefined = 0,

		/// <summary>
		/// Phone-number kinds use the low 12 bits and string kinds start at 0x10000. A stored value
		/// may combine several bits, so it is tested with (flag != 0) after masking rather than by
		/// equality.
		/// </summary>
		nGeneral = 0x000001,
		nMobile = 0x000002,
		nMobileWork = 0x000004,
		nMobileHome = 0x000008,

		nWork = 0x000010,
		nHome = 0x000020,
		nFax = 0x000040,
		nFaxWork = 0x000080,
		nFaxHome = 0x000100,
		nPager = 0x000200,
		nDirectCall = 0x000400,
		nMobileDC = 0x000800,

		// strings
		sNotes = 0x10000,
		sWeb = 0x20000,
		sWebWork = 0x40000,
		sWebHome = 0x80000,
		sEmail = 0x100000,
		sEmailWork = 0x200000,
		sEmailHome = 0x400000,
		sAddress = 0x800000,
		sCompany = 0x1000000,
		sDirectCall = 0x2000000,

		// from version 1.5
		sIPAddress = 0x4000000,
		/// <summary>
		/// This is the highest defined bit. The uint indexer of TypesDB turns anything above it
		/// into sNotes.
		/// </summary>
		sIdenTalkGroup = 0x8000000
	}	// enum FieldType


	/// <summary>
	/// This class used for inpterpreting IDENTIFIED field type code as defined
	/// in format description. It is a singleton class that inplements indexers to 
	/// the static readonly definitions for convenience of code reading.
	/// </summary>
	public class TypesDB
	{
		/// <summary>
		/// Singleton
		/// </summary>
		public static readonly TypesDB Instance = new TypesDB();

		/// <summary>
		/// The array index is the stored byte code, so the order must not change. It follows
		/// LegacyNumberTypes codes 0 to 5.
		/// </summary>
		public static readonly FieldType[] NumTypesArray = {
			FieldType.nGeneral,	// 0x00
			FieldType.nHome,	// 0x01
			FieldType.nMobile,	// 0x02
			FieldType.nWork,	// 0x03
			FieldType.nFax,		// 0x04
			FieldType.nPager	// 0x05
		};

		/// <summary>
		/// The index is the stored byte code of an extra (string) field. Codes 5 and above fall
		/// back to sNotes.
		/// </summary>
		public static readonly FieldType[] ExtraTypesArray = {
			FieldType.sEmail,		// 0x00
			FieldType.sAddress,		// 0x01
			FieldType.sNotes,		// 0x02
			FieldType.sWeb,			// 0x03
			FieldType.sDirectCall	// 0x04
		};

		/// <summary>
		/// Indexer property to the table of static readony definitions of Field types.
		/// </summary>
		/// <param name="_btBinaryValue">BYTE value of the field type "id" as 
		/// has been red from appllication DB file (persistable object)</param>
		/// <param name="_bIsExtraField">Whether or not this type points to the 
		/// type descriptor of which should be taken from NumberTypes array or
		/// ExtraTypes array</param>
		/// <returns>FieldType instance which corresponds passed aurguments.</returns>
		public FieldType this[byte _btBinaryValue, bool _bIsExtraField]
		{
			get
			{	// Convert binary Type to FieldType 
				return ConvertType( _btBinaryValue, _bIsExtraField );
			}
		}	// [] indexer get accessor

		/// <summary>
		/// Indexer property to interpret legacy PhoneBook Types into 
		/// FieldType value that is used in current version of PhoneBook
		/// as new field types.
		/// </summary>
		/// <param name="_LegacyType">LegacyNumberTypes enum value of 
		/// phone number type to be converted to FieldType enum value.</param>
		/// <returns>FieldType enum value converted from corresponding 
		/// LegacyNumberTypes value</returns>
		public FieldType this[LegacyNumberTypes _LegacyType]
		{
			get
			{
				switch ( _LegacyType )
				{
					case LegacyNumberTypes.Legacy_Home:
						return FieldType.nHome;
					case LegacyNumberTypes.Legacy_Mobile:
						return FieldType.nMobile;
					case LegacyNumberTypes.Legacy_Work:
						return FieldType.nWork;
					case LegacyNumberTypes.Legacy_Fax:
						// Legacy_Fax maps to nFaxHome here, while byte code 4 through ConvertType
						// maps to nFax. Unknown legacy values give nGeneral.
						return FieldType.nFaxHome;
					case LegacyNumberTypes.Legacy_Pager:
						return FieldType.nPager;
					default:
						return FieldType.nGeneral;
				}
			}
		}	// [] indexer get accessor

		/// <summary>
		/// Indexer property to the 32-bit raw value of phone field type
		/// </summary>
		/// <param name="_uiBinaryValue">32-bit raw value of the phone field
		/// type to be converted into FieldType enum value</param>
		/// <returns>FieldType enum value that corresponds to given value of
		/// raw data in argument</returns>
		public FieldType this[uint _uiBinaryValue]
		{
			get
			{
				// Values up to 0x8000000 are cast unchanged, bit combinations included, so 0x22
				// gives nMobile | nHome. A value such as 0x10000000 gives sNotes.
				if ( (uint) FieldType.sIdenTalkGroup < _uiBinaryValue )
					return FieldType.sNotes;

				return (FieldType) _uiBinaryValue;
			}
		}	// [] indexer get accessor

		/// <summary>
		/// Private so that Instance is the only object.
		/// </summary>
		private TypesDB() { }	// singleton

		/// <summary>
		/// Converts binary field type code into FieldType value.
		/// </summary>
		/// <param name="_btType">Binary field type code.</param>
		/// <param name="_bIsExtraField">Whether the code belongs to extra (string) fields.</param>
		/// <returns>FieldType value that corresponds to the code.</returns>
		public static FieldType ConvertType( byte _btType, bool _bIsExtraField )
		{
			if ( _bIsExtraField )
			{
				// Out-of-range codes never throw; they map to the default of their group.
				if ( _btType >= ExtraTypesArray.Length )
					return FieldType.sNotes;	// default

				return ExtraTypesArray[_btType];
			}

			// else
			if ( _btType >= NumTypesArray.Length )
				return FieldType.nGeneral;	// default

			return NumTypesArray[_btType];
		}


	}	// class TypesDB


	/// <summary>
	/// This enum values defines legacy PhoneBook number types.
	/// </summary>
	public enum LegacyNumberTypes
	{
		Legacy_General = 0, Legacy_Home = 1, Legacy_Mobile = 2,
		Legacy_Work = 3, Legacy_Fax = 4, Legacy_Pager = 5,
	} // enum LegacyNumberTypes
}	// namespace DALRARIO
