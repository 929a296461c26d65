namespace Office.Vml.Word
{
    /// <summary>
    /// Sets the element name to bordertop; all other behaviour comes from BorderBase.
    /// </summary>
    class BorderTop : BorderBase
    {
        internal override string Name
        {
            get { return "bordertop"; }
        }
    }
}
