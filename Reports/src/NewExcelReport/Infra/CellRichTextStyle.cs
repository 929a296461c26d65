using Aspose.Cells;

namespace Reports.NewExcelReport.Infra
{
    /// <summary>
    /// Describes one bold or styled run inside a rich-text cell by its start and length.
    /// </summary>
    public class CellRichTextStyle
    {
        /// <summary>
        /// Compensates for "'" at the begining of the text
        /// </summary>
        public int StartPosition { get; set; }
        public int Length { get; set; }
        public Style Style { get; set; }
    }
}
