/*
 * Two-valued hint that gives an axis, horizontal or vertical, for moving cells.
 */
namespace Office.Spreadsheet
{
    public enum CellMoveOrientationHint
    {
        Horizontal,
        Vertical
    }
}
