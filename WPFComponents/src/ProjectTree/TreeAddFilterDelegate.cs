/*
 * Predicate delegates: one tests an item, the other a node and item pair.
 */
namespace WPFComponents.ProjectTree
{
    internal delegate bool TreeAddFilterDelegate<TItem>(TItem item);
    internal delegate bool TreeRemoveFilterDelegate<TNode, TItem>(TNode node, TItem item);
}
