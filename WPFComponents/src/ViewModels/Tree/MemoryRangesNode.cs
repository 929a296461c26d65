/*
 * Tree node over a memory range collection that builds its children once at construction, one per
 * item, through OnAddItem. It always reports itself as not empty and hides its count.
 */
using System;
using Common.Resources;
using Data.Memory;
using Data.Store;
using Infrastructure;
using Infrastructure.Interfaces.Tree;

namespace WPFComponents.ViewModels.Tree
{
	/// <summary>
	/// Non-openable node with one MemoryRangeNode child per item of the memory collection.
	/// </summary>
	public class MemoryRangesNode : BaseCollectionNode
	{
		public MemoryRangesNode(Guid projectId,MemoryRangeCollection memoryCollection,BaseNode parent)
			: base(projectId,memoryCollection, parent,ResourceService.GetString("PresentationProjectTreeProjectMemoryRangesName"),@"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MemoryRanges.png")
		{
			NodeCategory = TreeNodeCategories.MemoryRanges;
			IsCountVisible = false;
			Collection = memoryCollection;
			BuildNodes();
		}

		public override bool CanBeOpened
		{
			get { return false; }
		}

		public override bool IsEmpty
		{
			get
			{
				return false;
			}
		}

		protected void BuildNodes()
		{
			for (int i = 0; i < Collection.Count; i++)
			{
				OnAddItem(Collection[i]);
			}
		}

		protected override bool OnAddItem(object newItem)
		{
			// Every item must be a MemoryNode, or this cast throws InvalidCastException. The
			// method returns true for each item it adds.
			MemoryNode memoryData = (MemoryNode) newItem;
			Nodes.Add(new MemoryRangeNode(ProjectId,memoryData,this));
			return true;
		}
	}
}
