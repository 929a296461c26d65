/*
 * Wraps an ErrorType and maps it to and from spreadsheet error codes such as "#DIV/0!". Code and
 * ToString turn the type into its text. Parse goes the other way and accepts each code with or
 * without its trailing punctuation. Two Error objects are equal when their types match.
 */
using System;

namespace Office.Spreadsheet {
	public class Error {
		readonly ErrorType type;
		public Error(ErrorType type) {
			this.type = type;
		}

		public ErrorType Type {
			get {
				return type;
			}
		}

		public override bool Equals(object obj) {
			Error other = obj as Error;
			if(other == null)
				return false;

			return Type == other.Type;
		}

		public override int GetHashCode() {
			return Type.GetHashCode();
		}

		public string Code {
			get {
				switch(type) {
					case ErrorType.Div0:
						return "#DIV/0!";
					case ErrorType.NA:
						return "#N/A";
					case ErrorType.Name:
						return "#NAME?";
					case ErrorType.Num:
						return "#NUM!";
					case ErrorType.Ref:
						return "#REF!";
					case ErrorType.Null:
						return "#NULL!";
					case ErrorType.Value:
						return "#VALUE!";
					default:
						// Any ErrorType value not listed here has no code and throws.
						throw new NotSupportedException();
				}
			}
		}
		#region ToString
		public override string ToString() {
			return Code;
		}
		#endregion
		#region static factory methods
		internal static object CreateRefError(object value) {
			return new RefError(value);
		}
		public static Error RefError {
			get {
				// Builds a new instance on every read, with no value attached.
				return new RefError(null);
			}
		}
		internal static object Parse(string s) {
			// Matching is ordinal and case-sensitive, so "#value!" is rejected. A null string
			// matches no case and falls through to the throw.
			switch(s) {
				case "#VALUE":
				case "#VALUE!":
					return Errors.ValueError;
				case "#REF":
				case "#REF!":
					return RefError;
				case "#DIV":
				case "#DIV/0!":
					return Errors.DivError;
				case "#NA":
				case "#N/A":
				case "#N/A!":
					return Errors.NaError;
				case "#NAME":
				case "#NAME?":
					return Errors.NameError;
				case "#NUM":
				case "#NUM!":
					return Errors.NumError;
				case "#NULL":
				case "#NULL!":
					return new Error(ErrorType.Null);
				default :
					throw new NotSupportedException(s);
			}
		}
		#endregion
	}
}
