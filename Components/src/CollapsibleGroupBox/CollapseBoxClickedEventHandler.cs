namespace Components.CollapsibleGroupBox {
    /// <summary>
    /// Called when a CollapseBox was clicked.
    /// </summary>
    public delegate void CollapseBoxClickedEventHandler(object sender);
}
