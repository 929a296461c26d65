// Stand-in, written for this project, for SmartPropertyGrid's PropertyEnabledEventArgs: the row
// whose check box the user changed.
using System;

namespace VisualHint.SmartPropertyGrid
{
	public class PropertyEnabledEventArgs : EventArgs
	{
		public PropertyEnabledEventArgs(PropertyEnumerator propertyEnum)
		{
			PropertyEnum = propertyEnum;
		}

		public PropertyEnumerator PropertyEnum { get; private set; }
	}
}
