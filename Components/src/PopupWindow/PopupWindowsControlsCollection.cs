using System.Windows.Forms;
using Utils.Collections;

namespace Components.PopupWindow
{
	/// <summary>
	/// Observable list of the controls shown on a popup window, so adding or removing one raises
	/// change events.
	/// </summary>
	public class PopupWindowsControlsCollection : ObservableList<Control>
	{
	}
}
