/*
 * Base of every evaluable formula expression. Subclasses supply the text, sub-expressions,
 * precedents, offsetting, transposition and the raw GetObjectImp result. GetObject, GetValue and
 * GetNormalizedValue build on that result by catching errors, reading cell values and normalizing.
 */
namespace Office.Spreadsheet.Expressions
{
	using System.Collections.Generic;
	using Collections;
	using Extensibility;

	internal abstract class Expression : UnqualifiedExpressionBase
	{
		public abstract string GetText(TextContext context);

		public abstract IEnumerable<Expression> GetSubExpressions();

		public abstract IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context);

		protected abstract object GetObjectImp(EvaluationContext context);

		public abstract Expression Offset(CellRelativeAddress a);

		internal abstract Expression Transposed(Cell target);

		public override Expression QualifiedExpression(Parsing.RangeFactory factory)
		{
			return this;
		}

		/// <summary>
		/// An ErrorException thrown during evaluation becomes the value error instead of
		/// propagating to the caller.
		/// </summary>
		public object GetObject(EvaluationContext context)
		{
			try
			{
				return GetObjectImp(context);
			}
			catch (ErrorException)
			{
				return Errors.ValueError;
			}
		}

		public object GetNormalizedValue(EvaluationContext context)
		{
			var value = GetValueAsTop(context);
			return CellHelper.NormalizedValue(value);
		}

		/// <summary>
		/// At the top of a formula an empty result counts as 0.0, and only then is it normalized.
		/// </summary>
		protected virtual object GetValueAsTop(EvaluationContext caller)
		{
			var value = GetValue(caller);
			if (value == null)
				value = 0.0;
			return value;
		}

		// Does not normalize the returned value
		public virtual object GetValue(EvaluationContext caller)
		{
			var result = GetObject(caller);
			if (result is Cell)
				result = ((Cell)result).Value;
			return result;
		}
	}
}
