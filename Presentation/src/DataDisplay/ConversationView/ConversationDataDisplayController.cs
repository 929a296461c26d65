/*
 * Displayer for "ConversationData" content. A Default display of ConversationDataContent binds its
 * conversation to the view and sets ContentSet, which DockContainerController checks to stop
 * offering the content to other displayers.
 */
using System.Collections.Generic;
using Data.Models;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Plugins;
using Presentation.Core;
using Presentation.Services.ConversationService.ConversationService;

namespace Presentation.DataDisplay.ConversationView
{
	[DataDisplayer(typeof (ConversationDataDisplayViewContent), 2, "ConversationData")]
	internal class ConversationDataDisplayController : AbstractController<ConversationDataDisplayViewContent>, IDataDisplayer
	{
		public void Display(IDataContent dataContent, DisplayMethod displayMethod)
		{
			if (displayMethod == DisplayMethod.Default)
			{
				var data = dataContent as ConversationDataContent;
				if (data != null)
				{
					ViewContent.BindContext(data.Conversation);
					ContentSet = true;
				}
			}
		}

		public bool ContentSet
		{
			get;
			private set;
		}

		/// <summary>
		/// Export data is whatever models the view currently holds.
		/// </summary>
		public IEnumerable<Model> GetExportData()
		{
			return ViewContent.GetModels();
		}
	}
}
