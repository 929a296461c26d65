using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace WPFComponents.Core
{
    /// <summary>
    /// Read-only view of the views a work item holds; it follows the list it wraps.
    /// </summary>
    public class ViewContentReadOnlyCollection : ReadOnlyCollection<IViewContent>
    {
        public ViewContentReadOnlyCollection(IList<IViewContent> list) : base(list)
        {
        }
    }
}
