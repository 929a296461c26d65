/*
 * Prism events for opening, root creation and selection changes in the main tree, each carrying
 * the affected ITreeNode in a TreeEventArgs fixed at construction.
 */
using Microsoft.Practices.Prism.Events;
using Infrastructure.Interfaces.Tree;

namespace Infrastructure.Events.Tree
{
	public class MainTreeOpenEvent : CompositePresentationEvent<TreeEventArgs> { }

	public class MainTreeRootCreatedEvent : CompositePresentationEvent<TreeEventArgs> { }

	public class MainTreeSelectionChangedEvent : CompositePresentationEvent<TreeEventArgs> { }

	public class TreeEventArgs : System.EventArgs
	{
		public TreeEventArgs(ITreeNode node)
		{
			this.Node = node;
		}

		public ITreeNode Node { get; private set; }
	}
}
