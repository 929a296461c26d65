/*
 * Continues the last search of the type selected in the find dialog by calling BeginSearch with
 * null parameters on the active controller of that type. If there is no such controller, or it
 * cannot continue, the full find dialog opens through FindCommand.Run instead.
 */
using WPFComponents.DataDisplay.Hex.Dialogs;
using WPFComponents.DataDisplay.Hex.Search;
namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class FindNextCommand : FindCommand
    {
        public FindNextCommand(HexDataDisplayerController controller) : base(controller)
        {
        }

        #region Overrides

        public override void Run()
        {
            var findDialog = FindWindow.Instance;

            if (findDialog.SearchType == SearchType.Data)
            {
                var controller = _controller.GetActiveSearch();
                // A missing controller, or one with FindNextEnabled false, falls through to the
                // find dialog below.
                if (controller != null && controller.FindNextEnabled)
                {
                    controller.BeginSearch(null);
                    return;
                }
            }
            else if (findDialog.SearchType == SearchType.Regex)
            {
                var controller = _controller.GetActiveRegexSearch();
                if (controller != null && controller.FindNextEnabled)
                {
                    controller.BeginSearch(null);
                    return;
                }
            }
            else if (findDialog.SearchType == SearchType.Code || findDialog.SearchType == SearchType.Pattern || findDialog.SearchType == SearchType.SevenBit)
            {
                var controller = _controller.GetActiveStrings();
                if (controller != null && controller.FindNextEnabled)
                {
                    controller.BeginSearch(null);
                    return;
                }
            }

            // Reached for every type without a continuable search, including types none of the
            // branches test.
            base.Run();
        }

        #endregion

    }
}
