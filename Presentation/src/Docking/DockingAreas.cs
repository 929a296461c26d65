using System;

namespace Presentation.Docking
{
    /// <summary>
    /// Those DockingAreas are also supported by any SpecializedContentPane implementation
    /// </summary>
    [Flags]
    public enum DockingAreas
    {
        /// <summary>
        /// Zero has no bits set, so HasFlag(Default) is true for every value.
        /// </summary>
        Default = 0,

        Top = 1,

        Bottom = 2,

        Left = 4,

        Right = 8,

        Float = 16,

        Document = 32,

        /// <summary>
        /// Each flag is a distinct bit, so composites like Dockable combine with bitwise OR and
        /// test with HasFlag.
        /// </summary>
        Dockable = Top | Bottom | Left | Right,

        All = Dockable | Float | Document,
    }
}
