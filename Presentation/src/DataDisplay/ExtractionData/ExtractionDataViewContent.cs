/*
 * View content titled from the extraction-summary resource. Each ShowResults call wraps the
 * ProjectState in a new view model and replaces the content with a new control.
 */
using Data;
using System.Windows.Controls;
using System.Windows;
using Common.Resources;
using Plugins;
using Presentation.Core;
using WPFComponents.ExtractionData;

namespace Presentation.DataDisplay.ExtractionData
{
	internal class ExtractionDataViewContent : AbstractViewContent<ExtractionDataController>
	{
		public ExtractionDataViewContent()
		{
			Title = ResourceService.GetString("GlobalExtractionSummary");
		}

		internal void ShowResults(ProjectState projectState)
		{
			IExtractionDataViewModel extractionData = new ExtractionDataViewModel(projectState);
			var control = new ExtractionDataControl(extractionData);
			Content = control;
		}
	}
}
