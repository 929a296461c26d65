using WPFComponents.DecodingTool.UI.ViewModels.Common.Visitors;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    /// <summary>
    /// Acts as a generic node in the tree, binds the view to the underlying data.
    /// </summary>
    public interface IItemViewModel
    {
        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        string DisplayName
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        bool IsSelected
        {
            // Selection and activation are separate: an item can be selected without being active.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        bool IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
        bool IsExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has changed; otherwise, <c>false</c>.
        /// </value>
        bool HasChanged
        {
            // Read-only; set by the implementation when its data differs from what was loaded.
            get;
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <param name="isRecursive">if set to <c>true</c> [is recursive].</param>
        void Accept(IItemViewModelVisitor visitor, bool isRecursive = false);
    }
}
