using System.Collections.Generic;

namespace Office.Core.Internals
{
    /// <summary>
    /// A named undo unit holding the units recorded while it was open, newest on top. Undoing it
    /// runs them newest first; at top level it does so inside an empty clone of itself, so the
    /// changes that running them records become the matching redo (or undo) entry.
    /// </summary>
    public class CompositeUndoUnit : ICompositeUndoUnit
    {
        private readonly Stack<IUndoUnit> _children = new Stack<IUndoUnit>();
        private readonly string _text;

        public CompositeUndoUnit(string text)
        {
            _text = text;
        }

        public string Text
        {
            get { return _text; }
        }

        public object Parent { get; set; }

        public ICompositeUndoUnit OpenedUnit { get; private set; }

        internal Stack<IUndoUnit> Children
        {
            get { return _children; }
        }

        public void Add(IUndoUnit unit)
        {
            _children.Push(unit);
        }

        /// <summary>
        /// The unit becomes a child of this one and stays open inside it until Close.
        /// </summary>
        public void Open(ICompositeUndoUnit unit)
        {
            Add(unit);
            OpenedUnit = unit;
        }

        /// <summary>
        /// Closes the unit open inside this one, and first whatever is still open inside that.
        /// </summary>
        public void Close()
        {
            if (OpenedUnit != null && OpenedUnit.OpenedUnit != null)
                OpenedUnit.Close();
            OpenedUnit = null;
        }

        /// <summary>
        /// A unit of the same kind and name with no children, which collects the changes made
        /// while this one is undone.
        /// </summary>
        internal virtual ICompositeUndoUnit GetEmptyClone()
        {
            return new CompositeUndoUnit(_text);
        }

        public void Do()
        {
            UndoManager manager = Parent as UndoManager;
            if (manager == null || !manager.IsEnabled)
            {
                DoSelf();
                return;
            }
            using (new UndoUnitScope(GetEmptyClone(), manager))
            {
                DoSelf();
            }
        }

        protected virtual void DoSelf()
        {
            foreach (IUndoUnit unit in _children.ToArray())
                unit.Do();
        }

        public virtual bool Merge(IUndoUnit unit)
        {
            return false;
        }

        public override string ToString()
        {
            return _text;
        }
    }
}
