using System.IO;
using Data.Files;
using Services.IsolatedStorage;

namespace WPFComponents.DataDisplay.DatabaseView
{
    /// <summary>
    /// Gives the database viewer a file of its own to open: a copy of the database file's content
    /// in the program's isolated storage, so the extraction itself is never opened or changed.
    /// </summary>
    public static class DatabaseMetadataHelper
    {
        private const string DatabasesFolder = "Databases";

        /// <summary>
        /// Writes the node's content to a new isolated file named after the node and returns the
        /// file's path.
        /// </summary>
        public static string CreateIsolatedFile(Node node)
        {
            var folder = IsolatedStorageService.GetSharedIsolatedPath(DatabasesFolder);
            var filePath = IsolatedStorageService.CreateIsolatedFilePath(folder, node.Name);

            using (var output = IsolatedStorageService.CreateIsolatedFile(filePath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                var data = node.Data;
                if (data != null)
                {
                    data.Position = 0;
                    data.CopyTo(output);
                }
            }

            return filePath.Path;
        }
    }
}
