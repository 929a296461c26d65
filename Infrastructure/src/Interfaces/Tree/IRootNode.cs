/*
 * Root tree node whose GetNode looks up a node by category and data.
 */
using System;

namespace Infrastructure.Interfaces.Tree
{
	public interface IRootNode : ITreeNode, IDisposable
	{
		ITreeNode GetNode(TreeNodeCategories nodeType, object data);
	}
}
