/*
 * Defines an outlining node that starts collapsed and shows the first 40 characters of a result
 * and its total length; the buffer needs at least 40 characters, or Substring throws.
 */
using ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining.Implementation;

namespace WPFComponents.PythonShell.Language.Folding
{
    public class BigResultNodeDefinition : OutliningNodeDefinition
    {
        public BigResultNodeDefinition(string buffer)
            : base("BigResultNode")
        {
            DefaultCollapsedContent = string.Format("{0} ... ({1} characters)", buffer.Substring(0, 40), buffer.Length);
            IsCollapsible = true;
            IsDefaultCollapsed = true;
        }
    }
}
