namespace Parser.Calendar
{
	/// <summary>
	/// NoneRepeat is 0; renaming any member breaks stored text values.
	/// </summary>
	public enum RepeatType
	{
		// the order is important, and the values as well
		// since I use .ToString to store the data
		NoneRepeat, Daily, Weekly, MonthlyOnDay, MonthlyOnDate, YearlyOnDay, YearlyOnDate
	}

	/// <summary>
	/// Renaming a member breaks stored text, and reordering shifts the integer values.
	/// </summary>
	public enum Status
	{
		// the order is important, and the values as well
		// since I use .ToString to store the data
		None,
		Accepted,
		Incomplete,
		Sent,
		Tentative,
		Confirmed,
		Declined,
		Completed,
		Delegated,
		InProgress,
		WaitingOnInfo
	}
}
