using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A hyperlink of a cell is being followed. A handler that takes care of it sets Handled.
	/// </summary>
	public class LinkNavigateEventArgs : EventArgs
	{
		public LinkNavigateEventArgs(Hyperlink link)
		{
			Link = link;
		}

		public Hyperlink Link { get; private set; }

		public bool Handled { get; set; }
	}
}
