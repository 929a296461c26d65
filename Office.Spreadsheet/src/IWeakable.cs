namespace Office.Spreadsheet
{
	/// <summary>
	/// A value kept in a WeakDictionary. It holds the dictionary's holder object, so the holder
	/// lives exactly as long as the value.
	/// </summary>
	internal interface IWeakable
	{
		object WeakHolder { get; set; }
	}
}
