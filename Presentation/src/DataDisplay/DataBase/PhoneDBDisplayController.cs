/*
 * Displayer registered through the DataDisplayer attribute under the name PhoneDB, with
 * PhoneDBDisplayViewContent as its view. Display passes the data content's Data to the view's
 * LoadDBFile only for the DataFile display method and then sets ContentSet. Any other method
 * leaves the view and ContentSet as they were.
 */
using Presentation.Core;
using Infrastructure.Interfaces.Data;
using Infrastructure;
using Presentation.DataDisplay.DataBase;
using System.IO;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Services.IsolatedStorage;
using Utils.Streams;
using Data.Files;
using Services.Trace;
using Presentation.DataDisplay;

namespace Presentation.DataDisplay.DataBase
{
    [DataDisplayer(typeof(PhoneDBDisplayViewContent), 1.0, @"PhoneDB")]
    class PhoneDBDisplayController : AbstractController<PhoneDBDisplayViewContent>, IDataDisplayer
    {
        #region Members

        const string DBDIRECTORYNAME = @"Databases";
        static IsolatedPath DBDirectoryPath;

        #endregion //Members

        #region IDataDisplayer Members

        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.DataFile)
            {
                ViewContent.LoadDBFile(dataContent.Data);
                ContentSet = true;
            }
        }

        public bool ContentSet { get; private set; }

        #endregion // IDataDisplayer Members

        #region Private Methods
      
        /// <summary>
        /// saves  the file to isolated storage
        /// </summary>
        private static void WriteFile(IsolatedPath isolatedFilePath, Stream data)
        {
            // The stream is rewound first so the whole content is copied wherever earlier reads
            // left it. This needs a seekable stream, and FileMode.Create replaces an existing
            // file.
            data.Position = 0;

            using (IsolatedFileStream isolatedFileStream = IsolatedStorageService.CreateIsolatedFile(isolatedFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                data.CopyToStream(isolatedFileStream);
                isolatedFileStream.Flush();
                isolatedFileStream.Close();
            }
        }

        #endregion Private Methods


    }
}
