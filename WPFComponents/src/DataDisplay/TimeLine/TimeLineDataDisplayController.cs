/*
 * Starts an asynchronous timeline load for ReplaceAll requests with non-null content, and sets
 * ContentSet as soon as the load begins. Other display methods and null content are ignored, and
 * CanDisplay accepts every request.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.TimeLine
{
    [Display(typeof (TimeLineDataDisplayViewContent), 5, "TimeLine")]
    internal class TimeLineDataDisplayController:AbstractController<TimeLineDataDisplayViewContent>,IDataDisplayer
    {

        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            
            
            // The null check keeps a missing payload from starting a load.
            if (displayMethod == DisplayMethod.ReplaceAll && dataContent != null)
            {
                ViewContent.LoadDataAsync(dataContent);
                ContentSet = true;
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }
    }
}
