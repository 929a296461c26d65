/*
 * Data displayer for extraction data, registered with its view content type. On a foreground
 * request it treats the content's data as a ProjectState, shows it and marks content as set.
 * Background requests are ignored.
 */
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.Configuration.ApplicationConfig;
using Logic.Services.Configuration.ExecutiveConfiguration.Presentation;
using Logic.Services.Project;
using Plugins;
using Presentation.Core;

namespace Presentation.DataDisplay.ExtractionData
{
    [DataDisplayer(typeof(ExtractionDataViewContent), 2.0, "ExtractionData")]
    class ExtractionDataController : AbstractController<ExtractionDataViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Foreground)
            {
                // The data must be a ProjectState; any other type makes the cast throw.
                var projectState = (ProjectState)dataContent.Data;
                ViewContent.ShowResults(projectState);
                ContentSet = true;
            }
        }

        /// <summary>
        /// Stays false until the first foreground display.
        /// </summary>
        public bool ContentSet
        {
            get;
            private set;
        }
    }

}
