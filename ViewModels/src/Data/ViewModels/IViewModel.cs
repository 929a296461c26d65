using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Data;

namespace Data.ViewModels
{
	/// <summary>
	/// Interface for a MVVM view model.
	/// </summary>
	public interface IViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// The data object we view.
		/// </summary>
		object Content { get; }

		/// <summary>
		/// The name of the object.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The plural name of the object.
		/// </summary>
		string PluralName { get; }

		/// <summary>
		/// The icon for this object.
		/// </summary>
		System.Drawing.Bitmap Icon { get; }

        /// <summary>
        /// The class-level icon.
        /// </summary>
        System.Drawing.Bitmap ClassIcon { get; }

        /// <summary>
        /// The small class-level icon.
        /// </summary>
        System.Drawing.Bitmap SmallClassIcon { get; }

		/// <summary>
		/// The text to show for the editor tab.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// No doc comment is given; by its name it is a shorter form of Title, and it is not used
		/// in the shown code.
		/// </summary>
		string ShortTitle { get; }

		/// <summary>
		/// The text to show with the icon on the editor tab.
		/// </summary>
		string Subtitle { get; }

        /// <summary>
        /// Icon BitmapSource (used for binding)
        /// </summary>
        BitmapSource IconSource { get; }

        /// <summary>
        /// Class icon BitmapSource (used for binding)
        /// </summary>
        BitmapSource ClassIconSource { get; }
    }

	/// <summary>
	/// Interface for a typed view model.
	/// </summary>
	/// <typeparam name="T">The type this view model implements.</typeparam>
	public interface IViewModel<T> : IViewModel
	{
		/// <summary>
		/// This hides the read-only object Content of IViewModel. Callers holding only IViewModel
		/// still see the untyped getter, and only this typed view adds a setter.
		/// </summary>
		new T Content { get; set; }
	}
}
