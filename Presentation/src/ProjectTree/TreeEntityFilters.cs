using System.Diagnostics.CodeAnalysis;

namespace Presentation.ProjectTree
{
    /// <summary>
    /// A filter that is applied on all newly added entities or nodes
    /// </summary>
    [SuppressMessage("ReSharper", "UnusedTypeParameter")]
    internal delegate bool TreeAddFilterDelegate<TItem>(TItem item);

    /// <summary>
    /// A filter that is applied on all removed entities or nodes
    /// </summary>
    internal delegate bool TreeRemoveFilterDelegate<TNode, TItem>(TNode node, TItem item);
}
