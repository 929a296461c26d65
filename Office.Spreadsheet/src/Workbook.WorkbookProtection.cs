using Office.Core.Serialization;

namespace Office.Spreadsheet 
{
/// <summary>
/// Provides access to the Microsoft Excel object model description of a Microsoft Excel workbook document's protection settings.
/// </summary>
public class WorkbookProtection :IOfficeXmlSerializable
{
	#region IOfficeXmlSerializable Members
	/// <summary>
	/// Passwords are kept as the attribute text read and are null when absent. No hashing is done
	/// here.
	/// </summary>
	string workbookPassword;
	string revisionsPassword;
	bool lockStructure;
	bool lockWindows;
	bool lockRevision;
	/// <summary>
	/// Explicit implementation, so it is reachable only through IOfficeXmlSerializable.
	/// </summary>
	void IOfficeXmlSerializable.ReadXml(ReadContext context)
	{
		using (ReadContext c = context.Read("workbookProtection"))
		{
			workbookPassword		= c.GetOptionalString("workbookPassword");
			revisionsPassword		= c.GetOptionalString("revisionsPassword");
			// Flags default to false on both read and write, so false round-trips as an absent
			// attribute.
			lockStructure			= c.GetOptionalBoolean("lockStructure", false);
			lockWindows				= c.GetOptionalBoolean("lockWindows", false);
			lockRevision			= c.GetOptionalBoolean("lockRevision", false);
		}
	}

	void IOfficeXmlSerializable.WriteXml(WriteContext context)
	{
		using (WriteContext c = context.Write("workbookProtection"))
		{
			c.SetOptionalString("workbookPassword",		workbookPassword);
			c.SetOptionalString("revisionsPassword",	revisionsPassword);
			c.SetOptionalBoolean("lockStructure",		lockStructure, false);
			c.SetOptionalBoolean("lockWindows",			lockWindows, false);
			c.SetOptionalBoolean("lockRevision",		lockRevision, false);
		}
	}
	#endregion
	#region Office.Spreadsheet.IWorkbookProtection Members

	/// <summary>
	/// Sets or returns a password used to protect a workbook from its unauthorized use.
	///</summary>
	public string Password
	{
		get	{ return workbookPassword; }
		set	{ workbookPassword = value; }
	}

	/// <summary>
	/// Sets or returns a password used to protect the shared revision list.
	///</summary>
	public string RevisionPassword
	{
		get	{ return revisionsPassword; }
		set	{ revisionsPassword = value; }
	}

	/// <summary>
	/// Sets or returns True if the workbook's structure is protected. When protecting the structure of a workbook, you can also optionally require a password. The default value is False.
	///</summary>
	public bool LockStructure
	{
		get	{ return lockStructure; }
		set	{ lockStructure = value;}
	}

	/// <summary>
	/// Sets or returns True if the workbook's windows are protected. When protecting the windows of a workbook, you can also optionally require a password. The default value is False.
	///</summary>
	public bool LockWindows
	{
		get	{ return lockWindows;}
		set	{ lockWindows = value;}
	}

	/// <summary>
	/// Sets or returns True if collaborative work related settings in the workbook are protected. The default value is False.
	///</summary>
	public bool LockRevision
	{
		get	{ return lockRevision;}
		set	{ lockRevision = value;}
	}
	#endregion
}
}
