using System;

namespace Office.Core
{
    /// <summary>
    /// An undo unit that puts a captured value back through a setter, for properties that are
    /// not dependency properties.
    /// </summary>
    public class PropertyUndoUnit<T> : IUndoUnit
    {
        readonly Action<T> setter;
        readonly T _value;

        public PropertyUndoUnit(Action<T> setter, T value)
        {
            this.setter = setter;
            this._value = value;
        }

        public void Do()
        {
            setter(_value);
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
    }
}
