using System.Windows;
using Infrastructure.Interfaces.Data;

namespace Data
{
    /// <summary>
    /// Specifies in which context is a new node created
    /// </summary>
    public enum CreationContext
    {
        /// <summary>
        /// Default context - a new node is being created in the Sources part of the Tree 
        /// </summary>
        None,
        /// <summary>
        /// A new node is created inside the SourceEventVM 
        /// </summary>
        SourceEventVm,

        /// <summary>
        /// A new node is created in the LocationRightPane".
        /// "Do always store full child path in this scenario.
        /// </summary>
        LocationRightPane
    }

}
