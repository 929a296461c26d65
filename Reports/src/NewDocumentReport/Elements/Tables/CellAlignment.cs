/*
 * Lists the horizontal alignments a report table cell can take, plus HeaderCentered.
 */
using Reports.NewDocumentReport.Elements;
using System.Collections.Concurrent;

namespace Reports.NewDocumentReport.Elements.Tables
{
    #region Enums

    public enum CellAlignment
    {
        Left,
        Center,
        Right,
        HeaderCentered,
    }

    #endregion
}
