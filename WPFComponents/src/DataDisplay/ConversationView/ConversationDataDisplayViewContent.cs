/*
 * View content that hosts one ConversationControl, created in the constructor. BindContext builds
 * a ConversationViewModel from the conversation and makes it the control's DataContext. Its print
 * and print-preview events both go to PrintingHelper with that same control. Dispose detaches the
 * handlers and the view model again.
 */
#region

using System;
using WPFComponents.Core;
using WPFComponents.MessageConversationView;
using WPFComponents.Properties;
using WPFComponents.Utils;
using Common.Resources;
using Data.Models;

#endregion

namespace WPFComponents.DataDisplay.ConversationView
{
	internal class ConversationDataDisplayViewContent : AbstractViewContent<ConversationDataDisplayController>
	{
		private ConversationViewModel _conversationViewModel;
		private Model _model;
		private readonly MessageConversationView.ConversationControl _conversationWindow;

		public ConversationDataDisplayViewContent()
		{
			Title = ResourceService.GetString("ConversationDataDisplayViewContentTitle");
			Icon = Properties.Resources.Document.ToImageSource();

			_conversationWindow = new ConversationControl();
			Content = _conversationWindow;
		}

		public void BindContext(ConversationDataModel conversation)
		{
			// The converser's data backs Model and ModelType. Both are usable only after
			// BindContext, because ModelType calls GetType on this field.
			_model = conversation.Converser.Data;
			// Each call builds a new view model. The handlers are wired before Initialize, so the
			// view model can raise them from then on.
			_conversationViewModel = new ConversationViewModel(false);
			_conversationViewModel.PrintConversationHandler += Print;
			_conversationViewModel.PrintPreviewConversationHandler += PrintPreview;
			_conversationViewModel.Initialize(conversation);

			_conversationWindow.DataContext = _conversationViewModel;
		}

		public Type ModelType => _model.GetType();

		public Model Model => _model;

		public void Print(object sender, EventArgs args)
		{
			PrintingHelper.Print(_conversationWindow);
		}

		public void PrintPreview(object sender, EventArgs args)
		{
			PrintingHelper.ShowPrintPreview(_conversationWindow);
		}

		/// <summary>
		/// Detaches the handlers before disposing so the view model keeps no reference back to this
		/// view. The view model is skipped when BindContext never ran, because _conversationViewModel
		/// is then null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_conversationWindow.DataContext = null;
				if (_conversationViewModel != null)
				{
					_conversationViewModel.PrintConversationHandler -= Print;
					_conversationViewModel.PrintPreviewConversationHandler -= PrintPreview;
					_conversationViewModel.Dispose();
					_conversationViewModel = null;
				}
			}

			base.Dispose(disposing);
		}
	}
}
