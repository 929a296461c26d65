/*
 * Holds a fraction as a constant expression: its value is the fraction converted to a double, and
 * its text is the fraction's own string.
 */
namespace Office.Spreadsheet.Expressions {
	internal class FractionExpression : ConstantExpression {
		private Office.Core.Fraction f;

		public FractionExpression(Office.Core.Fraction f) {
			this.f = f;
		}
		public override object Value {
			get {
				return f.ToDouble();
			}
		}
		public override string GetText(TextContext context) {
			return f.ToString();
		}
	}
}
