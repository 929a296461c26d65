/*
 * Base view content for hex results panels: it numbers rows as they are added and forwards
 * lifecycle and configuration events to the controller. Row ids are 1-based and continue after the
 * current row count, both for batches and for single rows.
 */
using Common.Resources;
using WPFComponents.DataDisplay.ResultList;
using Logic.Services.ApplicationConfiguration;
using Services.Configuration;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
    internal abstract class HexResultsOutputViewContent<TContent, TController> : AbstractResultListViewContent<TContent, TController> where TContent : HexResultsOutputViewContent<TContent, TController> where TController : HexResultsOutputController<TController, TContent>
    {
        protected HexResultsOutputViewContent(ResultsList resultsList, ResultsOutputToolStrip toolStrip, string outputName) : base(resultsList, toolStrip, outputName)
        {
        }

        /// <summary>
        /// Subscribed here and removed in Dispose; on each update the controller makes every row
        /// re-read its result.
        /// </summary>
        public override void Initialize()
        {
            ApplicationConfigurationService.ConfigurationUpdated += OnConfigurationUpdate;
            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The controller is closed first, so its highlights and handler are removed before
                // the base disposes the list.
                Controller.OnClose();
                ApplicationConfigurationService.ConfigurationUpdated -= OnConfigurationUpdate;
            }
            base.Dispose(disposing);
        }

		public void AddResultItemRange(ResultsListItemCollection items)
        {
            // Example: with 3 rows present, a batch of two gets ids 4 and 5, and each row
            // refreshes its text before the batch is added.
            int counter = ResultsList.Count + 1;
            foreach (var item in items)
            {
                item.Id = counter++;
                item.UpdateResult();
            }

            ResultsList.AddRange(items.GetListViewItemCollection());
        }

        /// <summary>
        /// Same numbering as a batch: the row gets the current count plus one.
        /// </summary>
        public void AddResultItem(ResultsListItem item)
        {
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
