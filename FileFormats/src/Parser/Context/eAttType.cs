namespace Parser.Context
{
	/// <summary>
	/// Identifies the attachment type.
	/// Text and Html are inline attachments.
	/// Other is for other stuff I can't identify.
	/// </summary>
	public enum eAttType
	{
		/// <summary>
		/// Other is 0, so an unset eAttType reads as Other.
		/// </summary>
		Other,
		Text,
		Html
	}
}
