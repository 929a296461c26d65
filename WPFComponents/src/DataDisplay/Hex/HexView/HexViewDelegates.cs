namespace WPFComponents.DataDisplay.Hex.HexView
{
	/// <summary>
	/// Delegate for sending changed HEX data.
	/// </summary>
	/// <param name="data"></param>
	/// <param name="offset"></param>
	/// <param name="length"></param>
	internal delegate void HexDataChangedDelegate(System.IO.Stream data, long offset, long length);

	/// <summary>
	/// Delegate for sending current position.
	/// </summary>
	/// <param name="offset"></param>
	internal delegate void HexOffsetChangedDelegate(long offset);

	/// <summary>
	/// Delegate for sending the HEX selection.
	/// </summary>
	/// <param name="selectionOffset"></param>
	/// <param name="selectionLength"></param>
	internal delegate void HexSelectionLengthChangeDelegate(long selectionOffset, long selectionLength);

	/// <summary>
	/// Delegate for sending HEX status text.
	/// </summary>
	/// <param name="statusText"></param>
	internal delegate void StatusTextChangedDelegate(string statusText);
}
