/*
 * Code-behind for a message box with a message, expandable details, an image and a configurable
 * set of result buttons. Each Show overload creates the dialog and sets its owner, either as a
 * Window or as a native handle. It then hands over to ShowMessageBoxPrivate, which fills the
 * properties, maps MessageBoxButton to Buttons and blocks in ShowDialog. A button click sets
 * Result from that button's DataContext, and any result other than None closes the window, so
 * ShowDialog returns. Closing the window any other way leaves Result at None.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Interop;

namespace LorroTix.UI.Dialogs
{
	/// <summary>
	/// Interaction logic for DetailedMessageBox.xaml
	/// </summary>
	public partial class DetailedMessageBox
	{
		public static readonly DependencyProperty MessageProperty =
			DependencyProperty.Register(
				"Message",
				typeof(string),
				typeof(DetailedMessageBox));

		public string Message
		{
			get => (string)GetValue(MessageProperty);
			set => SetValue(MessageProperty, value);
		}

		public static readonly DependencyProperty DetailsProperty =
			DependencyProperty.Register(
				"Details",
				typeof(string),
				typeof(DetailedMessageBox));

		public string Details
		{
			get => (string)GetValue(DetailsProperty);
			set => SetValue(DetailsProperty, value);
		}

		public static readonly DependencyProperty ExpandDetailsProperty =
			DependencyProperty.Register(
				"ExpandDetails",
				typeof(bool),
				typeof(DetailedMessageBox),
				new UIPropertyMetadata(BooleanBoxes.FalseBox));

		public bool ExpandDetails
		{
			get => BooleanBoxes.Unbox(GetValue(ExpandDetailsProperty));
			set => SetValue(ExpandDetailsProperty, BooleanBoxes.Box(value));
		}

		/// <summary>
		/// Defaults to OK; neither Show overload sets it, so callers of Show always get this
		/// default.
		/// </summary>
		public static readonly DependencyProperty DefaultButtonProperty =
			DependencyProperty.Register(
				"DefaultButton",
				typeof(MessageBoxResult),
				typeof(DetailedMessageBox),
				new UIPropertyMetadata(MessageBoxResult.OK));

		public MessageBoxResult DefaultButton
		{
			get => (MessageBoxResult)GetValue(DefaultButtonProperty);
			set => SetValue(DefaultButtonProperty, value);
		}

		/// <summary>
		/// Defaults to Cancel and, like DefaultButton, is never set by Show.
		/// </summary>
		public static readonly DependencyProperty CancelButtonProperty =
			DependencyProperty.Register(
				"CancelButton",
				typeof(MessageBoxResult),
				typeof(DetailedMessageBox),
				new UIPropertyMetadata(MessageBoxResult.Cancel));

		public MessageBoxResult CancelButton
		{
			get => (MessageBoxResult)GetValue(CancelButtonProperty);
			set => SetValue(CancelButtonProperty, value);
		}

		/// <summary>
		/// The default holds a single OK entry; it is used as is when Show receives
		/// MessageBoxButton.OK, which the switch below does not handle.
		/// </summary>
		public static readonly DependencyProperty ButtonsProperty =
			DependencyProperty.Register(
				"Buttons",
				typeof(ObservableCollection<MessageBoxResult>),
				typeof(DetailedMessageBox),
				new UIPropertyMetadata(new ObservableCollection<MessageBoxResult> { MessageBoxResult.OK }));

		public ObservableCollection<MessageBoxResult> Buttons
		{
			get => (ObservableCollection<MessageBoxResult>)GetValue(ButtonsProperty);
			set => SetValue(ButtonsProperty, value);
		}

		/// <summary>
		/// Defaults to Hand, matching the default of the image parameter in Show.
		/// </summary>
		public static readonly DependencyProperty ImageProperty =
			DependencyProperty.Register(
				"Image",
				typeof(MessageBoxImage),
				typeof(DetailedMessageBox),
				new UIPropertyMetadata(MessageBoxImage.Hand));

		public MessageBoxImage Image
		{
			get => (MessageBoxImage)GetValue(ImageProperty);
			set => SetValue(ImageProperty, value);
		}

		public MessageBoxResult Result
		{
			get => _result;

			private set
			{
				_result = value;

				// Assigning None records the value but keeps the window open.
				if (_result != MessageBoxResult.None)
					Close();
			}
		}

		private MessageBoxResult _result;

		public DetailedMessageBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each button shows one MessageBoxResult; pressing it makes that the result, which closes
		/// the window.
		/// </summary>
		private void OnButtonClick(object sender, RoutedEventArgs e)
		{
			// The sender's DataContext must be a MessageBoxResult, or the cast throws.
			Result = (MessageBoxResult)((FrameworkElement)sender).DataContext;
		}

		public static MessageBoxResult Show(
			Window owner,
			string message,
			string details,
			string title,
			bool expandDetails = false,
			MessageBoxImage image = MessageBoxImage.Hand,
			MessageBoxButton buttons = MessageBoxButton.OK)
		{
			var dialog = new DetailedMessageBox { Owner = owner };

			// Centers on the owner window when one is given, otherwise on the screen.
			dialog.WindowStartupLocation = dialog.Owner != null
				? WindowStartupLocation.CenterOwner
				: WindowStartupLocation.CenterScreen;

			return ShowMessageBoxPrivate(dialog, message, details, title, expandDetails, image, buttons);
		}

		public static MessageBoxResult Show(
			IntPtr ownerHandle,
			string message,
			string details,
			string title,
			bool expandDetails = false,
			MessageBoxImage image = MessageBoxImage.Hand,
			MessageBoxButton buttons = MessageBoxButton.OK)
		{
			var dialog = new DetailedMessageBox();

			// The helper is used only to set the native owner handle for callers that have no WPF
			// Window; the object itself is not kept.
			new WindowInteropHelper(dialog) { Owner = ownerHandle };

			dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			return ShowMessageBoxPrivate(dialog, message, details, title, expandDetails, image, buttons);
		}

		private static MessageBoxResult ShowMessageBoxPrivate(DetailedMessageBox dlg, string message, string details, string title, bool expandDetails, MessageBoxImage image, MessageBoxButton buttons)
		{
			dlg.Title = title;
			dlg.Message = message;
			dlg.Details = details;
			dlg.ExpandDetails = expandDetails;
			dlg.Image = image;

			// OK and any unlisted value leave Buttons at its default of a single OK.
			switch (buttons)
			{
				case MessageBoxButton.OKCancel: dlg.Buttons = new ObservableCollection<MessageBoxResult> { MessageBoxResult.OK, MessageBoxResult.Cancel }; break;
				case MessageBoxButton.YesNo: dlg.Buttons = new ObservableCollection<MessageBoxResult> { MessageBoxResult.Yes, MessageBoxResult.No }; break;
				case MessageBoxButton.YesNoCancel: dlg.Buttons = new ObservableCollection<MessageBoxResult> { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel }; break;
			}

			// Blocks until the window closes, either through a result button or through other
			// means of closing.
			dlg.ShowDialog();

			// None when the window was closed without pressing a result button.
			return dlg.Result;
		}
	}
}
