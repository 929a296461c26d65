/*
 * A mutable two-value holder with value equality, plus a cell-pair subclass that gathers the
 * borders on the shared edge of two neighbouring cells. Equality and hashing both read First and
 * Second, so a pair works as a dictionary or set key only while those stay unchanged.
 */
using System;
using System.Collections.Generic;
using Office.Core;

namespace Office.Spreadsheet
{
    class Pair<T1, T2>
    {
        public Pair()
        {

        }
        T1 _first;
        T2 _second;

        public T1 First
        {
            get { return this._first; }
            set { this._first = value; }
        }

        public T2 Second
        {
            get { return this._second; }
            set { this._second = value; }
        }

        /// <summary>
        /// Sums the hashes of the parts, with null parts adding 0, so (a, b) and (b, a) of the same
        /// type hash alike; Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            int n = 0;
            if (!object.ReferenceEquals(this._first, null))
                n += this._first.GetHashCode();
            if (!object.ReferenceEquals(this._second, null))
                n += this._second.GetHashCode();
            return n;
        }


        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(obj, this))
                return true;

            // The as cast accepts subclasses, so a CellPair equals a plain Pair<Cell, Cell> that
            // holds the same cells.
            Pair<T1, T2> p2 = obj as Pair<T1, T2>;
            if (p2 == null)
                return false;

            return this.equals(p2);
        }

        private bool equals(Pair<T1, T2> p2)
        {
            return object.Equals(this.First, p2.First)
            && object.Equals(this.Second, p2.Second);
        }

        public Pair(T1 first, T2 second)
        {
            this._first = first;
            this._second = second;
        }
    }

    /// <summary>
    /// First is the cell above or to the left and Second the one below or to the right, as the
    /// edges read in the two methods show; either one may be null, but not both.
    /// </summary>
    class CellPair : Pair<Cell, Cell>
    {
        public CellPair(Cell first, Cell second)
            : base(first, second)
        { }

        public IEnumerable<Border> GetHorizontalBorders()
        {
            // With one side missing, only the remaining cell's edge is yielded, even when
            // GetActualBorder returns null for it.
            if (this.First == null)
                yield return this.Second.GetActualBorder(BorderType.TopEdge);
            else if (this.Second == null)
                yield return this.First.GetActualBorder(BorderType.BottomEdge);
            else
            {
                Border b1 = this.First.GetActualBorder(BorderType.BottomEdge);
                Border b2 = this.Second.GetActualBorder(BorderType.TopEdge);
                // When both borders exist, both are yielded, First's bottom before Second's top;
                // if both are null, a single null is yielded.
                if (b1 == null)
                    yield return b2;
                else if (b2 == null)
                    yield return b1;
                else
                {
                    yield return b1;
                    yield return b2;
                }
            }
        }

        /// <summary>
        /// Same pattern as GetHorizontalBorders, using First's right edge and Second's left edge.
        /// </summary>
        public IEnumerable<Border> GetVerticalBorders()
        {
            if (this.First == null)
                yield return this.Second.GetActualBorder(BorderType.LeftEdge);
            else if (this.Second == null)
                yield return this.First.GetActualBorder(BorderType.RightEdge);
            else
            {
                Border b1 = this.First.GetActualBorder(BorderType.RightEdge);
                Border b2 = this.Second.GetActualBorder(BorderType.LeftEdge);
                if (b1 == null)
                    yield return b2;
                else if (b2 == null)
                    yield return b1;
                else
                {
                    yield return b1;
                    yield return b2;
                }
            }
        }
    }
}
