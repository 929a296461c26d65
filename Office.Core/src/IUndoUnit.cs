/*
 * Do replays the unit; if Merge returns true, UndoManager does not push the incoming unit.
 */
namespace Office.Core
{
    public interface IUndoUnit
    {
        void Do();
        bool Merge(IUndoUnit unit);
    }
}
