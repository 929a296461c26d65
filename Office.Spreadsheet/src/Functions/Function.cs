using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Functions
{
	/// <summary>
	/// A worksheet function a formula can call. Its arguments arrive unevaluated; Invoke works
	/// them out (a reference gives its cell or range, anything else its value) and hands them to
	/// the implementation.
	/// </summary>
	public abstract class Function
	{
		/// <summary>
		/// The name in upper case, as formulas are stored.
		/// </summary>
		public abstract string Name { get; }

		/// <summary>
		/// The name as the user's language writes it.
		/// </summary>
		public abstract string LocalizedName { get; }

		internal abstract int MaximumParameterCount { get; }

		/// <summary>
		/// The function looks at its arguments' references, not at their values (as ROW does), so
		/// the cells it refers to are not precedents of the formula.
		/// </summary>
		internal abstract bool NoValueAccess { get; }

		protected abstract object InvokeImp(Cell caller, Worksheet worksheet, Workbook workbook, object[] args);

		internal object Invoke(EvaluationContext context, List<Expression> arguments)
		{
			object[] args = new object[arguments.Count];
			for (int i = 0; i < args.Length; i++)
				args[i] = arguments[i].GetObject(context);
			return InvokeImp(context.Target, context.Worksheet, context.Workbook, args);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
