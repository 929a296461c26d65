/*
 * Offers attached properties that let bindings drive a Window's DialogResult and a ScrollViewer's
 * scroll offsets. DialogResult changes are pushed to the window and deferred to its Loaded event
 * when the window rejects them. They stop once the window has closed, which a private flag
 * attached to the window records. Both offset properties share one callback that scrolls the
 * viewer to each new value.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorroTix.WpfComponents.Services
{
	public static class PropertiesService
	{
		/// <summary>
		/// The default is a fresh object rather than null, so a first bound value of null still
		/// counts as a change and reaches the callback. GetDialogResult maps that non-bool default
		/// to null.
		/// </summary>
		public static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached("DialogResult", typeof(object), typeof(PropertiesService), new FrameworkPropertyMetadata(new object(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDialogResultChanged));
		private static readonly DependencyProperty WindowIsClosedProperty = DependencyProperty.RegisterAttached("WindowIsClosed", typeof(bool), typeof(PropertiesService), new UIPropertyMetadata(BooleanBoxes.FalseBox));

		#region DialogResult Attached Property

		[AttachedPropertyBrowsableForType(typeof(Window))]
		public static bool? GetDialogResult(Window obj)
		{
			object value = obj.GetValue(DialogResultProperty);

			if (value is bool?)
				return (bool?)value;

			return default(bool?);
		}

		[AttachedPropertyBrowsableForType(typeof(Window))]
		public static void SetDialogResult(Window obj, bool? value)
		{
			obj.SetValue(DialogResultProperty, value);
		}

		private static void OnDialogResultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var window = d as Window;

			// Once the window is closed, the flag blocks every update, including the false that
			// OnWindowClosed writes itself.
			if (window == null || GetWindowIsClosed(window))
				return;
			
			// Removing before adding keeps exactly one Closed handler however often the value
			// changes.
			window.Closed -= OnWindowClosed;
			window.Closed += OnWindowClosed;

			// Only nullable-bool values, null included, are applied; any other value is ignored
			// after the Closed hook is in place.
			if (!((e.NewValue is bool?) || (e.NewValue == null)))
				return;

			try
			{
				window.DialogResult = (bool?) e.NewValue;
			}
			catch (System.InvalidOperationException)
			{
				// Window.DialogResult throws InvalidOperationException when the window was not
				// shown with ShowDialog, such as before it is shown. The value is then applied
				// again once the window loads.
				window.Loaded -= OnWindowLoaded;
				window.Loaded += OnWindowLoaded;
			}
		}

		private static void OnWindowClosed(object sender, System.EventArgs e)
		{
			var window = (Window) sender;
			window.Closed -= OnWindowClosed;
			
			SetWindowIsClosed(window, true);
			// Writing false flows back through the two-way binding, so the bound source sees the
			// window as closed. The flag set just before keeps the callback from touching the
			// closed window.
			SetDialogResult(window, false);
		}

		private static void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
			var window = (Window) sender;
			window.Loaded -= OnWindowLoaded;
			
			// Reads the latest stored value rather than the one that failed, so changes made
			// before loading are honored.
			var value = GetDialogResult(window);
			window.DialogResult = value;
		}

		// Indicates that window has been closed.
		private static bool GetWindowIsClosed(Window obj)
		{
			return (bool) obj.GetValue(WindowIsClosedProperty);
		}

		private static void SetWindowIsClosed(Window obj, bool value)
		{
			obj.SetValue(WindowIsClosedProperty, value);
		}
		#endregion

		#region HorizontalOffset Attached Property

		public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(PropertiesService), new FrameworkPropertyMetadata(OnOffsetChanged));

		[AttachedPropertyBrowsableForType(typeof(ScrollViewer))]
		public static double GetHorizontalOffset(ScrollViewer viewer)
		{
			if (viewer == null)
				throw new System.ArgumentNullException("viewer");

			return (double) viewer.GetValue(HorizontalOffsetProperty);
		}

		[AttachedPropertyBrowsableForType(typeof(ScrollViewer))]
		public static void SetHorizontalOffset(ScrollViewer viewer, double value)
		{
			if (viewer == null)
				throw new System.ArgumentNullException("viewer");

			viewer.SetValue(HorizontalOffsetProperty, value);
		}
		#endregion

		#region VerticalOffset Attached Property

		public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.RegisterAttached("VerticalOffset", typeof(double), typeof(PropertiesService), new FrameworkPropertyMetadata(OnOffsetChanged));

		[AttachedPropertyBrowsableForType(typeof(ScrollViewer))]
		public static double GetVerticalOffset(DependencyObject viewer)
		{
			if (viewer == null)
				throw new System.ArgumentNullException("viewer");

			return (double) viewer.GetValue(VerticalOffsetProperty);
		}

		[AttachedPropertyBrowsableForType(typeof(ScrollViewer))]
		public static void SetVerticalOffset(DependencyObject viewer, double value)
		{
			if (viewer == null)
				throw new System.ArgumentNullException("viewer");

			viewer.SetValue(VerticalOffsetProperty, value);
		}
		#endregion

		private static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Both offsets share this callback and are told apart by e.Property. User scrolling
			// does not write back into these properties; only changes to them move the viewer.
			if (e.Property == HorizontalOffsetProperty)
			{
				var viewer = (ScrollViewer) d;
				viewer.ScrollToHorizontalOffset((double) e.NewValue);
			}
			else if (e.Property == VerticalOffsetProperty)
			{
				var viewer = (ScrollViewer) d;
				viewer.ScrollToVerticalOffset((double) e.NewValue);
			}
		}
	}
}
