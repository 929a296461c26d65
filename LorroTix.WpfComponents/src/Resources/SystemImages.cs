using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace LorroTix.WpfComponents.Resources
{
	/// <summary>
	/// Defines a base set of system-defined images that are usable by the application.
	/// </summary>
	public static class SystemImages
	{
		/// <summary>
		/// Each image is created on first access and cached, so later reads return the same
		/// instance.
		/// </summary>
		private static BitmapSource _application;
		private static BitmapSource _error;
		private static BitmapSource _information;
		private static BitmapSource _question;
		private static BitmapSource _warning;
		private static BitmapSource _winlogo;

		#region Win32 P/Invokes.

		/// <summary>
		/// SetLastError lets a failed load be inspected through Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		static extern IntPtr LoadIcon(HandleRef hInst, IntPtr iconId);

		#endregion


		#region System-defined Images.

		/// <summary>
		/// Gets the default application image.
		/// </summary>
		public static BitmapSource Application
		{
			get
			{
				if (_application == null)
					_application = CreateIconBitmapSource(32512);

				return _application;
			}
		}

		/// <summary>
		/// Gets the default error image.
		/// </summary>
		public static BitmapSource Error
		{
			get
			{
				if (_error == null)
					_error = CreateIconBitmapSource(32513);

				return _error;
			}
		}

		/// <summary>
		/// Gets the default question image.
		/// </summary>
		public static BitmapSource Question
		{
			get
			{
				if (_question == null)
					_question = CreateIconBitmapSource(32514);

				return _question;
			}
		}

		/// <summary>
		/// Gets the default warning image.
		/// </summary>
		public static BitmapSource Warning
		{
			get
			{
				if (_warning == null)
					_warning = CreateIconBitmapSource(32515);

				return _warning;
			}
		}

		/// <summary>
		/// Gets the default information image.
		/// </summary>
		public static BitmapSource Information
		{
			get
			{
				if (_information == null)
					_information = CreateIconBitmapSource(32516);

				return _information;
			}
		}

		/// <summary>
		/// Gets the default Windows Logo image.
		/// </summary>
		public static BitmapSource WinLogo
		{
			get
			{
				if (_winlogo == null)
					_winlogo = CreateIconBitmapSource(32517);

				return _winlogo;
			}
		}

		#endregion

		/// <summary>
		/// Gets the default Asterisk image.
		/// </summary>
		public static BitmapSource Asterisk
		{
			// Aliases share the cached instance of the image they return.
			get { return Information; }
		}

		/// <summary>
		/// Gets the default Exclamation image.
		/// </summary>
		public static BitmapSource Exclamation
		{
			get { return Warning; }
		}

		/// <summary>
		/// Gets the default Hand image.
		/// </summary>
		public static BitmapSource Hand
		{
			get { return Error; }
		}


		#region Helpers

		private static BitmapSource CreateIconBitmapSource(int iconCode)
		{
			// A null module handle makes LoadIcon return a predefined system icon for the given ID
			// rather than one from application resources.
			IntPtr hIcon = LoadIcon(new HandleRef(null, IntPtr.Zero), new IntPtr(iconCode));
			// Int32Rect.Empty takes the whole icon; FromEmptyOptions keeps its native size.
			return Imaging.CreateBitmapSourceFromHIcon(hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
		}

		#endregion
	}

} // End namespace.
