/*
 * Undoes the adding of a child group: Do detaches the stored child from its stored parent.
 */
namespace Office.Spreadsheet
{
  internal class GroupAddedUndoUnit : GroupUndoUnit
  {
    public GroupAddedUndoUnit(Office.Spreadsheet.Internals.Group parent, Office.Spreadsheet.Internals.ChildGroup child) : base(parent, child) { }

    public override void Do()
    {
      this.Parent.RemoveChild(this.Child);
    }
  }
}
