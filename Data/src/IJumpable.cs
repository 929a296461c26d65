using System.Collections.Generic;
using Services;

namespace Data
{
    /// <summary>
    /// Supports a list of elements to jump to (entity item source targets)
    /// If there are more than one target to jump to, supports jump to next, prev functionality.
    /// Mainly used by the EntityTreeViewItem control
    /// </summary>
    public interface IJumpable
    {
        /// <summary>
        /// Targets that the next and previous jump commands step through.
        /// </summary>
        IList<IIdentifiable> JumpTargets { get; set; }
    }
}
