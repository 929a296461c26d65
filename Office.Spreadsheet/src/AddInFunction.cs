using System;
using System.Reflection;
using Office.Spreadsheet.Extensibility;
using Office.Spreadsheet.Functions;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A worksheet function implemented by a public static method of an add-in. The arguments
	/// are converted to the method's parameter types by the add-in API's converters; a conversion
	/// error, or an error the method throws, is the result.
	/// </summary>
	public class AddInFunction : Function
	{
		private readonly MethodInfo _method;
		private readonly IFunctionLocalizer _localizer;
		private readonly ParametersConverter _converter;
		private readonly string _name;

		internal AddInFunction(MethodInfo method, IFunctionLocalizer localizer)
		{
			_method = method;
			_localizer = localizer;
			_converter = new ParametersConverter(method);
			string name = method.Name;
			foreach (AddInFunctionAttribute attribute in method.GetCustomAttributes(typeof(AddInFunctionAttribute), false))
			{
				if (attribute.Name != null)
					name = attribute.Name;
			}
			_name = name.ToUpper();
		}

		public MethodInfo Method
		{
			get { return _method; }
		}

		public override string Name
		{
			get { return _name; }
		}

		public override string LocalizedName
		{
			get { return _localizer == null ? _name : _localizer.GetLocalName(_name); }
		}

		/// <summary>
		/// Parameters the engine fills (the worksheet or the calling cell) do not count; a params
		/// array takes any number.
		/// </summary>
		internal override int MaximumParameterCount
		{
			get
			{
				int count = 0;
				foreach (ParameterConversionData data in _converter.ParameterData)
				{
					if (data.IsParams)
						return int.MaxValue;
					if (!data.IsWorksheetContext && !data.IsCellContext)
						count++;
				}
				return count;
			}
		}

		internal override bool NoValueAccess
		{
			get { return _method.GetCustomAttributes(typeof(NoValueAccessAttribute), false).Length > 0; }
		}

		protected override object InvokeImp(Cell caller, Worksheet worksheet, Workbook workbook, object[] args)
		{
			Error error = null;
			object[] parameters;
			try
			{
				parameters = _converter.TransformParameters(caller, worksheet, workbook, args, ref error);
			}
			catch (ErrorException e)
			{
				return e.Error;
			}
			if (error != null)
				return error;
			// Numbers reach int parameters truncated, as the add-in API's converters truncate them.
			for (int i = 0; i < parameters.Length; i++)
				if (parameters[i] is double && _converter.ParameterData[i].ParameterType == typeof(int))
					parameters[i] = (int)(double)parameters[i];
			try
			{
				return _method.Invoke(null, parameters);
			}
			catch (TargetInvocationException e)
			{
				ErrorException inner = e.InnerException as ErrorException;
				return inner != null ? inner.Error : Errors.ValueError;
			}
			catch (TargetParameterCountException)
			{
				// More arguments than the method takes.
				return Errors.ValueError;
			}
			catch (ArgumentException)
			{
				// The arguments did not fit the parameter types.
				return Errors.ValueError;
			}
		}
	}
}
