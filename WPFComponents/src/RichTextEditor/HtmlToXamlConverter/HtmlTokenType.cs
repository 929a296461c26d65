namespace WPFComponents.RichTextEditor.HtmlToXamlConverter
{
    /// <summary>
    /// Tokens produced while lexing HTML for conversion to XAML. A Name may span any characters
    /// when the parser context allows it, and EOF marks the end of input.
    /// </summary>
    internal enum HtmlTokenType
    {
        OpeningTagStart, // "<" - operator starting an opening element tag
        ClosingTagStart, // "</" - operator starting a closing element tag
        TagEnd, // ">" operator ending any kind of element tag
        EmptyTagEnd, // "/>" - operator ending an empty element tag
        EqualSign, // "=" - assigning attribute value in tags
        Name, // [_a-zA-Z] - Starts a name - element tag, attribute name, and if allowed by the current parser context - anything.
        Atom, // Unquoted sequence of characters bounded by element tag parentheses, equal sign, or start of quoted string.
        Text, // Any textual content (in pcdata context) or a quoted string.
        Comment,
        EOF // End of file
    };
}
