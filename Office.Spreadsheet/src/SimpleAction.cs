namespace Office.Spreadsheet
{
	/// <summary>
	/// Work to do later, such as the steps left when a file has been read.
	/// </summary>
	internal delegate void SimpleAction();
}
