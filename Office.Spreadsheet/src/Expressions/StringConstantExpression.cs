namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A text constant. In a formula it is written in double quotes; as a cell entry it may have
	/// been typed with a leading apostrophe, which keeps it from being read as a number or date.
	/// </summary>
	internal class StringConstantExpression : ConstantExpression
	{
		private readonly string _value;
		private readonly bool _withPrefix;

		public StringConstantExpression(string value)
			: this(value, false)
		{
		}

		public StringConstantExpression(string value, bool withPrefix)
		{
			_value = value;
			_withPrefix = withPrefix;
		}

		/// <summary>
		/// The entry was typed with a leading apostrophe.
		/// </summary>
		public bool WithPrefix
		{
			get { return _withPrefix; }
		}

		public override object Value
		{
			get { return _value; }
		}

		public override string GetText(TextContext context)
		{
			return "\"" + _value.Replace("\"", "\"\"") + "\"";
		}
	}
}
