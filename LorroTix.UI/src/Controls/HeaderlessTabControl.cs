using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorroTix.UI.Controls
{
	/// <summary>
	/// TabControl whose default style comes from its own key, so a theme can drop the headers.
	/// </summary>
	public class HeaderlessTabControl : TabControl
	{
		static HeaderlessTabControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderlessTabControl), new FrameworkPropertyMetadata(typeof(HeaderlessTabControl)));
		}

        /// <summary>
        /// Not calling base drops all of TabControl's key handling, including Ctrl+Tab and arrow
        /// switching.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
		{
			// this overrides the keydown event, to prevent switching tabs with the keyboard
		}
	}
}
