/*
 * Contract for a node in the main tree. A node exposes its parent, its child list, display text
 * and state flags, and commands bound to mouse, key and context-menu input. It also offers expand,
 * collapse, select, open and compare operations, supplies displayable content through
 * GetDataContents, and is disposable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Infrastructure.Interfaces.Data;

namespace Infrastructure.Interfaces.Tree
{
	public interface ITreeNode : IDisposable
	{
		event PropertyChangedEventHandler PropertyChanged;

		bool CanBeOpened { get; }

		void CollapseAll();

		int CompareTo(object obj);

		ICommand ContextMenuIsOpeningCommand { get; }

		int Count { get; }

		object Data { get; }

		string DataContentTitle { get; }

		void ExpandAll();

		void ExpendToNode();

		/// <summary>
		/// Every named DisplayMethod member equals New or Append, so implementations can tell only
		/// those two apart.
		/// </summary>
		IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod);

		ITreeNode GetNode(object data);

		IEnumerable<ITreeNode> GetCategoryNodes();

		Guid Id { get; }

		string Image { get; }

		bool IsCountVisible { get; set; }

		bool IsEmpty { get; set; }

		bool IsEnabled { get; set; }

		bool IsExpanded { get; set; }

		bool IsSelected { get; set; }

		ICommand KeyDownCommand { get; }

		ICommand MouseDoubleClickCommand { get; }

		string Name { get; }

		TreeNodeCategories NodeCategory { get; }

		IList<ITreeNode> Nodes { get; }

		void Open();

		ITreeNode Parent { get; set; }

		Guid ProjectId { get; set; }

		void Select();

		string Title { get; set; }

		string ToolTip { get; set; }
		
		string LocalizedName { get; }

		string AutomationId { get; }

	}
}
