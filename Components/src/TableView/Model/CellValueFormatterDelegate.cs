namespace Components.TableView.Model {
    /// <summary>
    /// signature of a formatter delegate
    /// </summary>
    /// <param name="text">return value: text to display</param>
    /// <param name="imageKey">return value: image key to display</param>
    public delegate void CellValueFormatterDelegate(object value, int multiValueIndex, ref string text, ref string imageKey);
}
