/*
 * Undo step that puts a saved color scheme back on a theme and never merges with other units.
 */
using Office.Drawing.Serialization;
using Office.Core;

namespace Office.Drawing
{
    internal class SetColorSchemeUndoUnit : IUndoUnit
    {
        readonly Theme owner;
        readonly ColorScheme scheme;

        public SetColorSchemeUndoUnit(Theme owner, ColorScheme scheme)
        {
            this.owner = owner;
            this.scheme = scheme;
        }

        public void Do()
        {
            // Going through the setter lets an enabled undo manager record, in turn, the scheme
            // being replaced.
            owner.ColorScheme = scheme;
        }

        public bool Merge(IUndoUnit unit)
        {
            return false;
        }
    }
}

namespace Office.Drawing
{
    internal class PrintSettings
    {
    }
}
