/*
 * Describes one Excel cell: an untyped Value, a CellType classifying it as string, date-time,
 * number or hyperlink, and a translation flag.
 */
namespace Reports.NewExcelReport.Infra
{
    #region Usings

    using System;

    #endregion

    public enum CellType
    {
        String,
        RealDateTime,
        UtcDateTime,
        Number,
        HyperLink
    }

    public interface ICellValue
    {
        #region Properties

        object Value { get; }
        CellType CellType { get; }
        bool IncludeTranslation { get; set; }

        #endregion
    }
}
