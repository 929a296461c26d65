// Stand-in, written for this project, for the Windows API Code Pack's ShellContainer: a shell item
// that holds others, here a file system folder.
namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellContainer : ShellObject
    {
        internal ShellContainer(string path)
            : base(path)
        {
        }
    }
}
