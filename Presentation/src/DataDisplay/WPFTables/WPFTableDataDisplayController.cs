/*
 * Table displayer that routes display requests to its view content: selecting a document loads the
 * content, and a selection request highlights a search match. An external filter is forwarded as
 * given.
 */
using System;
using WPFComponents.Data;

using Presentation.Core;

using Data.Models;

using Infrastructure;
using Infrastructure.Interfaces.Data;

namespace Presentation.DataDisplay.WPFTables
{
    [DataDisplayer(typeof(WPFTableDataDisplayViewContent), 2, "WPFTable", "WPFTableSelection")]
    internal class WPFTableDataDisplayController : AbstractController<WPFTableDataDisplayViewContent>, IDataDisplayer
    {
        #region Implementation of IDataDisplayer

        public void Display(IDataContent dataContent, DisplayMethod displayMethod)
        {
            // ContentSet turns true right after LoadDataAsync is called; null content, or a
            // display method other than these two, changes nothing here.
            if (displayMethod == DisplayMethod.SelectDocument && dataContent!=null)
            {
                ViewContent.LoadDataAsync(dataContent);
                ContentSet = true;
            }
            else if (displayMethod == DisplayMethod.SetSelection)
            {
                var item = dataContent.Data as WPFSearchMatch;
                if (item != null)
                {
                    ViewContent.SetSelection(item);
                }
            }
        }

        public bool ContentSet { get; private set; }

        public void SetExternalFilter(Func<object, bool> filterMethod)
        {
            ViewContent.SetExternalFilter(filterMethod);
        }

        #endregion
    }
}
