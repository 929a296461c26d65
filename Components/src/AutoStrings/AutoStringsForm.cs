/*
 * When the form loads, reassigns Text on every nested child control before the base load handling
 * runs.
 */
using System.Windows.Forms;

namespace Components.AutoStrings
{
	public class AutoStringsForm : Form
	{
		protected override void OnLoad(System.EventArgs e)
		{
			var form = Text;		

			ControlStringsSetter.SetText(Controls);

			base.OnLoad(e);
		}
	}
}
