using System;
using System.Collections.Generic;
using Data.Memory;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.DataControllers;

namespace WPFComponents.ViewModels.Tree
{
	/// <summary>
	/// A memory range of the project, opened in the hex view, with a child node per range it
	/// holds. Its Data is the range itself, which is how the project tree finds it again.
	/// </summary>
	public class MemoryRangeNode : BaseCollectionNode
	{
		private readonly MemoryNode _memoryNode;

		public MemoryRangeNode(Guid projectId, MemoryNode memoryNode, BaseNode parent)
			: base(projectId, memoryNode, parent, memoryNode.Name, @"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/MemoryRange.png")
		{
			_memoryNode = memoryNode;
			IsCountVisible = false;
			Collection = memoryNode.Children;
			for (int i = 0; i < Collection.Count; i++)
			{
				OnAddItem(Collection[i]);
			}
		}

		public override bool CanBeOpened
		{
			get { return true; }
		}

		public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
		{
			return MemoryNodeController.GetDataContents(_memoryNode, displayMethod);
		}

		protected override bool OnAddItem(object newItem)
		{
			Nodes.Add(new MemoryRangeNode(ProjectId, (MemoryNode)newItem, this));
			return true;
		}
	}
}
