/*
 * Formats one cell value, handing back its text and image key through ref parameters.
 */
namespace Layouts
{
    public delegate void ValueFormatterDelegate(object value, int multiValueIndex, ref string text,
        ref string imageKey);
}
