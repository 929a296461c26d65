using Data;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.Services.DragDrop;
using Logic.Services.Image;
using Microsoft.Practices.Prism.Commands;
using Presentation.Core;
using Presentation.Core.Menu;
using Presentation.Core.Search;
using Presentation.ModelViewers.Images;
using WPFComponents.WPFGrid;

namespace Presentation.DataDisplay.TimeLine
{
    /// <summary>
    /// Registers this controller as the "TimeLine" displayer for TimeLineDataDisplayViewContent
    /// with the value 5.0.
    /// </summary>
    [DataDisplayer(typeof(TimeLineDataDisplayViewContent), 5.0d, "TimeLine")]
    class TimeLineDataDisplayController : AbstractController<TimeLineDataDisplayViewContent>, IDataDisplayer
    {
        /// <summary>
        /// Loads the timeline data into the current displayer
        /// </summary>
        /// <param name="dataContent">The data content to display</param>
        /// <param name="displayMethod">Only display to the current tab is handled</param>
        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // Any other display method, or null content, is ignored and leaves ContentSet
            // unchanged.
            if (displayMethod == DisplayMethod.ToCurrentTab && dataContent != null)
            {
                ViewContent.LoadDataAsync(dataContent);
                // Set as soon as the async load starts, not when it ends.
                ContentSet = true;
            }
        }

        public bool ContentSet { get; private set; }
    }
}
