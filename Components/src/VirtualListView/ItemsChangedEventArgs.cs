using System;
using System.Collections;

namespace Components.VirtualListView
{
	/// <summary>
	/// Reports a batch of rows whose selection changed, all of the same kind.
	/// </summary>
	public class ItemsChangedEventArgs : EventArgs
	{
		public enum ChangeType
		{
			/// <summary>
			/// Item selected.
			/// </summary>
			Add,
			/// <summary>
			/// Item deselected.
			/// </summary>
			Remove
		}
        
		/// <summary>
		/// Creates a new ItemsChangedEventArgs instance.
		/// </summary>
		/// <param name="changedItems">The items that were selected or deselected.</param>
		/// <param name="type">The type of operation that occured.</param>
		public ItemsChangedEventArgs(IList changedItems, ChangeType type)
		{
			// The list is stored as given, not copied.
			ChangedItems = changedItems;
			Type = type;
		}

		/// <summary>
		/// Item that was added or removed from selection.
		/// </summary>
		public IList ChangedItems { get; private set; }

		/// <summary>
		/// The type of operation that occured.
		/// </summary>
		public ChangeType Type { get; private set; }
	}
}
