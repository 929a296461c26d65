/*
 * Represents a call to a function with a list of argument expressions. Offset and Transposed build
 * new calls that share the function and context and transform each argument. GetPrecedents gathers
 * the dependencies of the arguments unless the function reports NoValueAccess. GetText renders the
 * call as name, brackets and separated arguments. Evaluation passes the argument list as it stands
 * to the function's Invoke.
 */
using System.Collections.Generic;
using System.Linq;
using Office.Spreadsheet.Functions;
using System.Text;

namespace Office.Spreadsheet.Expressions
{
    /// <summary>
    /// Function invoke expression.
    /// </summary>
    class FunctionInvokeExpression : Expression
    {
        SpreadsheetContext _context;

        private readonly Function function;

        /// <summary>
        /// Held by reference and returned as is by Parameters, so changing that list changes this
        /// expression's arguments.
        /// </summary>
        private readonly List<Expression> arguments;

        public FunctionInvokeExpression(Function fn, List<Expression> arguments, SpreadsheetContext context)
        {
            this._context = context;
            this.function = fn;
            this.arguments = arguments;
        }

        public override IEnumerable<Expression> GetSubExpressions()
        {
            foreach (Expression e in arguments)
                yield return e;
        }

        internal override Expression Transposed(Cell target)
        {
            // Builds a new argument list in the original order, so transposing never changes the
            // arguments of this instance.
            return new FunctionInvokeExpression(function, Enumerable.ToList(Enumerable.Select(arguments, e => e.Transposed(target))), _context);
        }

        public override Expression Offset(CellRelativeAddress relative)
        {
            List<Expression> args = new List<Expression>();
            foreach (Expression argument in arguments)
            {
                args.Add(argument.Offset(relative));
            }
            return new FunctionInvokeExpression(function, args, _context);
        }

        public override IEnumerable<IDependencyNode> GetPrecedents(EvaluationContext context)
        {
            // When the function reports NoValueAccess, it contributes no precedents at all, even
            // where its arguments are references.
            if (function.NoValueAccess)
                yield break;
            foreach (Expression argument in arguments)
                foreach (IDependencyNode reference in argument.GetPrecedents(context))
                    yield return reference;
        }

        public override string GetText(TextContext context)
        {
            StringBuilder sb = new StringBuilder();
            string name = function.Name;
            // The displayed name comes from the text context, so it may differ from function.Name.
            name = context.GetName(name);

            sb.Append(name);
            sb.Append('(');
            for (int i = 0; i < arguments.Count; i++)
            {
                sb.Append((arguments[i]).GetText(context));
                // Separators go only between arguments. With three arguments and a ',' separator
                // the result is "NAME(a,b,c)", and with none it is "NAME()".
                if (i < arguments.Count - 1)
                    sb.Append(context.FormulaArgumentSeparator);
            }
            sb.Append(')');
            return sb.ToString();
        }

        public List<Expression> Parameters
        {
            get
            {
                return arguments;
            }
        }

        public Function Function
        {
            get
            {
                return function;
            }
        }

        protected override object GetObjectImp(EvaluationContext context)
        {
            // The arguments go to the function unevaluated, so the function decides which of them
            // to evaluate.
            return function.Invoke(context, arguments);
        }
    }
}
