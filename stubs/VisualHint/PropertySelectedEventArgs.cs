// Stand-in, written for this project, for SmartPropertyGrid's PropertySelectedEventArgs: the row
// that became selected.
using System;

namespace VisualHint.SmartPropertyGrid
{
	public class PropertySelectedEventArgs : EventArgs
	{
		public PropertySelectedEventArgs(PropertyEnumerator propertyEnum)
		{
			PropertyEnum = propertyEnum;
		}

		public PropertyEnumerator PropertyEnum { get; private set; }
	}
}
