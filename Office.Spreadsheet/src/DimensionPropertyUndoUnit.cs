/*
 * Undo unit that sets one DimensionProperty on a Dimension to the value captured at construction
 * when it runs. It never merges with other units, so each change stays a separate undo step.
 */
namespace Office.Spreadsheet
{
    using Office.Core;

    internal class DimensionPropertyUndoUnit : IUndoUnit
    {
        readonly Dimension Dimension;
        readonly DimensionProperty Property;
        readonly object Value;

        public DimensionPropertyUndoUnit(Dimension d, DimensionProperty prop, object value)
        {
            Dimension = d;
            Property = prop;
            Value = value;
        }
        public void Do()
        {
            Dimension.SetDimensionProperty(Property, Value);
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
    }
}
