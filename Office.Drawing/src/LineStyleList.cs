/*
 * Declares an empty internal class with no fields, members or serialization code.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
    internal class LineStyleList
    {
    }
}
