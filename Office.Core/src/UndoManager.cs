/*
 * Keeps undo and redo stacks of units and a chain of open composite units. Callers open a
 * composite with Open, record work with Add, and finish with Close. While any unit is open, Add
 * sends new units into the deepest open composite instead of a stack. Undo and Redo pop units and
 * call Do with State set, so units recorded during replay land on the opposite stack. Closing the
 * top unit during normal editing empties the redo stack, and disabling the manager empties both
 * stacks.
 */
namespace Office.Core
{
    public class UndoManager
    {
        #region IsEnabled --------------------------------------------------------
        private bool _isEnabled;

        /// <summary>
        /// Turning undo off discards both stacks. Setting the current value again does nothing, so
        /// the constructor's true causes no clearing.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                if (!value)
                {
                    _undoStack.Clear();
                    _redoStack.Clear();
                }
            }
        }

        #endregion

        public ObservableStack<IUndoUnit> UndoStack { get { return _undoStack; } }
        public ObservableStack<IUndoUnit> RedoStack { get { return _redoStack; } }

        private readonly ObservableStack<IUndoUnit> _undoStack = new ObservableStack<IUndoUnit>();
        private readonly ObservableStack<IUndoUnit> _redoStack = new ObservableStack<IUndoUnit>();

        internal UndoState State { get; set; }

        public UndoManager() { IsEnabled = true; }

        /// <summary>
        /// Returns null when undo is disabled, so callers must check the result before using the
        /// scope.
        /// </summary>
        public UndoUnitScope CreateUndoScope(string text)
        {
            if (!IsEnabled)
                return null;
            return new UndoUnitScope(new Internals.CompositeUndoUnit(text), this);
        }

        #region ICompositeUndoUnit Members

        /// <summary>
        /// At top level, the unit is pushed through Add and becomes OpenedUnit, with this manager
        /// as its Parent. LastUnit stops the same unit from being pushed again when it is reopened.
        /// If a unit is already open, the new one is nested under the deepest open unit instead.
        /// Opening the deepest open unit again throws.
        /// </summary>
        public void Open(ICompositeUndoUnit unit)
        {
            if (!IsEnabled)
                throw new System.InvalidOperationException();

            if (unit == null)
                throw new System.ArgumentNullException("unit");
            ICompositeUndoUnit compositeUndoUnit = this.DeepestOpenUnit;
            if (compositeUndoUnit == unit)
                throw new System.InvalidOperationException();

            if (compositeUndoUnit == null)
            {
                if (unit != LastUnit)
                {
                    Add(unit);
                    LastUnit = unit;
                }
                OpenedUnit = unit;
                unit.Parent = this;
            }
            else
            {
                unit.Parent = compositeUndoUnit;
                compositeUndoUnit.Open(unit);
            }
        }

        /// <summary>
        /// Open sets this to the last unit it pushed at top level.
        /// </summary>
        public IUndoUnit LastUnit { get; set; }

        /// <summary>
        /// While a unit is open, every added unit goes into the deepest one. At top level only
        /// composite units are accepted. The head of the target stack may absorb the unit through
        /// Merge, in which case nothing is pushed. During Undo the target is the redo stack;
        /// otherwise it is the undo stack.
        /// </summary>
        public void Add(IUndoUnit unit)
        {
            ICompositeUndoUnit compositeUndoUnit = DeepestOpenUnit;
            if (compositeUndoUnit != null)
            {
                compositeUndoUnit.Add(unit);
            }
            else
            {
                ICompositeUndoUnit compositeUnit = unit as ICompositeUndoUnit;
                if (compositeUnit == null)
                    throw new System.InvalidOperationException();
                compositeUnit.Parent = this;
                switch (State)
                {
                    case UndoState.Normal:
                    case UndoState.Redo:
                        if (UndoStack.Count > 0)
                        {
                            var headUnit = UndoStack.Peek();
                            if (headUnit.Merge(unit))
                                break;
                        }
                        UndoStack.Push(unit);
                        break;
                    case UndoState.Undo:
                        if (RedoStack.Count > 0)
                        {
                            var headUnit = RedoStack.Peek();
                            if (headUnit.Merge(unit))
                                break;
                        }
                        _redoStack.Push(unit);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs only in Normal state and restores Normal even if Do throws. With null, only one
        /// unit is popped and replayed. Otherwise popping continues until unit itself is replayed
        /// or the stack empties. For example, with C on top of B on top of A, Undo(B) replays C,
        /// then B.
        /// </summary>
        public void Undo(IUndoUnit unit)
        {
            if (State != UndoState.Normal)
                throw new System.InvalidOperationException();
            State = UndoState.Undo;
            try
            {
                var unit2 = UndoStack.Pop();
                unit2.Do();
                while (!ReferenceEquals(unit2, unit) && UndoStack.Count > 0 && unit != null)
                {
                    unit2 = UndoStack.Pop();
                    unit2.Do();
                }
            }
            finally
            {
                State = UndoState.Normal;
            }
        }

        /// <summary>
        /// Closing the top unit first closes any child still open in it, then empties the redo
        /// stack during ordinary editing. Closing a nested unit walks down to the unit whose
        /// OpenedUnit is the target and calls Close on that parent. If no such parent is found, an
        /// ArgumentException is thrown.
        /// </summary>
        public void Close(ICompositeUndoUnit unit)
        {
            if (!IsEnabled)
                throw new System.InvalidOperationException();

            if (unit == null)
                throw new System.ArgumentNullException("unit");
            if (OpenedUnit == null)
                throw new System.InvalidOperationException();
            if (OpenedUnit != unit)
            {
                var openedUnit = this.OpenedUnit;
                while (openedUnit.OpenedUnit != null && !ReferenceEquals(openedUnit.OpenedUnit, unit))
                    openedUnit = openedUnit.OpenedUnit;
                if (openedUnit.OpenedUnit == null)
                    throw new System.ArgumentException("unit");
                openedUnit.Close();
            }
            else
            {
                if (unit.OpenedUnit != null)
                    unit.Close();
                if (State != UndoState.Redo && State != UndoState.Undo && RedoStack.Count > 0)
                    RedoStack.Clear();
                OpenedUnit = null;
            }
        }

        internal ICompositeUndoUnit OpenedUnit { get; set; }

        /// <summary>
        /// Follows OpenedUnit links down from the manager, and is null when nothing is open.
        /// </summary>
        internal ICompositeUndoUnit DeepestOpenUnit
        {
            get
            {
                var deepestOpenUnit = this.OpenedUnit;
                if (deepestOpenUnit != null)
                {
                    while (deepestOpenUnit.OpenedUnit != null)
                        deepestOpenUnit = deepestOpenUnit.OpenedUnit;
                }
                return deepestOpenUnit;
            }
        }

        #endregion

        public void Undo()
        {
            Undo(null);
        }

        public void Redo()
        {
            Redo(null);
        }

        /// <summary>
        /// Works like Undo(IUndoUnit) over the redo stack. Units added while it runs go to the undo
        /// stack because State is Redo.
        /// </summary>
        public void Redo(IUndoUnit unit)
        {
            if (!IsEnabled)
                throw new System.InvalidOperationException();
            if (State != UndoState.Normal)
                throw new System.InvalidOperationException();
            State = UndoState.Redo;
            try
            {
                IUndoUnit headUnit = RedoStack.Pop();
                headUnit.Do();
                while (!ReferenceEquals(headUnit, unit) && RedoStack.Count > 0 && unit != null)
                {
                    headUnit = RedoStack.Pop();
                    headUnit.Do();
                }
            }
            finally
            {
                State = UndoState.Normal;
            }
        }
    }
}
