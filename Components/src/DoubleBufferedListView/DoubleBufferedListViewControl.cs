/*
 * A ListView that paints through a double buffer and keeps WM_ERASEBKGND messages out of the base
 * OnNotifyMessage handling.
 */
using System.Windows.Forms;

namespace Components.DoubleBufferedListView
{
	public class DoubleBufferedListViewControl : ListView
	{
		public DoubleBufferedListViewControl()
		{
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			// Without EnableNotifyMessage, OnNotifyMessage is not called, so the filter below
			// would never run.
			this.SetStyle(ControlStyles.EnableNotifyMessage, true);
		}

		protected override void OnNotifyMessage(Message m)
		{
			if (m.Msg != WM_ERASEBKGND)
			{
				base.OnNotifyMessage(m);
			}
		}

		private const int WM_ERASEBKGND = 0x14;
	}
}
