/*
 * Controller that takes a DataFileItem, writes its node out through
 * DatabaseMetadataHelper.CreateIsolatedFile, and loads the returned file into
 * DatabaseDisplayViewContent.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Media;
using Services;
using Services.JumpService;
using Services.Trace;
using WPFComponents.Core;

namespace WPFComponents.DataDisplay.DatabaseView
{
    [DataDisplayer(typeof(DatabaseDisplayViewContent), 1, "Database")]
    internal class DatabaseDisplayController : AbstractController<DatabaseDisplayViewContent>, IDataDisplayer
    {
        #region IDataDisplayer Members
        /// <summary>
        /// Only DisplayMethod.Display does anything here; other methods, and data that is not a
        /// DataFileItem, leave ContentSet unchanged.
        /// </summary>
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == DisplayMethod.Display)
            {
                DataFileItem databaseDataFile = dataContent.Data as DataFileItem;
                if (databaseDataFile != null)
                {
                    string fileName = DatabaseMetadataHelper.CreateIsolatedFile(databaseDataFile.Node);
                    ViewContent.LoadDBFile(fileName, databaseDataFile.Name);
                    // DockContainerController reads ContentSet to stop offering this content to
                    // further displayers and to skip this displayer on later Display calls.
                    ContentSet = true;
                }
            }
            else
            {
                //nothing to do :
                return;
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // Accepts every content and method without inspecting them.
            return TryJumpResultArgs.Ok;
        }

        #endregion
    }
}
