/*
 * Undo unit that holds child units and can have one nested opened unit, which UndoManager descends
 * through.
 */
namespace Office.Core
{
    public interface ICompositeUndoUnit : IUndoUnit
    {
        void Add(IUndoUnit unit);
        void Close();
        ICompositeUndoUnit OpenedUnit { get; }
        object Parent { get; set; }
        void Open(ICompositeUndoUnit unit);
        string Text { get; }
    }
}
