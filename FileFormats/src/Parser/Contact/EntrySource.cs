namespace Parser.Contact
{
	public enum EntrySource
	{
		// make sure the enums follow IntCodec's sequence for easy storage
		Invalid = -2,
		/// <summary>
		/// Counting up from Invalid gives Unknown -1, Phone 0, SIM 1, VendorSpecific 2.
		/// </summary>
		Unknown,
		Phone,
		SIM,
		VendorSpecific
	}
}
