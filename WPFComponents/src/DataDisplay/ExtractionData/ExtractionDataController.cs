/*
 * Connects the extraction summary view to the data-display mechanism. For a normal display
 * request, it passes the content's project state to its view content and records that content has
 * been set.
 */
using Data;
using Infrastructure;
using Services.JumpService;
using WPFComponents.Core;
using Zalvetor.Common.Services.Infrastructure;

namespace WPFComponents.DataDisplay.ExtractionData
{
    [DataDisplayer(typeof(ExtractionDataViewContent),
        2,
        "ExtractionData")]
    internal class ExtractionDataController : AbstractController<ExtractionDataViewContent>, IDataDisplayer
    {
        #region IDataDisplayer Members

        public void Display(Infrastructure.Interfaces.Data.IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            // Every display method other than Normal is ignored, and ContentSet is left unchanged.
            if (displayMethod != DisplayMethod.Normal)
            {
                return;
            }
            // The content's Data must be a ProjectState; any other type makes this cast throw.
            var projectState = (ProjectState)dataContent.Data;
            ViewContent.ShowResults(projectState);
            ContentSet = true;
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(Infrastructure.Interfaces.Data.IDataContent dataContent, DisplayMethod displayMethod)
        {
            // The controller accepts every request, whatever its content or method.
            return TryJumpResultArgs.Ok;

        }

        #endregion
    }
}
