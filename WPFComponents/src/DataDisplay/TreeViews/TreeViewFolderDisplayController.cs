/*
 * Forwards data content to its view content for loading and records whether any content was ever
 * handed over, while reporting that it can display every content and display method.
 */
using Common.Resources;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using WPFComponents.Core;
using DisplayAttribute = WPFComponents.Core.DataDisplayerAttribute;

namespace WPFComponents.DataDisplay.TreeViews
{
    /// <summary>
    /// ReplaceAll with non-null content starts an asynchronous load; anything else is ignored.
    /// </summary>
    [Display(typeof (TreeViewFolderDisplayViewContent), 4, "WPFTreeView")]
    internal class TreeViewFolderDisplayController  : AbstractController<TreeViewFolderDisplayViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {
            if (displayMethod == DisplayMethod.ReplaceAll)
            {
                if (dataContent != null)
                {
                    ViewContent.LoadDataAsync(dataContent);
                    // Set as soon as the load is started, not when it finishes, and never reset
                    // here, so it only shows that a load was once requested.
                    ContentSet = true;
                }
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // Returns Ok for any content, including null, and for any display method, even ones
            // Display ignores.
            return TryJumpResultArgs.Ok;
        }
    }
}
