/*
 * Holds one parsed attribute: its qualified name, its literal value and the quote character it was
 * written with. Reset overwrites all three at once, so an instance can be reused.
 */
using System;

namespace Office.Vml.Parsing 
{
	class Attribute
	{
		private string _literalValue;
		private QualifiedName _qualifiedName;
		internal char QuoteChar;

		#region LocalName

		public string LocalName 
		{
			get { return _qualifiedName.LocalName; }
		}

		#endregion 

		#region Prefix

		public string Prefix 
		{
			get { return _qualifiedName.Prefix; }
		}

		#endregion

		#region Name 

		/// <summary>
		/// Gets the attribute name (including any colons).
		/// </summary>
		public QualifiedName Name
		{ 
			get { return _qualifiedName; }
		}

		#endregion

		#region Value

		public string Value
		{
			get 
			{
				// Returns the stored value either way; null means no literal value was given.
				if (_literalValue != null)
					return _literalValue;
				return null;
			}
			set
			{
				_literalValue = value;
			}
		}

		#endregion 

		#region IsDefault property

		/// <summary>
		/// True exactly when Value is null.
		/// </summary>
		public bool IsDefault 
		{
			get
			{
				return _literalValue == null;
			}
		}
		#endregion

		public void Reset(QualifiedName fullName, string value, char quote )
		{
			_qualifiedName = fullName;
			_literalValue = value;
			QuoteChar = quote;
		}

	}
}
