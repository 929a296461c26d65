/*
 * Tells UndoManager.Add which stack receives units recorded during a replay.
 */
namespace Office.Core
{
    internal enum UndoState
    {
        Normal,
        Undo,
        Redo
    }
}
