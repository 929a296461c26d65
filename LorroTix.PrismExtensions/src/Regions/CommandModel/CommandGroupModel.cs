/*
 * Holds an ordered list of child command models and re-sorts it by each child's SortingHint
 * whenever children are inserted or added, then updates which separators are visible. An added
 * child group is sorted through its whole subtree, so it arrives already ordered. Between
 * BeginInit and EndInit this group skips all sorting, and EndInit sorts this level once, so many
 * children can be added without a sort per item. Root models are refused as children. The
 * non-generic IList and ICollection members forward to the typed members or the inner list, after
 * checking that the argument is a CommandModelBase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
  public class CommandGroupModel : CommandModel, ISupportInitialize, IList
  {
    protected readonly CommandModelCollection _items;
    /// <summary>
    /// Shared by every instance; the ordering it produces is traced on
    /// CommandModelSortingHintComparer below.
    /// </summary>
    protected static readonly IComparer<CommandModelBase> _comparer;
    /// <summary>
    /// Set by BeginInit and cleared by EndInit. While true, this group's Sort returns at once; each
    /// child group checks its own flag.
    /// </summary>
    protected bool _isInitializing;
    static CommandGroupModel()
    {
      _comparer = new CommandModelSortingHintComparer();
    }
    public CommandGroupModel()
      : base()
    {
      _items = new CommandModelCollection();
    }
    /// <summary>
    /// Callers get a read-only view. Edits go through Add, Insert, AddRange and the remove members,
    /// so the argument checks and sorting in Add and Insert apply.
    /// </summary>
    public virtual ReadOnlyObservableCollection<CommandModelBase> Items
    {
      get { return _items.AsReadOnly(); }
    }
    /// <summary>
    /// Gives code in this assembly the mutable list; CommandSeparatorModel.HandleSeparators uses it
    /// to walk nested groups.
    /// </summary>
    internal CommandModelCollection EditableItemsList
    {
      get { return _items; }
    }
    public int IndexOf(CommandModelBase item)
    {
      return _items.IndexOf(item);
    }
    /// <summary>
    /// The index only places the item before sorting. Sort(false) then moves it by its SortingHint,
    /// so the final position can differ from the index given.
    /// </summary>
    public void Insert(int index, CommandModelBase item)
    {
      if (item == null)
        throw new ArgumentNullException("item");
      if (item is CommandTreeRootModel)
        throw new ArgumentException("Cannot add a root element.");
      _items.Insert(index, item);
      Sort(false);
      {
        var childGroup = item as CommandGroupModel;
        if (childGroup != null)
          childGroup.Sort(true);
      }
    }
    public CommandModelBase this[int index]
    {
      get { return _items[index]; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");
        Add(value);
      }
    }
    /// <summary>
    /// Rejects null, root models and this group itself, then appends, re-sorts this level and, for
    /// a child group, sorts its whole subtree.
    /// </summary>
    public void Add(CommandModelBase item)
    {
      if (item == null)
        throw new ArgumentNullException("item");
      if (item is CommandTreeRootModel)
        throw new ArgumentException("Cannot add a root element.");
      if (item == this)
        throw new InvalidOperationException("Group cannot add itself as a child.");
      _items.Add(item);
      Sort(false);
      {
        var childGroup = item as CommandGroupModel;
        if (childGroup != null)
          childGroup.Sort(true);
      }
    }
    /// <summary>
    /// Items are appended one by one and this level is sorted once at the end. A root item throws
    /// after earlier items were already appended, which leaves those earlier items in the list
    /// unsorted.
    /// </summary>
    public void AddRange(IEnumerable<CommandModelBase> items)
    {
      if (items == null)
        throw new ArgumentNullException("items");
      foreach (var item in items)
      {
        if (item is CommandTreeRootModel)
          throw new ArgumentException("Cannot add a root element.");
        _items.Add(item);
        var childGroup = item as CommandGroupModel;
        if (childGroup != null)
          childGroup.Sort(true);
      }
      Sort(false);
    }
    public void Clear()
    {
      _items.Clear();
    }
    public bool Remove(CommandModelBase item)
    {
      return _items.Remove(item);
    }
    public void RemoveAt(int index)
    {
      _items.RemoveAt(index);
    }
    /// <summary>
    /// Sorts this level, then sets separator visibility for this level only. With
    /// recursiveOperation set, each child group then runs the same steps, so nested separators are
    /// handled by the child's own Sort.
    /// </summary>
    protected virtual void Sort(bool recursiveOperation)
    {
      if (_isInitializing)
        return;
      _items.Sort(_comparer);
      CommandSeparatorModel.HandleSeparators(_items, false);
      if (recursiveOperation)
      {
        foreach (var item in _items)
        {
          var childGroup = item as CommandGroupModel;
          if (childGroup != null)
            childGroup.Sort(true);
        }
      }
    }
    public virtual void BeginInit()
    {
      _isInitializing = true;
    }
    /// <summary>
    /// Clears the flag before sorting, since Sort returns without work while it is set. Only this
    /// level is sorted here.
    /// </summary>
    public virtual void EndInit()
    {
      _isInitializing = false;
      Sort(false);
    }
    #region IList Members
    /// <summary>
    /// Gives IList callers the same argument rules as the typed members: ArgumentNullException for
    /// null and InvalidCastException for any other type.
    /// </summary>
    private CommandModelBase Cast(object value)
    {
      if (value == null)
        throw new ArgumentNullException("value");
      var umBase = value as CommandModelBase;
      if (umBase == null)
        throw new InvalidCastException("'value' parameter must be of type UIItemModel.");
      return umBase;
    }
    int IList.Add(object value)
    {
      Add(Cast(value));
      return _items.Count - 1;
    }
    void IList.Clear()
    {
      Clear();
    }
    bool IList.Contains(object value)
    {
      return _items.Contains(Cast(value));
    }
    int IList.IndexOf(object value)
    {
      return IndexOf(Cast(value));
    }
    void IList.Insert(int index, object value)
    {
      Insert(index, Cast(value));
    }
    bool IList.IsFixedSize
    {
      get { return false; }
    }
    bool IList.IsReadOnly
    {
      get { return false; }
    }
    void IList.Remove(object value)
    {
      Remove(Cast(value));
    }
    object IList.this[int index]
    {
      get { return this[index]; }
      set { this[index] = Cast(value); }
    }
    #endregion
    #region ICollection Members
    /// <summary>
    /// Copying, count and synchronization are all taken from the inner list.
    /// </summary>
    void ICollection.CopyTo(Array array, int index)
    {
      ((IList)_items).CopyTo(array, index);
    }
    int ICollection.Count
    {
      get { return _items.Count; }
    }
    bool ICollection.IsSynchronized
    {
      get { return ((IList)_items).IsSynchronized; }
    }
    object ICollection.SyncRoot
    {
      get { return ((IList)_items).SyncRoot; }
    }
    #endregion

    #region IEnumerable Members
    IEnumerator IEnumerable.GetEnumerator()
    {
      return _items.GetEnumerator();
    }
    #endregion
    /// <summary>
    /// Puts null first, then items with a SortingHint ordered by case-insensitive ordinal
    /// comparison, then items without one. When two hints are equal, a separator goes first.
    /// Example: hints "b", "A", none, and a separator hinted "b" sort as "A", separator "b", item
    /// "b", then the unhinted item.
    /// </summary>
    internal sealed class CommandModelSortingHintComparer : IComparer<CommandModelBase>
    {
      public int Compare(CommandModelBase x, CommandModelBase y)
      {
        if (ReferenceEquals(x, y))
          return 0;
        if (x == null && y == null)
          return 0;
        if (x == null)
          return -1;
        if (y == null)
          return 1;
        if (x.Equals(y))
          return 0;
        // When neither item has a hint, the pair is treated as equal.
        if (string.IsNullOrEmpty(x.SortingHint) && string.IsNullOrEmpty(y.SortingHint))
          return 0;
        if (string.IsNullOrEmpty(x.SortingHint))
          return 1;
        if (string.IsNullOrEmpty(y.SortingHint))
          return -1;
        if (x.SortingHint == y.SortingHint)
        {
          if (x is CommandSeparatorModel)
            return -1;
          if (y is CommandSeparatorModel)
            return 1;
          return 0;
        }
        return StringComparer.OrdinalIgnoreCase.Compare(x.SortingHint, y.SortingHint);
      }
    }
  }
}
