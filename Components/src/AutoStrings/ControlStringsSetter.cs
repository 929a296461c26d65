/*
 * Walks a control tree depth-first, assigning each control's Text back to itself and then
 * recursing into that control's children.
 */
using System.Windows.Forms;

namespace Components.AutoStrings
{
	internal static class ControlStringsSetter
	{
		public static void SetText(Control.ControlCollection controls)
		{
			foreach (Control ctrl in controls)
			{
				var path = ctrl.Text;
				ctrl.Text = ctrl.Text;
				
				SetText(ctrl.Controls);
			}
		}
	}
}
