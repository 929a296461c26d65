using System;

namespace Components.CompilerErrorList
{
    /// <summary>
    /// Delegate for error element clicks.
    /// </summary>
    /// <param name="line">Script line of error</param>
    /// <param name="column">Error column</param>
    public delegate void ErrorReferenceDelegate(int line, int column);
}
