/*
 * Does the same load-time pass as the form version: it reassigns Text on all nested child controls
 * before the base load handling.
 */
using System;
using System.Windows.Forms;

namespace Components.AutoStrings
{
	public class AutoStringsUserControl :UserControl
	{
		protected override void OnLoad(EventArgs e)
		{
			ControlStringsSetter.SetText(Controls);

			base.OnLoad(e);
		}
	}
}
