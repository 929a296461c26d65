using Office.Core.Serialization;

namespace Office.Spreadsheet.PivotTable
{
	/// <summary>
	/// The auto format settings a pivot table carries as attributes: which autoformat it uses and
	/// which parts of it are applied.
	/// </summary>
	internal class AGAutoFormat
	{
		public bool UseAutoFormatting { get; set; }

		public int? AutoFormatId { get; set; }

		public bool ApplyNumberFormats { get; set; }

		public bool ApplyBorderFormats { get; set; }

		public bool ApplyFontFormats { get; set; }

		public bool ApplyPatternFormats { get; set; }

		public bool ApplyAlignmentFormats { get; set; }

		public bool ApplyWidthHeightFormats { get; set; }

		/// <summary>
		/// Reads the attributes of the current element.
		/// </summary>
		public void ReadXml(ReadContext context)
		{
			UseAutoFormatting = context.GetOptionalBoolean("useAutoFormatting", false);
			AutoFormatId = context.GetOptionalUIntegerAsInteger("autoFormatId");
			ApplyNumberFormats = context.GetOptionalBoolean("applyNumberFormats", false);
			ApplyBorderFormats = context.GetOptionalBoolean("applyBorderFormats", false);
			ApplyFontFormats = context.GetOptionalBoolean("applyFontFormats", false);
			ApplyPatternFormats = context.GetOptionalBoolean("applyPatternFormats", false);
			ApplyAlignmentFormats = context.GetOptionalBoolean("applyAlignmentFormats", false);
			ApplyWidthHeightFormats = context.GetOptionalBoolean("applyWidthHeightFormats", false);
		}
	}
}
