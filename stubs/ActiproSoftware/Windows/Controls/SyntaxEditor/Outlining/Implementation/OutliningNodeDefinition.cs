// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining.Implementation
{
    public class OutliningNodeDefinition : IOutliningNodeDefinition
    {
        public OutliningNodeDefinition(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public object DefaultCollapsedContent { get; set; }

        public bool IsCollapsible { get; set; }

        public bool IsDefaultCollapsed { get; set; }
    }
}
