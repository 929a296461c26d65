/*
 * Holds a hex results list and hands its events and lifecycle to a controller. Initialize
 * subscribes to configuration updates before the base wiring runs, and Dispose tells the
 * controller the view is closing and unsubscribes. A configuration change makes the controller
 * refresh its results. Added items get 1-based Ids that continue from the current list count.
 * BeginUpdate and EndUpdate bracket batch changes to the list.
 */
using Presentation.DataDisplay.ResultList;
using Services.Configuration;
using Logic.Services.ApplicationConfiguration;

namespace Presentation.DataDisplay.Hex.ResultsOutput
{
    internal abstract class HexResultsOutputViewContent<TContent, TController> : AbstractResultListViewContent<TContent, TController>
        where TContent : HexResultsOutputViewContent<TContent, TController>
        where TController : HexResultsOutputController<TController, TContent>
    {
        protected HexResultsOutputViewContent(ResultsList resultsList, ResultsOutputToolStrip toolStrip, string outputName)
            : base(resultsList, toolStrip, outputName)
        {

        }

        public override void Initialize()
        {
            ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;
            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // The controller is told first, while the list and configuration subscription
                // still exist.
                Controller.OnClose();
                // Unsubscribing keeps configuration changes from calling back into a disposed
                // view.
                ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;
            }
            base.Dispose(disposing);
        }

        public void AddResultItemRange(ResultsListItemCollection items)
        {
            // Ids continue after the existing rows: with 5 items already listed, a range of 3 gets
            // Ids 6, 7 and 8.
            int count = ResultsList.Count + 1;

            foreach (ResultsListItem item in items)
            {
                item.Id = count++;
                item.UpdateResult();
            }

            // The whole range is added in one call, after every Id and result has been set.
            ResultsList.AddRange(items.GetListViewItemCollection());
        }

        public void AddResultItem(ResultsListItem item)
        {
            // The Id is taken from the count before the add, so the first item in an empty list
            // gets 1.
            item.Id = ResultsList.Count + 1;
            item.UpdateResult();
            ResultsList.Add(item);
        }

        public void ClearResults()
        {
            ResultsList.Clear();
        }

        public void BeginUpdate()
        {
            ResultsList.BeginUpdate();
        }

        public void EndUpdate()
        {
            ResultsList.EndUpdate();
        }

        private void OnConfigurationUpdate(ConfigurationUpdateEventArgs configurationUpdateEventArgs)
        {
            Controller.UpdateResults();
        }

        public override void OnSelected()
        {
            Controller.OnSelected();
        }

        public override void OnDeselected()
        {
            Controller.OnDeselected();
        }
    }
}
