using System;

namespace Office.Core
{
    /// <summary>
    /// Opens a composite undo unit on an undo manager for the life of a using block; every unit
    /// added meanwhile goes into it, and Dispose closes it.
    /// </summary>
    public class UndoUnitScope : IDisposable
    {
        private readonly ICompositeUndoUnit _unit;
        private readonly UndoManager _manager;

        public UndoUnitScope(ICompositeUndoUnit unit, UndoManager manager)
        {
            _unit = unit;
            _manager = manager;
            _manager.Open(unit);
        }

        public ICompositeUndoUnit Unit
        {
            get { return _unit; }
        }

        public void Dispose()
        {
            _manager.Close(_unit);
        }
    }
}
