using System.Windows.Forms;

namespace Components.FastTreeView
{
	/// <summary>
	/// A tree view that paints through a back buffer, so large trees redraw without flicker.
	/// </summary>
	public class FastTreeViewControl : TreeView
	{
		public FastTreeViewControl()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			DoubleBuffered = true;
		}
	}
}
