/*
 * Stack that raises CollectionChanged after Push, Pop and Clear. These methods hide Stack<T>'s
 * non-virtual ones, so calls made through a Stack<T> reference raise no event.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Office.Core
{
	public class ObservableStack<T>: Stack<T>, INotifyCollectionChanged
	{
		public void Push(T item)
		{
			base.Push(item);
			if (CollectionChanged != null)
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
		}
	
		public T Pop()
		{
			T ret = base.Pop();
			// Passes the count left after removal as the item's index; popping an empty stack
			// throws before any event is raised.
			if (CollectionChanged != null)
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, ret,
				                                                             Count));
			return ret;

		}

		public void Clear()
		{
			base.Clear();
			if (CollectionChanged != null)
				CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
