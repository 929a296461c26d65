using System;
using Utils;

namespace Parser.Calendar
{
	/// <summary>
	/// Subtype of the event.
	/// </summary>
	[Flags]
	public enum EventSubType : uint
	{
		/// <summary>
		/// The underlying type is uint because Other uses bit 31 (0x80000000), which does not fit
		/// in int. Invalid is 0, while None is its own bit 0x1.
		/// </summary>
		Accounting = 0x8000000, Anniversary = 0x20, Appointment = 0x8, Birthday = 0x10, Breakfast = 0x400,
		Business = 0x10000, Dinner = 0x1000, Education = 0x2000, Entertainment = 0x200, Gifts = 0x1000000,
		Goals = 0x2000000, Holiday = 0x80, Ideas = 0x4000000, Important = 0x10000000, Invalid = 0x0,
		Lunch = 0x800, Meeting = 0x4, Memo = 0x400000, NationalHoliday = 0x100, None = 0x1, Note = 0x800000,
		Other = 0x80000000, Party = 0x8000, Personal = 0x2, PhoneCall = 0x40,
		Private = 0x20000000, Reminder = 0x200000, SickDay = 0x20000, Special = 0x40000, Task = 0x100000,
		Travel = 0x4000, Vacation = 0x80000
	}	// EventSubType


	/// <summary>
	/// There are three fields that exist in Table 6: Name Date Repeat-Until, CompletedDate, and 
	/// Priority. The first is not used at all.The second and the third fields have very 
	/// straight-forward meaning. CompletedDate is the date that the user entered as the 
	/// completed date, not the exact time of trigger. "Priority" is a number indicator of 
	/// the priority (amount) and should not be confused with "emergency", "security" 
	/// or something else, defined by the OS. It serves for ordering and searching purposes.
	/// 
	/// Priority value to CallCenter XML is:
	/// 1 -> low
	/// 2 -> normal
	/// 3 -> High
	/// </summary>
	public enum Priority {
		/// <summary>
		/// Normal takes 2 implicitly, keeping the 1, 2, 3 mapping to low, normal and high.
		/// </summary>
		Low = 0x1, Normal, High = 0x3
	}	// Priority


	/// <summary>
	/// Repeat position is used with Date repeat type. It can point to the "last" "n-th" "head"
	/// "tail" day of teh month. 
	/// </summary>
	[Flags]
	public enum RepeatOrder
	{
		/// <summary>
		/// One bit per position, starting at 0x100 above the low byte.
		/// </summary>
		First = 0x100, Second = 0x200, Third = 0x400, Fourth = 0x800, Last = 0x1000
	}	// RepeatOrder


	/// <summary>
	/// Tests as well as current WinXP implementation of the service ignores the 
	/// empty string(“”) string values of the items: subject, location, detail and 
	/// alarm. If this updated identify(=update) service should also except the 
	/// empty string, then the service should return an "invalid XML return code".
	/// </summary>
	[Flags]
	public enum FieldType {
		/// <summary>
		/// sAllStrings (0xff) covers the string fields 0x1 to 0x10 and the unused bits up to 0x80,
		/// and the dates start at 0x100. This shares its name with FileFormats.DALRARIO.FieldType,
		/// so code importing both namespaces must qualify it.
		/// </summary>
		NotDefined = 0x0, Subject = 0x1, Location = 0x2, Details = 0x4, AlarmString = 0x8, Tag = 0x10,
		sAllStrings = 0xff, StartDate = 0x100, EndDate = 0x200, AlarmTime = 0x400, RepeatUntilDate = 0x800,
		CompletedDate = 0x1000, AlarmEnabled = 0x10000, Vibrator = 0x20000, RepeatType = 0x40000,
		RepeatPosition = 0x80000, RepeatEvery = 0x100000, Status = 0x200000, Priority = 0x400000, SubEventType = 0x800000
	}	// FieldType


	/// <summary>
	/// This type defines item types that are possible in Today.XML file that could
	/// be read and is used by CallCenter and FrontDesk applications. Note that, some
	/// features like "SubEventTypes" are not registered in MobileSetup framework as 
	/// it was before with version 3.6.3-w4.3.x wince application...
	/// </summary>
	[Flags]
	public enum EventType {
		/// <summary>
		/// All is 0xFFFF, wider than Calendar | Note | Task (0x7).
		/// </summary>
		None = 0, Calendar = 0x1, Note = 0x2, Task = 0x4, All = 0xFFFF
	}	// EventType

}	// namespace Parser.Calendar
