/*
 * Captures a target, a dependency property and a value at construction; Do writes that value back
 * with SetValue. Merge always returns false, so every unit stays separate in the undo history.
 */
using System.Windows;

namespace Office.Core
{
    /// <summary>
    /// An undo unit that restores the value of a dependency property.
    /// </summary>
    public class PropertyUndoUnit : IUndoUnit
    {
        readonly DependencyObject target;
        readonly DependencyProperty property;
        readonly object _value;

        public PropertyUndoUnit(DependencyObject target, DependencyProperty property, object value)
        {
            this.target = target;
            this.property = property;
            this._value = value;
        }

        public void Do()
        {
            target.SetValue(property, _value);
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
    }

}
