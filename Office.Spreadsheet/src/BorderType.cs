/*
 * Bit flags that choose border edges and combine with bitwise OR.
 */
using System;

namespace Office.Spreadsheet
{
    [Flags]
    public enum BorderType
    {
        LeftEdge = 0x1,
        TopEdge = 0x2,
        RightEdge = 0x4,
        BottomEdge = 0x8,
        InsideVertical = 0x10,
        InsideHorizontal = 0x20,
        DiagonalDown = 0x40,
        DiagonalUp = 0x80,

        OutsideEdge = LeftEdge | TopEdge | RightEdge | BottomEdge,
        /// <summary>
        /// All covers the outer and inside lines but leaves out both diagonals.
        /// </summary>
        All = LeftEdge | TopEdge | RightEdge | BottomEdge | InsideVertical | InsideHorizontal
    }
}
