namespace WPFComponents.ModelPresenter
{
    /// <summary>
    /// Where a search hit lies in a grid: the row (Item), the grid column, the field that holds the
    /// hit, the model that owns that field (the row's model or a model nested in it) and, for hits
    /// inside a list field, that list. Selecting it marks all of them so the views can show the
    /// hit; unselecting clears the marks again.
    /// </summary>
    public class SelectedModelFieldVM
    {
        public object Item { get; set; }

        public string ColumnName { get; set; }

        public FieldVM Field { get; set; }

        public ModelVM FieldOwner { get; set; }

        public FieldVM MultiFieldOwner { get; set; }

        public void Select(bool select)
        {
            SelectField(select);

            // The row itself is the grid's selection; only nested owners are marked here.
            if (FieldOwner != null && !ReferenceEquals(FieldOwner, Item))
            {
                FieldOwner.IsSelected = select;
            }
            if (MultiFieldOwner != null)
            {
                MultiFieldOwner.IsSelected = select;
            }
        }

        /// <summary>
        /// Marks only the field, as when the user moves to another column of the same row.
        /// </summary>
        public void SelectField(bool select)
        {
            if (Field != null)
            {
                Field.IsSelected = select;
            }
        }
    }
}
