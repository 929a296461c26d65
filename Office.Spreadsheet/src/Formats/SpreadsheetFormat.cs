using System.IO;

namespace Office.Spreadsheet.Formats
{
	/// <summary>
	/// This is the base class for all other spreadsheet format subclasses.
	/// 
	/// It is a factory for spreadsheet documents. A spreadsheet is a collection of named
	/// cells that can interrelate using value, references, and formulas.
	/// </summary>
	public abstract class SpreadsheetFormat
	{
	    public virtual SpreadsheetDocument Open(string fileName)
		{
		    // FileShare.Read lets other readers open the file at the same time. The stream is
		    // closed as soon as Open(Stream) returns, so that overload must finish reading before
		    // it returns.
		    using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
		    {
		        return Open(stream);
		    }
		} 

		// derived classes must override this method
        public abstract SpreadsheetDocument Open(Stream stream);
	}
}
