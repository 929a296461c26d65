/*
 * Map data displayer: on data change it hands non-null content to the view to load asynchronously,
 * and on selection change it moves the view's selection to a JumpTarget. CanDisplay accepts every
 * content, so filtering happens in Display.
 */
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.Core;
using Services.JumpService;

namespace WPFComponents.DataDisplay.Map
{
    [DataDisplayer(typeof(MapDataDisplayViewContent), 5, "Map")]
    internal class MapDataDisplayController : AbstractController<MapDataDisplayViewContent>, IDataDisplayer
    {
        #region IDataDisplayer Members

        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            // Display methods other than data and selection change are ignored.
            if (displayMethod == DisplayMethod.DataChange)
            {
                if(dataContent != null)
                {
                    ViewContent.LoadDataAsync(dataContent);
                    // ContentSet becomes true right after LoadDataAsync returns, without waiting
                    // for the load to finish.
                    ContentSet = true;
                }
            }
            else if(displayMethod == DisplayMethod.SelectionChange)
            {
                // Selection data of any other type is ignored.
                var target = dataContent.Data as JumpTarget;
                if(target != null)
                {
                    ViewContent.SetSelection(target);
                }             
            }
              
        }

        public bool ContentSet
        {
            get;
            private set;
        }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            return TryJumpResultArgs.Ok;
        }

        #endregion
    }
}
