/*
 * Base class for expressions whose value is fixed, plus its TRUE/FALSE subclass. Evaluation
 * returns Value, and offsetting, transposing, sub-expressions and precedents are all trivial.
 */
using System.Collections.Generic;
using Office.Spreadsheet.Parsing;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// Base class for expressions that evaluate to a constant value.
	/// </summary>
	internal abstract class ConstantExpression : Expression
	{
		public abstract object Value { get; }

		/// <summary>
		/// A constant holds no cell references, so shifting or transposing it returns the same
		/// instance.
		/// </summary>
		public override Expression Offset(CellRelativeAddress a)
		{
			return this;
		}

        public override IEnumerable<Expression> GetSubExpressions()
        {
            yield break;
        }

		protected override object GetObjectImp(EvaluationContext context)
		{
			return Value;
		}

		/// <summary>
		/// Yields nothing, so a constant never makes its formula depend on any other cell.
		/// </summary>
		public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
		{
		    yield break;
		}

		internal override Expression Transposed(Cell target)
		{
			return this;
		}
    }

	/// <summary>
	/// TRUE or FALSE
	/// </summary>
	internal class BooleanConstantExpression : ConstantExpression
	{
	    private readonly bool _value;

	    public BooleanConstantExpression(bool val)
		{
            _value = val;
		}

		public bool BooleanValue
		{
			get { return _value; }
		}

		/// <summary>
		/// Writes TRUE or FALSE in upper case whatever the TextContext.
		/// </summary>
		public override string GetText(TextContext context)
		{
			if (BooleanValue)
				return "TRUE";
			return "FALSE";
		}

		public override object Value
		{
			get { return BooleanValue; }
		}
	}

}
