namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// A name in formula text: a function, a defined name, a sheet or a cell label.
	/// </summary>
	internal abstract class IdentifierBase : Token
	{
		public readonly string Value;

		protected IdentifierBase(string value)
		{
			Value = value;
		}

		public override TokenId Type
		{
			get { return TokenId.Identifier; }
		}

		public override string ToString()
		{
			return Value;
		}
	}

	/// <summary>
	/// A name written plainly, such as SUM, Sheet1 or B2.
	/// </summary>
	internal class Identifier : IdentifierBase
	{
		public Identifier(string value)
			: base(value)
		{
		}
	}
}
