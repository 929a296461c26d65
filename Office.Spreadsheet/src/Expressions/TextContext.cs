/*
 * Carries an evaluation context and an optional function localizer used when producing formula
 * text; with no localizer, names pass through unchanged and arguments are separated by a comma.
 */
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.Expressions
{
internal class TextContext
{
	private readonly EvaluationContext _evaluationContext;
	private readonly IFunctionLocalizer localizer;

	public TextContext(EvaluationContext e)
	{
		_evaluationContext = e;
	}

	public EvaluationContext EvaluationContext
	{
		get { return _evaluationContext; }
	}

	public TextContext(EvaluationContext e, IFunctionLocalizer loc)
		: this(e)
	{
		localizer = loc;
	}

	public string GetName(string name)
	{
		if (localizer != null)
		{
			return localizer.GetLocalName(name);
		}
		else
		{
			return name;
		}
	}

	public char FormulaArgumentSeparator
	{
		get
		{
			// With a localizer, the separator comes from FormulaHelper's localized setting
			// instead.
			return localizer == null ? ',' : FormulaHelper.FormulaArgumentSeparatorLocalized;
		}
	}
}
}
