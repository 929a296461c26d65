/*
 * Hosts the extraction summary view, titled from a localized resource. It builds the view model
 * and its control the first time results are shown and disposes that view model with the content.
 */
using Data;
using Common.Resources;
using WPFComponents.Core;
using WPFComponents.ExtractionData;

namespace WPFComponents.DataDisplay.ExtractionData
{
    internal class ExtractionDataViewContent : AbstractViewContent<ExtractionDataController>
    {
        private IExtractionDataViewModel _vm;

        public ExtractionDataViewContent()
        {
            Title = ResourceService.GetString("GlobalExtractionSummary");
        }

        internal void ShowResults(ProjectState projectState)
        {
            // Only the first call builds the view; later calls are ignored, even when they pass a
            // different project state.
            if (_vm != null)
            {
                return;
            }
            _vm = new ExtractionDataViewModel(projectState);
            var control = new ExtractionDataControl(_vm);
            Content = control;
        }

        protected override void Dispose(bool disposing)
        {
            // The view model is disposed only when Dispose is called explicitly, not during
            // finalization.
            if (disposing && _vm != null)
            {
                _vm.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
