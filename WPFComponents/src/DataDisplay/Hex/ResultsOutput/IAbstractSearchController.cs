using System.Drawing;

namespace WPFComponents.DataDisplay.Hex.ResultsOutput
{
	/// <summary>
	/// Wrap updating
	/// </summary>
	internal interface IAbstractSearchController
	{
		/// <summary>
		/// Calls to AddResult come between BeginUpdate and EndUpdate, so output is batched.
		/// </summary>
		void BeginUpdate ();

		void EndUpdate ();

		/// <summary>
		/// Add result
		/// </summary>
		/// <param name="item">result to add</param>
		void AddResult (ResultsItem item, int heghlightLevel, Color heighlightBgColor, Color heighlightTextColor);
	}
}
