// Stand-in, written for this project, for the Windows API Code Pack's ShellObject: an item of the
// file system, named by its full path.
using System;
using System.IO;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellObject
    {
        internal ShellObject(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            ParsingName = Path.GetFullPath(path);
        }

        /// <summary>
        /// The name the shell parses the item by: for a file system item, its full path.
        /// </summary>
        public string ParsingName { get; private set; }
    }
}
