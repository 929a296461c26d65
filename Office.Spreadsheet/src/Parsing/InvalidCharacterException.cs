using System;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// The formula text holds a character that no token can start with or contain there.
	/// </summary>
	internal class InvalidCharacterException : ApplicationException
	{
		public readonly char Character;

		public InvalidCharacterException(char c)
			: base("Invalid character '" + c + "'")
		{
			Character = c;
		}
	}
}
