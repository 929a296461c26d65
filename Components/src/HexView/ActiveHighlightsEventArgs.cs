/*
 * Event data pairing a point with an array of highlight regions, both set once by the constructor
 * and read-only afterwards.
 */
using System;
using System.Drawing;

namespace Components.HexView
{
	public class ActiveHighlightsEventArgs : EventArgs
	{
		public ActiveHighlightsEventArgs(Point location, HexControlHighlightRegion[] highlightRegions)
		{
			Location = location;
			HighlightRegions = highlightRegions;
		}

		public Point Location { get; private set; }
		public HexControlHighlightRegion[] HighlightRegions { get; private set; }
	}
}
