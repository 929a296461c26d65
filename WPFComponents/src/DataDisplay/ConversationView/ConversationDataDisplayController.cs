/*
 * Controller that the DataDisplayer attribute ties to "ConversationData" content. It binds a
 * ConversationDataModel into its view only for DisplayMethod.New, and records that in ContentSet.
 */
#region

using WPFComponents.Core;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Services;
using JumpService = Services.JumpService;

#endregion

namespace WPFComponents.DataDisplay.ConversationView
{
	[DataDisplayer(typeof(ConversationDataDisplayViewContent), 2F, "ConversationData")]
	internal class ConversationDataDisplayController : AbstractController<ConversationDataDisplayViewContent>, IDataDisplayer
	{
		public void Display(IDataContent dataContent, DisplayMethod displayMethod, bool forceClearFilter = false)
		{
			// Other display methods and other content types leave the view and ContentSet
			// unchanged, even though CanDisplay accepts every request.
			if (displayMethod == DisplayMethod.New)
			{
				ConversationDataModel conversation = dataContent as ConversationDataModel;

				if (conversation != null)
				{
					ViewContent.BindContext(conversation);
					ContentSet = true;
				}
			}
		}

		public bool ContentSet { get; private set; }

		public JumpService.TryJumpResultArgs CanDisplay(IDataContent dataContent, DisplayMethod displayMethod)
		{
			return JumpService.TryJumpResultArgs.Ok;
		}
	}
}
