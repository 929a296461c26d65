/*
 * Base for tree nodes whose children mirror an observable collection. A
 * CollectionChangeEventHandler is registered to add and remove child nodes through AddFilter and
 * RemoveFilter, and Generate builds the initial children. OnRemove unregisters the observer before
 * base removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace WPFComponents.ProjectTree
{
	internal abstract class ProjectCollectionNode<TNode, TItem> : ProjectNode where TNode : ProjectNode
	{
		protected ProjectCollectionNode(IEnumerable collection, ProjectNodeType type, string text) : this(collection, type, text, false)
		{ }

		/// <summary>
		/// Non-observable collections throw ArgumentException. The observer is registered before
		/// the initial children are generated.
		/// </summary>
		protected ProjectCollectionNode(IEnumerable collection, ProjectNodeType type, string text, bool expandOnAdd) : base(type, text)
		{
			var collectionChanged = collection as INotifyCollectionChanged;
			if (collectionChanged == null)
			{
				throw new ArgumentException("The collection must implement INotifyCollectionChanged");
			}
			Collection = collectionChanged;
			CollectionObserver = new ProjectTreeUtil.CollectionChangeEventHandler<TNode, TItem>(this, AddFilter, RemoveFilter, expandOnAdd);
			CollectionObserver.Register(Collection);

			ProjectTreeUtil.Generate<TNode, TItem>(this, collection, AddFilter);
		}

		internal override void OnRemove()
		{
			CollectionObserver.Unregister(Collection);
			base.OnRemove();
		}

		/// <summary>
		/// Default accepts every removal; subclasses override it to keep some nodes.
		/// </summary>
		protected virtual bool RemoveFilter(TNode node, TItem item)
		{
			return true;
		}

		/// <summary>
		/// Default accepts every item; subclasses override it to skip some items.
		/// </summary>
		protected virtual bool AddFilter(TItem item)
		{
			return true;
		}

		protected INotifyCollectionChanged Collection { get; set; }

		protected ProjectTreeUtil.CollectionChangeEventHandler<TNode, TItem> CollectionObserver { get; set; }
	}
}
