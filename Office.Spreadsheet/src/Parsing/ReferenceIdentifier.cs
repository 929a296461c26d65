/*
 * Identifier token that keeps a link to the identifier it came from, which is exposed only through
 * IReferenceToken.Parent.
 */
namespace Office.Spreadsheet.Parsing
{
    /// <summary>
    /// Identifier with associated reference
    /// </summary>
    internal class ReferenceIdentifier : IdentifierBase, IReferenceToken
    {
        private readonly IdentifierBase _parent;

        public ReferenceIdentifier(string value, IdentifierBase parent)
            : base(value)
        {
            _parent = parent;
        }

        Token IReferenceToken.Parent
        {
            get { return _parent; }
        }
    }
}
