/*
 * Input for the conversation display: the conversation items, the converser and the participants.
 * The constructor sets each item's direction relative to a ConversationItem built from the
 * converser's data, and a null participant list becomes an empty one.
 */
#region

using System.Collections.Generic;
using Infrastructure.Interfaces.Data;
using WPFComponents.ModelPresenter;

#endregion

namespace WPFComponents.DataDisplay.ConversationView
{
	public class ConversationDataModel : IDataContent
	{
		public ConversationDataModel(IEnumerable<ConversationItem> models, ModelVM converser, IEnumerable<ConversationParticipant> participants, bool validateIdentifier, bool showDecodingConfidence)
		{
			Models = models;
			Converser = converser;
			ValidateIdentifier = validateIdentifier;
			Participants = participants ?? new List<ConversationParticipant>();

			var converserItem = new ConversationItem(converser.Data)
			{
				ShowDecodingConfidence = showDecodingConfidence
			};
			// Models is enumerated here once, and again by anyone who reads the property later.
			foreach (var model in models)
			{
				model.SetRelativeDirection(converserItem);
			}
		}

		/// <summary>
		/// This matches the "ConversationData" key on the controller's DataDisplayer attribute.
		/// </summary>
		public string Name => "ConversationData";
		object IDataContent.Data => this;

		public IEnumerable<ConversationItem> Models { get; private set; }

		public ModelVM Converser { get; private set; }

		public bool ValidateIdentifier { get; private set; }
       public IEnumerable<ConversationParticipant> Participants { get; private set; }
	}
}
