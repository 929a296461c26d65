namespace Reports.NewExcelReport.Infra
{
    #region Usings

    using System;

    #endregion

    public enum ColumnType
    {
        String,
        BigString,
        DateTime,
        Numbers
    }

    /// <summary>
    /// Defines the column in the excel's sheet.
	/// Used by IModelSheet.
    /// </summary>
    public interface IModelColumn
    {
        #region Properties

        string Title { get; set; }
        /// <summary>
        /// There are both a fixed ColumnWidth and an AutoSize flag, so writers must decide which
        /// one applies.
        /// </summary>
        int ColumnWidth { get; set; }
        bool AutoSize { get; set; }
        /// <summary>
        /// ColumnType describes the column, while each cell carries its own CellType.
        /// </summary>
        ColumnType ColumnType { get; set; }

        #endregion
    }
}
