// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
using System.Collections.Generic;
using ActiproSoftware.Text;

namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining
{
    /// <summary>
    /// Defines a kind of foldable node of a document's outline.
    /// </summary>
    public interface IOutliningNodeDefinition
    {
        string Key { get; }

        /// <summary>What a collapsed node shows instead of its text.</summary>
        object DefaultCollapsedContent { get; }

        bool IsCollapsible { get; }

        bool IsDefaultCollapsed { get; }
    }

    /// <summary>
    /// Holds the outline nodes added to a document. This stand-in's editor does not fold text,
    /// so the nodes are kept for those who read them.
    /// </summary>
    public class OutliningManager
    {
        private readonly List<KeyValuePair<TextSnapshotRange, IOutliningNodeDefinition>> _manualNodes =
            new List<KeyValuePair<TextSnapshotRange, IOutliningNodeDefinition>>();

        internal OutliningManager()
        {
        }

        public void AddManualNode(TextSnapshotRange snapshotRange, IOutliningNodeDefinition definition)
        {
            _manualNodes.Add(new KeyValuePair<TextSnapshotRange, IOutliningNodeDefinition>(snapshotRange, definition));
        }
    }
}
