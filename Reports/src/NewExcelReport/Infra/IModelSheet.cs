using ReportBase;

using System;

namespace Reports.NewExcelReport.Infra
{
	#region Usings

	using System.Collections.Generic;

	using ReportBase.ReportSet;

	#endregion

	/// <summary>
	/// Defines a sheet inside the Excel Report.
	/// </summary>
	public interface IModelSheet
	{
		#region Public Methods and Operators

		/// <summary>
		/// The get columns.
		/// </summary>
		/// <returns>
		/// The System.Collections.Generic.IEnumerable`1[T -> System.Object].
		/// </returns>
		IEnumerable<IModelColumn> GetColumns();

		/// <summary>
		/// The get rows.
		/// </summary>
		/// <param name="set">
		/// The set.
		/// </param>
		/// <returns>
		/// The System.Collections.Generic.IEnumerable`1[T -> System.Object].
		/// </returns>
		IEnumerable<IModelRow> GetRows(Set set);

		/// <summary>
		/// The has content.
		/// </summary>
		/// <param name="set">
		/// The set.
		/// </param>
		/// <returns>
		/// The System.Boolean.
		/// </returns>
		bool HasContent(Set set);

		#endregion

		#region Properties

		/// <summary>
		/// Gets the title of the sheet, inside the Excel work book.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Gets the items count.
		/// </summary>
		int ItemsCount { get; }

		/// <summary>
		/// The sheet keeps a settable reference to the workbook report that owns it.
		/// </summary>
		NewExcelReport Report { get; set; }

		/// <summary>
		/// OriginalOrder can be set from outside, so whether rows keep their source order is
		/// decided per sheet after it is created.
		/// </summary>
		bool OriginalOrder { get; set; }

		/// <summary>
		/// SheetNumber is read-only, so the implementing sheet fixes its own number.
		/// </summary>
		int SheetNumber { get; }

		#endregion
	}
}
