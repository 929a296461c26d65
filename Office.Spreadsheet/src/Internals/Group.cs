/*
 * Keeps a tree of dimension groups. Each Group holds its ChildGroups in an observable list kept in
 * position order, and Depth, Parent and Root let code walk up and down the tree. GroupDimensions
 * finds the deepest groups holding both ends of a new span and widens the span through each
 * enclosing group's ExpandBounds. It then moves the fully covered children under a newly created
 * group and adds that group. AddChild and RemoveChild record undo units when the workbook has undo
 * enabled, and tell the root that MaxDepth may have changed.
 */
using Office.Core.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Office.Spreadsheet.Internals
{
    public abstract class Group : INotifyPropertyChanged
    {
        readonly ObservableCollection<Group> _children = new ObservableCollection<Group>();
        internal abstract Group Parent { get; }

        /// <summary>
        /// Walks the deeper group up until both depths match, then steps both up together until
        /// they meet. Example: group1 at depth 3 and group2 at depth 1 climb group1 twice; if the
        /// two depth-1 groups still differ, both move to their parents and are compared again.
        /// </summary>
        internal static Group GetCommonAncestor(Group group1, Group group2)
        {
            if (group1.Depth > group2.Depth)
                return GetCommonAncestor(group1.Parent, group2);
            if (group2.Depth > group1.Depth)
                return GetCommonAncestor(group1, group2.Parent);
            if (group1 == group2)
                return group1;
            return GetCommonAncestor(group1.Parent, group2.Parent);
        }

        internal abstract bool Contains(Dimension dimension);

        public ObservableCollection<Group> Children
        {
            get { return _children; }
        }

        internal IEnumerable<ChildGroup> GetChildren
        {
            get
            {
                foreach (ChildGroup child in Children)
                    yield return child;
            }
        }

        public IEnumerable<ChildGroup> GetGroups(System.Predicate<ChildGroup> predicate)
        {
            foreach (ChildGroup group in Children)
                if (predicate(group))
                    yield return group;
        }

        public abstract int Depth { get; }
        internal abstract Group Root { get; }
        internal abstract Worksheet Worksheet { get; }
        internal abstract void Ungroup(Dimension first, Dimension next);
        protected abstract void UngroupNoChild(Dimension first, Dimension next);

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Depth 0 collapses a ChildGroup; otherwise this group is expanded and its children get
        /// depth - 1. Example: Expand(1) on the root recurses once, so each top-level group gets
        /// Expand(0) and ends up collapsed. A negative depth expands this group without recursing.
        /// </summary>
        public void Expand(int depth)
        {
            if (depth == 0 && this is ChildGroup)
                ((ChildGroup)this).IsExpanded = false;
            else
            {
                if (this is ChildGroup)
                    ((ChildGroup)this).IsExpanded = true;
                if (depth > 0)
                {
                    foreach (Group group in Children)
                        group.Expand(depth - 1);
                }
            }
        }

        /// <summary>
        /// Descends through the first child whose Contains accepts the dimension at each level, and
        /// returns the deepest such group, or this one if no child contains it.
        /// </summary>
        internal Group GetContainer(Dimension dimension)
        {
            Group current = this;
            foreach (Group child in Children)
                if (child.Contains(dimension))
                    return child.GetContainer(dimension);
            return current;
        }

        public abstract bool IsDescendantOf(Group ancestor);

        public abstract ChildGroup CreateGroup(Group parent, Dimension first, Dimension next);
        public event PropertyChangedEventHandler PropertyChanged;

        internal void AddChild(ChildGroup group)
        {
            Worksheet ws = Worksheet;
            // The undo unit is recorded before the tree changes.
            if (ws.Workbook.UndoEnabled)
                ws.Workbook.AddUndoUnit(new GroupAddedUndoUnit(this, group));
            ChildGroup after = null;
            // Inserts before the first child whose First.Index is at least the new group's
            // Last.Index, or appends when none is found, so the children stay in position order.
            foreach (ChildGroup g in Children)
                if (g.First.Index >= group.Last.Index)
                {
                    after = g;
                    break;
                }
            int insertionIndex = Children.Count;
            if (after != null)
                insertionIndex = Children.IndexOf(after);
            Children.Insert(insertionIndex, group);
            Root.NotifyPropertyChanged("MaxDepth");
        }

        /// <summary>
        /// The largest Depth found anywhere in this subtree, including this group.
        /// </summary>
        public int MaxDepth 
        {
            get
            {
                int i = Depth;
                foreach (Group child in Children)
                    i = System.Math.Max(i, child.MaxDepth);
                return i;
            }
        }

        internal void RemoveChild(ChildGroup childGroup)
        {
            Worksheet ws = Worksheet;
            if (ws.Workbook.UndoEnabled)
                ws.Workbook.AddUndoUnit(new GroupRemovedUndoUnit(this, childGroup));
            Children.Remove(childGroup);
            Root.NotifyPropertyChanged("MaxDepth");
        }

        internal abstract bool Intersects(Dimension first, Dimension next);

        internal void GroupDimensions<T>(Dimension firstDimension, Dimension nextDimension) where T : Dimension
        {
            Group firstGroup = GetContainer(firstDimension);
            Group nextGroup = GetContainer(nextDimension);
            Dimension boundFirst = firstDimension;
            Dimension boundNext = nextDimension;
            // Both ends may sit inside nested groups. Each ancestor below this group gets to widen
            // the bounds, so the new group fully covers any group it overlaps.
            foreach (ChildGroup group in firstGroup.GetAncestorsStrict(this))
                group.ExpandBounds(ref boundFirst, ref boundNext);
            foreach (ChildGroup group in nextGroup.GetAncestorsStrict(this))
                group.ExpandBounds(ref boundFirst, ref boundNext);

            // Only direct children lying entirely within the widened bounds move. They are removed
            // first, through RemoveChild and its undo record, then handed to the new group with
            // TransferTo, and the new group is added last.
            List<ChildGroup> oldGroups = new List<ChildGroup>(
                GetGroups(group => group.First.Index >= boundFirst.Index && group.Last.Index <= boundNext.Index));
            foreach (ChildGroup child in oldGroups)
                RemoveChild(child);
            ChildGroup newGroup = CreateGroup(this, boundFirst, boundNext);
            newGroup.IsExpanded = true;
            foreach (ChildGroup child in oldGroups)
                child.TransferTo(newGroup);
            AddChild(newGroup);
        }

        /// <summary>
        /// Yields this group and then each parent up to, but not including, ancestor. The sequence
        /// is empty when this is ancestor or is not a ChildGroup, and it stops at the first parent
        /// that is not a ChildGroup.
        /// </summary>
        public IEnumerable<ChildGroup> GetAncestorsStrict(Group ancestor)
        {
            if (this != ancestor)
            {
                ChildGroup current = this as ChildGroup;
                while (current != null)
                {
                    yield return current;
                    if (current.Parent == ancestor)
                        break;
                    current = current.Parent as ChildGroup;
                }
            }
        }
    }
}
