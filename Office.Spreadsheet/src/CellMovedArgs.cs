using System;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents a callback param for moving cells
    /// </summary>
    public class CellMovedArgs : EventArgs
    {
        /// <summary>
        /// New Constructor
        /// </summary>
        public CellMovedArgs(Cell cell, CellAddress origin)
        {
            // The private setters keep these values fixed once the args are created.
            Origin = origin;
            Cell = cell;
        }
        /// <summary>
        /// Cell where algorithm ends (new).
        /// </summary>
        public Cell Cell { get; private set; }
        /// <summary>
        /// Original cell address
        /// </summary>
        public CellAddress Origin { get; private set; }

    }
}
