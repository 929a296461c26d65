// Stand-in for Actipro's WPF SyntaxEditor, written for this project from the calls its parts make.
namespace ActiproSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation
{
    /// <summary>
    /// Plain stand-in for the language service that makes an adornment manager of type T for each
    /// view; this stand-in's editor has no adornment engine and asks for none.
    /// </summary>
    public class AdornmentManagerProvider<T> where T : class
    {
        public AdornmentManagerProvider(object key)
        {
            Key = key;
        }

        public object Key { get; private set; }
    }
}
