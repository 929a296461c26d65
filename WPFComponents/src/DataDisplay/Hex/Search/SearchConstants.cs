namespace WPFComponents.DataDisplay.Hex.Search
{
	/// <summary>
	/// Possible types of additional data for AdaptiveSlot search.
	/// </summary>
	public enum AdditionalDataType
	{
		Hex,
		TextASCII,
		TextUTF8,
		TextUnicode,
		Text7Bit
	}

	/// <summary>
	/// Type of search direction.
	/// </summary>
	internal enum SearchDirection
	{
		/// <summary>
		/// Down moves toward higher offsets, Up toward lower ones.
		/// </summary>
		Down,
		Up
	}

	/// <summary>
	/// Possible target of output.
	/// </summary>
	internal enum SearchOutputTarget
	{
		/// <summary>
		/// Sets whether results go to a new tab, replace the active tab, or are added to it.
		/// </summary>
		New, // New tab
		ActiveOverride, // active tab override
		ActiveAppend // active tab append
	}

	/// <summary>
	/// Types of search.
	/// </summary>
	internal enum SearchType
	{
		/// <summary>
		/// Picks how the search input is read: raw data, regex, pattern, code, or 7-bit text.
		/// </summary>
		Data,
		Regex,
		Pattern,
		Code,
		SevenBit
	}
}
