/*
 * Base for undo units that take the ICompositeUndoUnit shape without grouping: Add, Open, Close
 * and OpenedUnit throw NotSupportedException, leaving Parent, Text and the abstract Do and Merge
 * as the working members. The anchor subclass adds one Anchor fixed at construction.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet.Drawing
{
    abstract class FakeCompositeUndoUnit : ICompositeUndoUnit
    {
        public void Add(IUndoUnit unit)
        {
            throw new NotSupportedException();
        }

        public void Close()
        {
            throw new NotSupportedException();
        }

        public ICompositeUndoUnit OpenedUnit
        {
            get { throw new NotSupportedException(); }
        }

        public object Parent { get; set; }

        public virtual string Text
        {
            // Derived units may override this; the default text comes from StringTable.Anchor.
            get { return StringTable.Anchor; }
        }

        public void Open(ICompositeUndoUnit unit)
        {
            throw new NotSupportedException();
        }

        public abstract void Do();
        public abstract bool Merge(IUndoUnit unit);
    }

    abstract class AnchorFakeCompositeUndoUnit : FakeCompositeUndoUnit
    {
        public Anchor Anchor { get; private set; }

        protected AnchorFakeCompositeUndoUnit(Anchor anchor)
        {
            this.Anchor = anchor;
        }
    }
}
