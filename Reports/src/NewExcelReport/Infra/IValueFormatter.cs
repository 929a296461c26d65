namespace Reports.NewExcelReport.Infra
{
    /// <summary>
    /// FormatCell takes no arguments, so the implementer must already hold the value it formats.
    /// </summary>
    public interface IValueFormatter
    {
        #region Public Methods and Operators

        /// <summary>
        /// The format cell.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        string FormatCell();

        #endregion
    }
}
