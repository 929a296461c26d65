namespace Parser.SMS
{
	public enum FolderType
	{
		/// <summary>
		/// MinVal and MaxVal are aliases of Unknown and Other, so a range check from MinVal to
		/// MaxVal covers 0 through 6; a new folder placed after Other needs MaxVal moved too.
		/// </summary>
		MinVal = Unknown,

		Unknown = 0,

		/// <summary>
		/// Messages received by the phone
		/// </summary>
		Inbox = 1,

		/// <summary>
		/// Messages sent by the phone
		/// </summary>
		Sent = 2,

		/// <summary>
		/// Messages which have not been sent yet
		/// </summary>
		Drafts = 3,

		/// <summary>
		/// Messages which have been archived
		/// </summary>
		Archive = 4,

		/// <summary>
		/// Messages which are in the outbox, waiting to be send
		/// </summary>
		Outbox = 5,

		/// <summary>
		/// Locally added folders
		/// </summary>
		Other = 6,

		MaxVal = Other
	}

	/// <summary>
	/// Incoming is 0 and Outgoing is 1, since no values are given; reordering changes the icon
	/// index each name maps to.
	/// </summary>
	public enum SMsType
	{
		// use this order, as the index int is also used for icon identification
		Incoming, Outgoing
	}

	/// <summary>
	/// Values run 1 through 7, with Archived being 7.
	/// </summary>
	public enum SMSIcon
	{
		// can't use zero, as that's by default the unknown enum
		Incoming = 1, Outgoing, Draft, UnreadIncoming, UnsentOutgoing, UnprocessedDraft, Archived
	}

	public enum StatusType
	{
		Unknown = 0, Read, Unread, Sent, Unsent
	}

	/// <summary>
	/// Determines the storage location of the SMs.
	/// Note that the sequence is important, since other code makes assumptions
	/// about the index int values.
	/// </summary>
	public enum SMsSource
	{
		/// <summary>
		/// Values follow declaration order: Phone is 1, SIM is 2, Mixed is 3.
		/// </summary>
		Unknown = 0, Phone, SIM, Mixed
	}
}
