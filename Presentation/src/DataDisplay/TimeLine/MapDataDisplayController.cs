/*
 * Displayer for "Map" content. On a Default display of any non-null content, it starts the view's
 * asynchronous load and sets ContentSet at once, so the dock controller treats the content as
 * shown before loading finishes. Other display methods do nothing.
 */
using Data;
using Data.Proxies;
using Infrastructure;
using Infrastructure.DataDisplay;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Services;
using Layouts;
using Layouts.ServiceProviders;
using Logic.Services.Project;
using WPFComponents.MapView;
using Plugins;
using Presentation.Core;
using Presentation.DataDisplay.Map;

namespace Presentation.DataDisplay.TimeLine
{
    [DataDisplayer(typeof(MapDataDisplayViewContent), 5, "Map")]
    internal class MapDataDisplayController: AbstractController<MapDataDisplayViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Default && dataContent != null)
            {
                ViewContent.LoadDataAsync(dataContent);
                ContentSet = true;
            }
        }

        public bool ContentSet
        {
            get;
            private set;
        }
    }
}
