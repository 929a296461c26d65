// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    /// <summary>
    /// Base of a language's completion service.
    /// </summary>
    public abstract class CompletionProviderBase
    {
        protected CompletionProviderBase(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        /// <summary>
        /// Opens a completion session on the view; false when there is nothing to complete.
        /// </summary>
        public abstract bool RequestSession(IEditorView view, bool canCommitWithoutPopup);
    }
}
