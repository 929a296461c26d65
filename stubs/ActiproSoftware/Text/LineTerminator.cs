// Stand-in for Actipro's text model, written for this project from the calls its parts make.
namespace ActiproSoftware.Text
{
    /// <summary>
    /// The line end that text is given out with; documents keep Newline ("\n") inside.
    /// </summary>
    public enum LineTerminator
    {
        Newline,
        CarriageReturnNewline
    }
}
