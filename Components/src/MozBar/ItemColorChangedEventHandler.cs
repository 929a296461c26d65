namespace Components.MozBar {
    /// <summary>
    /// Event handler for the MozItemColorChanged event.
    /// </summary>
    public delegate void ItemColorChangedEventHandler(object sender, ItemColorChangedEventArgs e);
}
