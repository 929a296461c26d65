/*
 * Holds an Excel row's ordered cells, plus a single bookmark id, a list of them, and a
 * HasBookmarks test.
 */
namespace Reports.NewExcelReport.Infra
{
    #region Usings

    using System.Collections.Generic;

    #endregion

    public interface IModelRow
    {
        #region Properties

        IList<ICellValue> Cells { get; }
        int BookmarkId { get; set; }
        List<int> BookmarkIds { get; }

        #endregion

        #region Methods

        bool HasBookmarks();

        #endregion
    }
}
