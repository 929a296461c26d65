/*
 * Event data that carries the one Cell an event is about, set once when it is built.
 */
namespace Office.Spreadsheet
{
    using System;

    internal class CellEventArgs : EventArgs
    {
        public CellEventArgs(Cell cell)
        {
            this.Cell = cell;
        }

        public Cell Cell { get; private set; }
    }
}
