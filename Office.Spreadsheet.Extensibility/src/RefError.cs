namespace Office.Spreadsheet
{
    /// <summary>Represents a reference outside of the boundaries of the sheets.</summary>
    internal class RefError : Error
    {
        /// <summary>
        /// Holds the value passed to the constructor; the #REF! built by Errors.RefError always
        /// stores null here.
        /// </summary>
        internal readonly object value;

        public RefError(object value)
            : base(ErrorType.Ref)
        {
            this.value = value;
        }
    }
}
