/*
 * Starts an asynchronous thumbnail load for ReplaceAll requests with non-null content and forwards
 * external filters to the view content. ContentSet is set as soon as the load is started, not when
 * it finishes. CanDisplay accepts every request.
 */
using System;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.Thumbnails
{
    [Display(typeof(ThumbnailDisplayViewContent), 3, "Thumbnails")]
    internal class ThumbnailDisplayController : AbstractController<ThumbnailDisplayViewContent>,
        IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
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

        /// <summary>
        /// Requires the view content to have loaded data first, since the filter is stored on the
        /// view model created there.
        /// </summary>
        public void SetExternalFilter(Func<object, bool> filterMethod)
        {
            ViewContent.SetExternalFilter(filterMethod);
        }
    }
}
