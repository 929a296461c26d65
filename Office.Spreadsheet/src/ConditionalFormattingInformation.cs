/*
 * Groups four optional parts of a conditional format: data bar, color scale, differential style
 * record and formatting. IsDefault reports on them together.
 */
using System.Diagnostics.CodeAnalysis;
using Office.Drawing;
using Office.Core.Serialization;



namespace Office.Spreadsheet {
	class ConditionalFormattingInformation {
		public DataBarInformation DataBar;
		public ColorScaleInformation ColorScale;
		public DifferentialStyleRecord DifferentialStyleRecord;
		public ConditionalFormatting ConditionalFormatting;


		/// <summary>
		/// True only when all four parts are non-null; if any one is null, the result is false.
		/// </summary>
		public bool IsDefault {
			get {
				return DataBar != null && ColorScale != null && DifferentialStyleRecord != null && ConditionalFormatting != null;
			}
		}
	} // class ConditionalFormattingInformation
} // Office.Spreadsheet
