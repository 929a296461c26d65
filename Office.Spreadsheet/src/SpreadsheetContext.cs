using System;
using System.Collections.Generic;
using Office.Spreadsheet.Functions;
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Defines the context code to use when converting from external spreadsheets, indicating
	/// the collections of functions that the software is supposed to recognise when encountering a function.
	/// </summary>
	public class SpreadsheetContext:IFunctionLocalizer
	{
		private readonly List<AddIn> _addins=new List<AddIn>();
		/// <summary>
		/// This is created on the first access of Default.
		/// </summary>
		private static SpreadsheetContext _default;

		public SpreadsheetContext(IEnumerable<AddIn> addins)
		{
			if (addins==null)
			{
				throw new System.ArgumentNullException("addins");
			}
			// The add-ins are copied into a private list. Their order sets lookup priority for
			// names and functions.
			_addins.AddRange(addins);
		}
		
    /// <summary>
		/// Gets the default instance.
		/// </summary>
		/// <value>The instance.</value>
		public static SpreadsheetContext Default
		{
			get
			{
				if (_default==null)
				{
					_default= new SpreadsheetContext(new AddIn []{new AddIn(typeof(Office.Spreadsheet.StandardAddIn.DateFunctions).Assembly),new AddIn(typeof(AnalysisToolPak.DateBasisType).Assembly)});
				}
				return _default;
			}
		}

		/// <summary>
		/// The list of addins that can be used to lookup for implementations of
		/// functions
		/// </summary>
		public IEnumerable<AddIn> AddIns
		{
			get
			{
				return _addins;
			}
		}


		#region IFunctionLocalizer Members

		/// <summary>
		/// The first add-in whose localizer changes the name wins, and add-ins without a localizer
		/// are skipped. If none changes it, the name is returned as given.
		/// </summary>
		public string GetLocalName(string name)
		{
			foreach (AddIn a in AddIns)
			{
				IFunctionLocalizer localizer= a.Localizer;
				if (localizer!=null)
				{
					string refound = localizer.GetLocalName(name);
					if (refound!=name)
					{
						return refound;
					}
				}
			}
			return name;
		}

		/// <summary>
		/// This follows the same first-change-wins rule as GetLocalName, in the opposite direction.
		/// </summary>
		public string GetGlobalName(string name)
		{
			foreach (AddIn a in AddIns)
			{
				IFunctionLocalizer localizer= a.Localizer;
				if (localizer!=null)
				{
					string refound = localizer.GetGlobalName(name);
					if (refound!=name)
					{
						return refound;
					}
				}
			}
			return name;
		}

		/// <summary>
		/// The context keeps no name tables, so initialization is a no-op.
		/// </summary>
		void IFunctionLocalizer.Initialize(IEnumerable<string> globalNames)
		{
			
		}
		#endregion

		/// <summary>
		/// To get the function corresponding to the specified name.
		/// </summary>
		/// <param name="name">the name of the function</param>
		/// <param name="localized">Indicates if the function name is local or not</param>
		/// <returns>The function corresponding to the specifiec name in the add-ins or null
		/// if no implementation has been found </returns>
		/// <remarks>In reality the whole function library is stored in these addins</remarks>
		public Office.Spreadsheet.Functions.Function GetFunction(string name,bool localized)
		{
			// The name is upper-cased before lookup, and a null name throws. The first add-in
			// returning a function wins, and null means no add-in has one.
			string upp=name.ToUpper();
			foreach (AddIn addin in AddIns)
			{
				var result=addin.GetFunction(upp,localized);
				if (result!=null)
				{
					return result;
				}
			}
			return null;
		}
	}
}
