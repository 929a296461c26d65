/*
 * Shows a database file item by copying its data into an isolated-storage "Databases" directory,
 * named after the item's id, and loading that copy into the view. Only DirectOpen requests are
 * handled; other display methods and non-file content leave the view unchanged. An existing copy
 * is reused as-is, and in that case the companion "-wal" file is not copied either. When the
 * source file system holds a sibling named with a "-wal" suffix that has data, it is copied next
 * to the database copy.
 */
using System;
using System.IO;

using Data.Files;

using Presentation;
using Presentation.Core;

using Infrastructure;
using Infrastructure.Interfaces.Data;

using Plugins;

using Services.IsolatedStorage;

using Utils.Streams;

using Logic.Services.Media;

namespace Presentation.DataDisplay.DataBase
{
    [DataDisplayer(typeof(DatabaseDisplayViewContent), 1.0, "Database")]
    class DatabaseDisplayController : AbstractController<DatabaseDisplayViewContent>, IDataDisplayer
    {
        private const string DBDIRECTORYNAME = "Databases";

        /// <summary>
        /// Shared by all instances and created lazily on the first handled Display call.
        /// </summary>
        private static IsolatedPath DBDirectoryPath;

        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod != DisplayMethod.DirectOpen)
            {
                return;
            }

            
            if (DBDirectoryPath == null)
            {
                DBDirectoryPath = IsolatedStorageService.CreateIsolatedPath(DBDIRECTORYNAME);
            }
            var dataFileItem = dataContent.Data as DataFileItem;
            if (dataFileItem != null)
            {
                // data content is db
                var dbName = String.Format("{0}.db", dataFileItem.Id.ToString());
                var fullPath = Path.Combine(DBDirectoryPath.Path, dbName);

                if (!File.Exists(fullPath)) // for cache purpose, do not write the file if it exists
                {
                    var isolatedPathDB = IsolatedStorageService.CreateIsolatedFilePathExact(DBDirectoryPath, dbName);
                    // The path returned by isolated storage replaces the combined one, so the view
                    // loads the file just written.
                    fullPath = isolatedPathDB.Path;
                    WriteFile(isolatedPathDB, dataFileItem.Node.Data);

                    //create or overwrite the db-wal file
                    var walFileName = String.Format("{0}-wal", dataFileItem.Node.AbsolutePath);
                    Node node;
                    if (dataFileItem.Node.FileSystem.TryGetByPath(walFileName, out node))
                    {
                        if (node.Data != null)
                        {
                            // Named from dbName, so id 42 yields "42.db" and "42.db-wal" side by
                            // side.
                            var newWalFileName = String.Format("{0}-wal", dbName);
                            var isolatedPathWAL = IsolatedStorageService.CreateIsolatedFilePathExact(DBDirectoryPath, newWalFileName);
                            WriteFile(isolatedPathWAL, node.Data);
                        }
                    }
                }


                ViewContent.LoadDBFile(fullPath, dataFileItem.Name);
                // Set only after a DataFileItem was loaded; other content leaves this flag
                // unchanged.
                ContentSet = true;
            }
        }



        private static void WriteFile(IsolatedPath isolatedFilePath, Stream data)
        {
            // Rewinds the source so the copy starts at its beginning even if it was read before.
            data.Position = 0L;
            // FileMode.Create truncates any existing file at this path before the copy.
            using (var myData = IsolatedStorageService.CreateIsolatedFile(isolatedFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                StreamUtil.CopyToStream(data, myData);
                myData.Flush();
                myData.Close();
            }
        }

        public bool ContentSet { get; private set; }
    }
}
