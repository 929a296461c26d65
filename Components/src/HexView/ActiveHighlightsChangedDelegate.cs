namespace Components.HexView {
	/// <summary>
	/// Notification delegate for active highlights changes
	/// </summary>
	public delegate void ActiveHighlightsChangedDelegate(object sender, ActiveHighlightsEventArgs e);
}
