/*
 * Shows data content in a WPF table view. Default mode loads the content asynchronously and marks
 * the controller as having content. JumpIn mode moves the table's selection to a search match or a
 * jump target. CanDisplay repeats the JumpIn type checks to ask the view whether that selection is
 * possible, and answers Ok for everything else.
 */
using System;
using Data.Files;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Services.JumpService;
using WPFComponents.Core;
using WPFComponents.DataDisplay.WatchListResults;

namespace WPFComponents.DataDisplay.WPFTables
{
    /// <summary>
    /// Registered under the keys WPFTable and WPFTableSelection; WatchListResultsWrapper sends its
    /// selection content under the second key.
    /// </summary>
    [DataDisplayer(typeof(WPFTableDataDisplayViewContent), 2d, new[] {"WPFTable", "WPFTableSelection"})]
    internal class WPFTableDataDisplayController : AbstractController<WPFTableDataDisplayViewContent>, IDataDisplayer
    {
        public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
        {

            if (displayMethod == DisplayMethod.Default)
            {
                if (dataContent != null)
                {
                    // Null content is ignored here and ContentSet keeps its value; the load is not
                    // awaited, so ContentSet turns true once loading starts.
                    ViewContent.LoadDataAsync(dataContent);
                    ContentSet = true;
                }
            }
            else if (displayMethod == DisplayMethod.JumpIn)
            {
                // A search match takes priority over a jump target, and only the search-match path
                // receives forceClearFilter.
                var searchMatch = dataContent.Data as WPFSearchMatch;
                if (searchMatch != null)
                {
                    ViewContent.SetSelection(searchMatch, forceClearFilter);
                    return;
                }

                var jump = dataContent.Data as JumpTarget;
                if (jump != null)
                    ViewContent.SetSelection(jump);
            }
        }

        public bool ContentSet { get; private set; }

        public TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.JumpIn)
            {
                var searchMatch = dataContent.Data as WPFSearchMatch;
                if (searchMatch != null)
                    return ViewContent.CanSetSelection(searchMatch);

                var jump = dataContent.Data as JumpTarget;
                if (jump != null)
                    return ViewContent.CanSetSelection(jump);
            }

            // Default mode and JumpIn data of any other type both get Ok, although Display then
            // does nothing for that other data.
            return TryJumpResultArgs.Ok;
        }

        public void SetExternalFilter(Func<object, bool> filterMethod)
        {
            ViewContent.SetExternalFilter(filterMethod);
        }
    }
}
