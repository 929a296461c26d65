namespace Components.PropertiesView.Model {
    /// <summary>
    /// Check box state: checked, unchecked, or disabled.
    /// </summary>
    public enum PropertyCheckBoxState {
        /// <summary>
        /// Values are implicit from zero, so reordering members changes any stored numbers.
        /// </summary>
        Checked, 
		Unchecked,
		Disabled
    }
}
